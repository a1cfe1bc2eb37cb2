/*
 * Lazily creates and caches one shared Facebook, notifications and receiver plugin, using the
 * Android Facebook and notification classes and GcmReceiver; each is built on first access to its
 * property.
 */
using UnityEngine;

namespace Malt {
	public class MaltPlugins {

		/// <summary>
		/// Carries the type and identifier that MaltApi.SetCurrentAsActiveReceiver registers with
		/// the server.
		/// </summary>
		public delegate void GetReceiverCallback ( string type, string identifier );
		public delegate void ErrorCallback( string message );

		static IFacebook _Facebook;
		public static IFacebook Facebook {
			get {
				if ( _Facebook == null ) {
					_Facebook = new AndroidFacebook( "YOUR_FACEBOOK_APP_ID", true );
				}
				return _Facebook;
			}
		}

		static INotifications _Notifications;
		public static INotifications Notifications {
			get {
				if ( _Notifications == null ) {
					_Notifications = new AndroidNotifications();
				}
				return _Notifications;
			}
		}

		static IReceiverPlugin _Receiver;
		public static IReceiverPlugin Receiver {
			get {
				if ( _Receiver == null ) {
					_Receiver = new GcmReceiver();
				}
				return _Receiver;
			}
		}
	}
}
