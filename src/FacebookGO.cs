/*
 * Unity component that forwards incoming Facebook message text to a static event and fetches
 * public Graph API data. OnFacebookRequestReceived and FBCallback_Request both pass their text to
 * every current subscriber of GotFBMessagesEvent. The other callbacks ignore their input.
 * GetFBPageData runs a coroutine on this object, so the object must stay active until the response
 * arrives.
 */
using UnityEngine;
using System.Collections;

public class FacebookGO : MonoBehaviour
{
    public delegate void GotFBMessages(string sMessageString);
    static event GotFBMessages mGotFBMessages;
    public static event GotFBMessages GotFBMessagesEvent
    {
        add
        {
            // Adding and removing lock on the class type, so concurrent subscribe and unsubscribe
            // calls cannot lose a handler.
            lock (typeof(FacebookGO))
            {
                mGotFBMessages += value;
            }
        }
        remove
        {
            lock (typeof(FacebookGO))
            {
                mGotFBMessages -= value;
            }
        }
    }

    void Start()
    {
        // Keeps this component, and with it the event source, alive when a new scene loads.
        DontDestroyOnLoad(this);
    }

    public void OnApplicationFocus()
    {
    }
    
    public void OnFacebookRequestReceived(string message)
    {
        // The null check prevents an exception when nobody has subscribed.
        if (mGotFBMessages != null)
        {
            mGotFBMessages(message);
        }
    }

    public void FBCallback_Request(string message)
    {
        if (mGotFBMessages != null)
        {
            mGotFBMessages(message);
        }
    }
    public void FBCallback_AuthFail(string message)
    {
    }

    public void FBCallback_Authorize(string message)
    {
    }

    public void FBCallback_ExtendAccessTokenIfNeeded(string message)
    {
    }

    public void FBCallback_Logout(string message)
    {
    }

    public void GetFBPageData(string sUserName, GotFBMessages theResultCallback)
    {
        StartCoroutine(IEGetFBPageData(sUserName, theResultCallback));
    }

    /// <summary>
    /// Fetches the public Graph API data for the given name and hands the raw response text to the
    /// callback.
    /// </summary>
    IEnumerator IEGetFBPageData(string sUserName, GotFBMessages theResultCallback)
    {
        // The name is appended unescaped to the Graph API base address.
        WWW theFBPageData = new WWW("https://graph.facebook.com/" + sUserName);
        yield return theFBPageData;

        theResultCallback(theFBPageData.text);
    }
}
