/*
 * Requests a GCM registration ID through the native adapter and reports it as a GCM-typed
 * identifier. It fails early with a logged error when no sender ID is configured.
 */
using System;
using UnityEngine;

namespace Malt
{
	/// <summary>
	///  Receiver plugin that obtains this device's GCM registration ID.
	/// </summary>
	/// @ingroup DotNet
	public class GcmReceiver : IReceiverPlugin
	{
		public void GetIdentifier(Action<string, string> onSuccess, Action<string> onError)
		{
			if (MaltConfig.GCM_SENDER_ID == null)
			{
				Debug.LogError("You must set MaltConfig.GCM_SENDER_ID in order to register a GCM receiver.");
				// onError is optional, and the error is logged even when it is null.
				if (onError != null)
				{
					onError("You must set MaltConfig.GCM_SENDER_ID in order to register a GCM receiver.");
				}
				return;
			}

			MaltNativeAdapter.AddListener(MaltAndroidEvent.GOT_GCM_REG_ID, delegate(string identifier) {
				onSuccess(Receiver.TYPE_GCM, identifier);
			});

			MaltAndroid.UnityAdapterClass.CallStatic("GetGcmRegId", MaltConfig.GCM_SENDER_ID);
		}
	}
}
