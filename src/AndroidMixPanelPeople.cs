using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Mixpanel's people profile through the Android bridge: the People object of the MixpanelAPI that
/// AndroidMixPanelBase.Create made, so that comes first.
/// </summary>
public class AndroidMixPanelPeople : IMixPanelPeople
{
	private AndroidJavaObject mPeople;

	private AndroidJavaObject People
	{
		get
		{
			if (mPeople == null)
			{
				mPeople = AndroidMixPanelBase.Api.Call<AndroidJavaObject>("getPeople");
			}
			return mPeople;
		}
	}

	public void AddPushDeviceToken(string gcmSenderId = null)
	{
		People.Call("initPushHandling", gcmSenderId);
	}

	/// <summary>
	/// The Java library appends one property at a time.
	/// </summary>
	public void AppendProperties(Dictionary<string, object> properties)
	{
		foreach (KeyValuePair<string, object> theProperty in properties)
		{
			AppendProperty(theProperty.Key, theProperty.Value);
		}
	}

	public void AppendProperty(string name, object value)
	{
		People.Call("append", name, value);
	}

	public void ClearCharges()
	{
		People.Call("clearCharges");
	}

	public void DeleteUser()
	{
		People.Call("deleteUser");
	}

	public void Increment(string property, int by = 1)
	{
		People.Call("increment", property, (double)by);
	}

	public void SetDistinctId(string distinctId)
	{
		People.Call("identify", distinctId);
	}

	public void SetProperties(Dictionary<string, object> properties)
	{
		People.Call("set", AndroidMixPanelBase.ToJSONObject(properties));
	}

	/// <summary>
	/// Sent as a one-entry JSONObject, so values of any JSON type reach the profile.
	/// </summary>
	public void SetProperty(string property, object value)
	{
		Dictionary<string, object> theProperties = new Dictionary<string, object>();
		theProperties.Add(property, value);
		SetProperties(theProperties);
	}

	public void TrackCharge(float amount, Dictionary<string, object> properties = null)
	{
		People.Call("trackCharge", (double)amount, AndroidMixPanelBase.ToJSONObject(properties));
	}
}
