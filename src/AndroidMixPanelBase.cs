using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Mixpanel through the Android bridge: the calls go to the MixpanelAPI instance of the Java
/// library, made for the current activity by Create.
/// </summary>
public class AndroidMixPanelBase : IMixPanelBase
{
	private const string MIXPANEL_CLASS = "com.mixpanel.android.mpmetrics.MixpanelAPI";

	/// <summary>
	/// The Java MixpanelAPI, null until Create; AndroidMixPanelPeople takes its people from it.
	/// </summary>
	public static AndroidJavaObject Api
	{
		get;
		private set;
	}

	public void Create(string apiToken)
	{
		AndroidJavaObject theActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		Api = new AndroidJavaClass(MIXPANEL_CLASS).CallStatic<AndroidJavaObject>("getInstance", theActivity, apiToken);
	}

	public void ClearSuperProperties()
	{
		Api.Call("clearSuperProperties");
	}

	public void Flush()
	{
		Api.Call("flush");
	}

	public void Identify(string uniqueId)
	{
		Api.Call("identify", uniqueId);
	}

	public void RegisterSuperProperties(Dictionary<string, object> properties)
	{
		Api.Call("registerSuperProperties", ToJSONObject(properties));
	}

	public void RegisterSuperPropertiesOnce(Dictionary<string, object> properties)
	{
		Api.Call("registerSuperPropertiesOnce", ToJSONObject(properties));
	}

	public void Reset()
	{
		Api.Call("reset");
	}

	/// <summary>
	/// The Java library keeps the interval for the whole app, in milliseconds.
	/// </summary>
	public void SetFlushInterval(long interval)
	{
		AndroidJavaObject theActivity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
		new AndroidJavaClass(MIXPANEL_CLASS).CallStatic("setFlushInterval", theActivity, interval);
	}

	public void Track(string eventName, Dictionary<string, object> properties = null)
	{
		Api.Call("track", eventName, ToJSONObject(properties));
	}

	/// <summary>
	/// An org.json.JSONObject of the properties, or null for none.
	/// </summary>
	public static AndroidJavaObject ToJSONObject(Dictionary<string, object> inProperties)
	{
		if (inProperties == null)
		{
			return null;
		}
		return new AndroidJavaObject("org.json.JSONObject", Json.Serialize(inProperties));
	}
}
