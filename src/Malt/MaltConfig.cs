/*
 * Static holders for a GCM sender ID and a Facebook app ID. Each getter throws until its value has
 * been assigned, so setup code must set a value before anything reads it.
 */
using UnityEngine;

namespace Malt {
	public class MaltConfig {

		static string _GCM_SENDER_ID;
		public static string GCM_SENDER_ID {
			get {
				if ( _GCM_SENDER_ID == null ) { 
					throw( new System.Exception("GCM sender ID not initialized") ); 
				}
				return _GCM_SENDER_ID; 
			}
			set { _GCM_SENDER_ID = value; }
		}

		static string _FACEBOOK_APP_ID;
		public static string FACEBOOK_APP_ID {
			get { 
				if ( _FACEBOOK_APP_ID == null ) { 
					throw( new System.Exception("Facebook app ID not initialized") ); 
				}
				return _FACEBOOK_APP_ID;
			}
			set { _FACEBOOK_APP_ID = value; }
		}
	}
}
