/*
 * Puts a column of test buttons on screen that drive the Malt API client and the notification
 * calls, and reports results through TestLog. Start has to run before any button is pressed. It
 * sets the config values, calls MaltApi.Create, and subscribes NotificationRecieved; every later
 * handler then reaches the client through MaltApi.Instance. The Facebook handlers form a chain:
 * FbAuthComplete passes the Facebook identity and token to AuthenticateOrRegister, and only that
 * call's success path goes on to UpdateAccountInfo.
 */
using System;
using Malt;
using static Malt.MaltPlugins;
using Obderex;
using UnityEngine;

public class TestCyveria : MonoBehaviour
{
    void Start()
    {
        TestLog.Log("Starting");
        // Messages arriving on the adapter's "Log" channel get a "> " prefix, which sets them
        // apart from this script's own lines in the shared log.
        MaltNativeAdapter.AddListener("Log", delegate(string message) { TestLog.Log("> " + message); });
        MaltConfig.GCM_SENDER_ID = "YOUR_GCM_SENDER_ID";
        MaltConfig.FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
        DummyFacebook.FACEBOOK_ACCESS_TOKEN = @"YOUR_FACEBOOK_ACCESS_TOKEN";
        MaltApiBase.API_URL = @"http://malt.dev.studio.example/api/v1/";
        // The settings above are assigned first so they are already in place when Create runs.
        MaltApi.Create("YOUR_API_KEY");

        // At startup this removes pending notifications and resets the alert count to zero before
        // the receiving callback is registered.
        Notifications.ClearNotifications();
        Notifications.SetAlertCount(0);
        Notifications.Subscribe(NotificationRecieved);
    }

    public void OnGUI()
    {
		// OnGUI can run several times per frame, but GUI.Button returns true only for the click
		// event, so each block runs once per press.
		if( GUI.Button( new Rect( 10f, 10f, 140f, 50f ), "API Call" ) )
        {
            MaltApi.Instance.Authenticate( "INTERNAL", "tester@mail.example", "YOUR_PASSWORD",
                delegate
                {
                    TestLog.Log("Logged In: " + MaltApi.Instance.me.username);
					// This request is built inside the success callback, so viewChatMessages is
					// posted only after login succeeds; a failure at either step goes to LogError.
					ViewChatMessagesRequest req = new ViewChatMessagesRequest();
					req.game_id = "1";
					MaltApi.Instance.Post( "viewChatMessages", req,
                        delegate { TestLog.Log("SAVED!"); }, LogError );
                },
                LogError );
        }

        if (GUI.Button(new Rect(10, 70, 140f, 50f), "Clear Notifications"))
        {
            Notifications.ClearNotifications();
        }

        if (GUI.Button(new Rect(10f, 130f, 140f, 50f), "Register Reciever"))
        {
            // The error text passed to the failure delegate is ignored, and only a fixed message
            // is logged.
            Malt.MaltApi.Instance.SetCurrentAsActiveReceiver(
                delegate() { TestLog.Log("Reciever Registered."); },
                delegate(string error) { TestLog.Log("Error registering Reciever."); });
        }

        if (GUI.Button(new Rect(10f, 190f, 140f, 50f), "Token Login"))
        {
            string token = "YOUR_AUTH_TOKEN";
            MaltApi.Instance.AuthenticateUsingToken(token, AuthenticateTokenSuccess, LogError );
        }

        if (GUI.Button(new Rect(10f, 250f, 140f, 50f), "Facebook Api Call"))
        {
        }

        if (GUI.Button(new Rect(10f, 310f, 140f, 50f), "Get Launch Notif."))
        {
            // If the app was not opened from a notification, this holds null and the else branch
            // logs that instead.
            if (Notifications.launch_notification_data != null)
                LogNotification("Launched With: ", Notifications.launch_notification_data);
            else
                TestLog.Log("No launch Notification.");
        }
    }

    private void GotFbFriends(FacebookResourceList<FacebookUser> friends)
    {
        foreach (FacebookUser user in friends)
        {
            TestLog.Log(user.picture.url);
        }
    }

    private void FbAuthCancel()
    {
        TestLog.Log("Cancelled Facebook Login");
    }

    private void FbAuthComplete()
    {
        TestLog.Log("Logged in as: " + Malt.MaltPlugins.Facebook.me.username);

        MaltApi.Instance.AuthenticateOrRegister("FACEBOOK", Malt.MaltPlugins.Facebook.me.IDFacebook, Malt.MaltPlugins.Facebook.access_token, Malt.MaltPlugins.Facebook.me.username, AuthOrRegComplete, LogError);
    }

    private void FbAuthError(string data)
    {
        TestLog.Log("Facebook Auth Error: " + data);
    }

    private void AuthOrRegComplete(AuthenticateOrRegisterResponse response)
    {
        // The account is renamed to "TestUser", and empty strings are passed for the other two
        // fields.
        MaltApi.Instance.UpdateAccountInfo("TestUser", string.Empty, string.Empty,
           delegate
           {
               TestLog.Log("Username: " + MaltApi.Instance.me.username);
           },
           delegate(string message)
           {
               TestLog.Log("Error: " + message);
           });
    }

    private void AuthenticateTokenSuccess()
    {
        TestLog.Log("Authenticated with token.");

        // This goes to the Unity console, not to the on-screen TestLog.
        Debug.Log(MaltApi.Instance.server_time_offset);
    }

    private void GotIdentifier(String type, String id)
    {
        TestLog.Log("GCM ID: " + type + " : " + id);
    }

    private void LogError(Obderex.NetUtils.HttpError error)
    {
        TestLog.Log("Error: " + error);
    }

	private void NotificationRecieved(NotificationData notificationData)
	{
		LogNotification("Recieved Notification: ", notificationData);
	}

	private void LogNotification(string prefix, NotificationData notificationData)
	{
		// For example, prefix "Recieved Notification: " with game_id 1, user_id 7 and type chat
		// produces "Recieved Notification: [game_id:1, user_id:7, type:chat]".
		TestLog.Log (prefix + "[game_id:" + notificationData.game_id + ", user_id:" + notificationData.user_id + ", type:" + notificationData.type + "]");
	}
    
}
