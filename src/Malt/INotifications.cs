/*
 * Notification contract: clear notifications, set alert count, read launch data, and add or remove
 * NotificationData callbacks singly or all at once.
 */
using System;

namespace Malt
{
	public interface INotifications
	{
		void ClearNotifications();

		NotificationData launch_notification_data
		{
			get;
		}

		void SetAlertCount(int count);

		void Subscribe(Action<NotificationData> callback);

		void Unsubscribe(Action<NotificationData> callback);

		void UnsubscribeAll();
	}
}
