/*
 * Per-user profile contract. It covers setting, appending and incrementing properties, recording
 * or clearing charges, setting the distinct id, registering a push token and deleting the user.
 */
using System.Collections.Generic;

public interface IMixPanelPeople
{
	/// <summary>
	/// gcmSenderId is optional and defaults to null.
	/// </summary>
	void AddPushDeviceToken (string gcmSenderId = null);

	void AppendProperties (Dictionary<string, object> properties);

	void AppendProperty (string name, object value);

	void ClearCharges ();

	void DeleteUser ();

	/// <summary>
	/// by defaults to 1, so Increment("x") adds one to property x.
	/// </summary>
	void Increment (string property, int by = 1);

	void SetDistinctId (string distinctId);

	void SetProperties (Dictionary<string, object> properties);

	void SetProperty (string property, object value);

	void TrackCharge (float amount, Dictionary<string, object> properties = null);
}
