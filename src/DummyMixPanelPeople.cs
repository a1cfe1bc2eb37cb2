/*
 * Implements the people-tracking interface by turning each call into a text message passed to the
 * inherited Log method. Dictionaries are rendered with the inherited PropertiesToString. No state
 * is kept between calls, so they can come in any order.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class DummyMixPanelPeople : DummyBase, IMixPanelPeople
{
    public DummyMixPanelPeople() : base()
    {
    }

    public void AddPushDeviceToken(string gcmSenderId=null)
    {
        // The sender ID argument is accepted but does not appear in the message.
        Log("Try to add push notification token to current person.");
    }

    public void AppendProperties(Dictionary<string,object> properties)
    {
		Log("Append properties:\n"+PropertiesToString(properties));
    }
    public void AppendProperty( string name, object value )
	{
   		Log("Append property on person: "+name+" : "+value);
	}
	public void ClearCharges()
	{
		Log("Clear all charges for this person.");
	}
	public void DeleteUser() 
	{
		Log("Delete this person.");
	}
	public void Increment( string property, int by=1 )
	{
		Log("Increment property "+property+" by "+by);
	}
	public void SetProperties( Dictionary<string,object> properties)
    {
		Log("Set properties on person:\n"+PropertiesToString(properties));
    }
    public void SetProperty( string property, object value )
	{
		Log("Set property on person: "+property+" : "+value);
    }
	public void SetDistinctId(string distinctId)
	{
		Log("Set distinct ID of person: "+distinctId);
	}
	public void TrackCharge(float amount, Dictionary<string,object> properties = null)
	{
		// A null dictionary selects the shorter message, so PropertiesToString only ever gets a
		// non-null dictionary here.
		if (properties == null)
			Log("Track charge of "+amount);
		else
			Log("Track charge of "+amount+" with properties:\n"+PropertiesToString(properties));
	}
}
