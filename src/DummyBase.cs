using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The shared part of the MixPanel dummies: they only write what they would send to the log.
/// </summary>
public class DummyBase
{
	protected void Log(string inMessage)
	{
		Debug.Log("[MixPanel] " + inMessage);
	}

	/// <summary>
	/// One "name : value" line per property; null gives an empty string.
	/// </summary>
	protected string PropertiesToString(Dictionary<string, object> inProperties)
	{
		string theLines = string.Empty;
		if (inProperties != null)
		{
			foreach (KeyValuePair<string, object> theProperty in inProperties)
			{
				theLines += theProperty.Key + " : " + theProperty.Value + "\n";
			}
		}
		return theLines;
	}
}
