/*
 * Analytics tracker contract. It covers creating with an API token, identifying a user,
 * registering super properties (with a once-only variant), tracking events, setting the flush
 * interval, flushing and resetting.
 */
using System.Collections.Generic;

public interface IMixPanelBase
{
	void Create (string apiToken);

	void ClearSuperProperties ();

	void Flush ();

	void Identify (string uniqueId);

	void RegisterSuperProperties (Dictionary<string, object> properties);

	void RegisterSuperPropertiesOnce (Dictionary<string, object> properties);

	void Reset ();

	void SetFlushInterval (long interval);

	/// <summary>
	/// properties defaults to null, so an event can be tracked with its name alone.
	/// </summary>
	void Track (string eventName, Dictionary<string, object> properties = null);
}
