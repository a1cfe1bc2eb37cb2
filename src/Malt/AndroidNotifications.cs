/*
 * Delivers remote notifications to subscribers. The constructor starts the focus watcher and
 * registers for GCM messages from the native adapter. Each message's JSON is parsed into
 * NotificationData and dispatched under one private event name to the callbacks added by
 * Subscribe.
 */
using UnityEngine;
using MiniJSON;

namespace Malt
{
	/// <summary>
	///  Class handling Notifications for Android
	/// </summary>
	/// @ingroup DotNet
	public class AndroidNotifications : EventDispatcher<NotificationData>, INotifications
	{
		private const string REMOTE_NOTIFICATION_EVENT = "REMOTE_NOTIFICATION_EVENT";

		public AndroidNotifications()
		{
			AndroidFocusWatcher.CreateWatcher();
			MaltNativeAdapter.AddListener(MaltAndroidEvent.GCM_RECEIVED_MESSAGE, ReceivedMessage);
		}

		public void ClearNotifications()
		{
			MaltAndroid.UnityAdapterClass.CallStatic("ClearNotifications");
		}

		public NotificationData launch_notification_data
		{
			get
			{
				string json = MaltAndroid.UnityAdapterClass.CallStatic<string>("GetLaunchNotificationData");
				// A null JSON string from the adapter yields null rather than an empty
				// NotificationData.
				return json != null ? new NotificationData(Json.Deserialize(json)) : null;
			}
		}

		/// <summary>
		/// Badge counts are not set on this platform, so the call has no effect.
		/// </summary>
		public void SetAlertCount(int count) {}
		
		public void Subscribe(System.Action<NotificationData> callback)
		{
			this.AddListener(REMOTE_NOTIFICATION_EVENT, callback);
		}
		
		public void Unsubscribe(System.Action<NotificationData> callback)
		{
			this.RemoveListener(REMOTE_NOTIFICATION_EVENT, callback);
		}
		
		public void UnsubscribeAll()
		{
			this.RemoveAllListeners(REMOTE_NOTIFICATION_EVENT);
		}

		private void ReceivedMessage(string result)
		{
			TestLog.Log(result);
			NotificationData data = new NotificationData(Json.Deserialize(result));
			this.DispatchEvent(REMOTE_NOTIFICATION_EVENT, data);
		}
	}
}
