/*
 * Calls the Android Flurry analytics agent through Unity's Java bridge using static methods.
 * CheckFlurryStatus lazily creates and caches the Unity player class, its current activity and the
 * agent class, and it is run before every call except ending a timed event. These handles can be
 * created only where Android Java classes are available.
 */
using UnityEngine;

public class FlurryBinding

{
	//------------------------------------------------------
    private static string theAPIKey="YOUR_FLURRY_API_KEY";
	
	private static AndroidJavaClass theUnityPlayer;
	private static AndroidJavaObject theUnityContext;
	private static AndroidJavaClass theFlurryClass;
	
	//------------------------------------------------------
	public static void CheckFlurryStatus()
	{
		if(theUnityPlayer==null)
		{
			theUnityPlayer= new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		}
		if(theUnityContext==null)
		{
			theUnityContext=theUnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		}
		if(theFlurryClass==null)
		{
			theFlurryClass=new AndroidJavaClass("com.flurry.android.FlurryAgent");
		}
	}
	
	public static void Flurry_trackEvent(string eventNameIN)
	{
		CheckFlurryStatus();
		theFlurryClass.CallStatic("logEvent", eventNameIN);
	}
	

	//------------------------------------------------------
	public static void Flurry_trackEventTimed(string eventNameIN, bool bTimed)
	{
		CheckFlurryStatus();
        theFlurryClass.CallStatic("logEvent", eventNameIN, bTimed);
	}
	/// <summary>
	/// Skips CheckFlurryStatus, so an earlier call in this process must already have set
	/// theFlurryClass.
	/// </summary>
	public static void Flurry_endTrackEventTimed(string eventNameIN)
	{
		theFlurryClass.CallStatic("endTimedEvent", eventNameIN);
	}
	//------------------------------------------------------
	public static void StartSession()
	{
		CheckFlurryStatus();
		// The session is opened against the cached current activity, using the stored API key.
		theFlurryClass.CallStatic("onStartSession", theUnityContext, theAPIKey);
	}
	public static void EndSession()
	{
		CheckFlurryStatus();
		theFlurryClass.CallStatic("onEndSession", theUnityContext);
	}
}
