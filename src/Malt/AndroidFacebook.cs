using UnityEngine;
using System;
using System.Collections.Generic;

namespace Malt
{
	/// <summary>
	///  Class for Facebook-related functionality
	/// </summary>
	/// @ingroup DotNet
	public class AndroidFacebook : BaseFacebook, IFacebook
	{
		private AndroidFacebook() {}
		public const string FACEBOOK_INITIALIZE = "Initialize";
		public const string FACEBOOK_VALIDSESSION = "FBAPI_IsSessionValid";
		public const string FACEBOOK_AUTHORIZE = "FBAPI_Authorize";
		public const string FACEBOOK_REQUEST = "FBAPI_RequestUpload";
		public const string FACEBOOK_LOGOUT = "FBAPI_Logout";
		public const string FACEBOOK_EXTENDTOKEN = "FBAPI_ExtendAccessTokenIfNeeded";
		public const string FACEBOOK_DIALOGREQUEST = "FBAPI_Dialog";
		/// <summary>
		/// This handle is static, so a new instance replaces the class handle that earlier
		/// instances use, and Dispose on any instance affects all of them.
		/// </summary>
		private static AndroidJavaClass fbBridgeObject;
		/// <summary>
		///  Initialization that will need to takes place
		/// </summary>
		/// <param name="appID">Your Facebook APP ID</param>
		/// <param name="verbose">Output verbose logging</param>
		public AndroidFacebook(String appID, bool verbose)
		{
			verbosity = verbose;
			// The current Unity activity is handed to the plugin. The using blocks release the JNI
			// references after the call.
			using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				fbBridgeObject = new AndroidJavaClass("com.drarato.fbwrapper.ObderexFBInterface");
				// Passes the adapter's object name so the plugin's callbacks reach
				// MaltNativeAdapter.Message. verbose is sent as 1 or 0.
				int resultCode = fbBridgeObject.CallStatic<int>(FACEBOOK_INITIALIZE, activity, appID, "MaltNativeAdapter", verbose?1:0 );
			}
		}
		/// <summary>
		///  Authenticate the user specifically for reading only
		/// </summary>
		/// <param name="permissions">Any permissions you need to authenticate with</param>	
		/// <param name="onSuccess">callback after login and load access_token has occurred</param>
		/// <param name="onError">callback if an error has occurred</param>
		/// <param name="onCancel">callback if the user cancels the authentication process</param>
		public void AuthenticatewithRead(string[] permissions, Action onSuccess, Action<string> onError, Action onCancel)
		{
			// Listeners are registered before the native call, so a fast callback still finds
			// them. Each handler clears all three auth listeners first, so only the first outcome
			// is reported.
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_CANCEL, (string sCancelled) => {
				ClearListeners(LISTENERS_AUTH);
				onCancel();
			});
			// The token is loaded through the Graph API. onSuccess runs only after the user loads,
			// and onError runs if loading fails.
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_COMPLETE, (string token) => {
				ClearListeners(LISTENERS_AUTH);
				Debug.Log("Success: access token received");
				LoadUser(token, onSuccess, onError );
			});
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_ERROR, (string sError) => {
				ClearListeners(LISTENERS_AUTH);
				onError(sError);
			});
			if( verbosity ) { Debug.Log("PFAB Authorize: "+String.Join(",",permissions)); }
			// The plugin receives the permissions joined with a comma and a space. The log line
			// above joins them without the space.
			fbBridgeObject.CallStatic(FACEBOOK_AUTHORIZE, String.Join(", ", permissions)) ;
		}
		
		/// <summary>
		///  Authenticate the user specifically for publishing
		/// </summary>
		/// <param name="permissions">Any permissions you need to authenticate with</param>	
		/// <param name="onSuccess">callback after login and load access_token has occurred</param>
		/// <param name="onError">callback if an error has occurred</param>
		/// <param name="onCancel">callback if the user cancels the authentication process</param>
		public void AuthenticatewithPublish(string[] permissions, Action onSuccess, Action<string> onError, Action onCancel)
		{
			// Same flow as the read variant. Both call the same native authorize method and differ
			// only in the permissions passed.
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_CANCEL, (string sCancelled) => {
				ClearListeners(LISTENERS_AUTH);
				onCancel();
			});
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_COMPLETE, (string token) => {
				ClearListeners(LISTENERS_AUTH);
				Debug.Log("Success: access token received");
				LoadUser(token, onSuccess, onError );
			});
			MaltNativeAdapter.AddListener(FACEBOOK_AUTH_ERROR, (string sError) => {
				ClearListeners(LISTENERS_AUTH);
				onError(sError);
			});
			if( verbosity ) { Debug.Log("PFAB Authorize: "+String.Join(",",permissions)); }
			fbBridgeObject.CallStatic(FACEBOOK_AUTHORIZE, String.Join(", ", permissions));
		}
		
		/// <summary>
		///  Check if the Facebook Session is valid
		/// </summary>
		/// <returns> Returns true if a valid session is active</returns>
		public bool IsSessionValid()
		{
			// The plugin reports validity as an int, and only 1 counts as valid.
			bool sessionIsValid = fbBridgeObject.CallStatic<int>(FACEBOOK_VALIDSESSION) == 1;
			if( verbosity ) { Debug.Log("Session " + ((!sessionIsValid)?"is not":"is")+" valid"); }
			return sessionIsValid;
		}
		/// <summary>
		///  Extended the Facebook access Token, if needed
		/// </summary>
		public void ExtendAccessTokenIfNeeded()
		{
			// The new token is only logged. access_token and me are left unchanged.
			MaltNativeAdapter.AddListener(FACEBOOK_ACCESSTOKEN, (string token) => {
				ClearListeners(LISTENERS_ACCESSTOKEN);
				Debug.Log("Got New Token");
			});
			if( verbosity ) {Debug.Log("PFAB ExtendAccessTokenIfNeeded"); }
			fbBridgeObject.CallStatic(FACEBOOK_EXTENDTOKEN);
		}
		/// <summary>
		///  Logout of Facebook
		/// </summary>
		public void Logout()
		{
			// Both outcomes just remove the logout listeners, and no caller callback is involved.
			MaltNativeAdapter.AddListener(FACEBOOK_LOGOUT_SUCCESS, (string sResponse) => {
				ClearListeners(LISTENERS_LOGOUT);
			});
			MaltNativeAdapter.AddListener(FACEBOOK_LOGOUT_ERROR, (string sResponse) => {
				ClearListeners(LISTENERS_LOGOUT);
			});
			if( verbosity ) { Debug.Log("Facebook Logout"); }
			fbBridgeObject.CallStatic(FACEBOOK_LOGOUT);
			// User data is cleared right after the native call without waiting for its result, so
			// logged_in is false whichever callback follows.
			ClearUserData();
		}
		/// <summary>
		///  Request Facebook Application Request
		/// </summary>
		/// <param name="to">User you are sending the request to</param>
		/// <param name="message">Message to send in request</param>
		/// <param name="onComplete">Callback if the request was sent successfully</param>
		/// <param name="onError">Callback if an error or failure has occurred</param>
		/// <param name="onCancel">Callback if the user cancels the dialog</param>
		public void AppRequest(string to, string message, System.Action<string> onComplete, System.Action<string> onError, System.Action onCancel )
		{
			// The sent callback carries the Facebook id string, which is passed on to onComplete.
			MaltNativeAdapter.AddListener(FACEBOOK_REQUEST_SENT, (string sFacebookID) => {
				ClearListeners(LISTENERS_REQUEST);
				Debug.Log("FB Sent App Invite to Facebook ID: "+sFacebookID);
				onComplete(sFacebookID);
			});
			MaltNativeAdapter.AddListener(FACEBOOK_REQUEST_CANCELLED, (string sCancelled) => {
				ClearListeners(LISTENERS_REQUEST);
				onCancel();
			});
			MaltNativeAdapter.AddListener(FACEBOOK_REQUEST_ERROR, (string sError) => {
				ClearListeners(LISTENERS_REQUEST);
				onError(sError);
			});
			if( verbosity ) { Debug.Log("FB Request Web Dialog"); }
			// The native dialog takes the message first and the recipient second.
			fbBridgeObject.CallStatic(FACEBOOK_DIALOGREQUEST, message, to);
		}
		
		/// <summary>
		///  Request Facebook Upload of content, if the session is valid
		/// </summary>
		/// <param name="parameters">Dictionary of parameters of content</param>
		public void RequestUploadContent(Dictionary<string, string> parameters)
		{
			// Does nothing, and reports nothing, when the session is not valid.
			if(IsSessionValid()) {
				using (var jParameters = new AndroidJavaObject("android.os.Bundle") ) {
					if(parameters != null) {
						// putString is looked up once and then called for each pair through raw
						// JNI, with both the key and the value wrapped as Java strings.
						IntPtr putMethod = AndroidJNIHelper.GetMethodID(jParameters.GetRawClass(), "putString");
						foreach (var pair in parameters)
						{
							using (var jKey = new AndroidJavaObject("java.lang.String", pair.Key))
							using (var jValue = new AndroidJavaObject("java.lang.String", pair.Value)) {
								AndroidJNI.CallVoidMethod(jParameters.GetRawObject(), putMethod, AndroidJNIHelper.CreateJNIArgArray(new object[] { jKey, jValue }));
							}
						}
					}
					// A null parameter map sends an empty Bundle.
					fbBridgeObject.CallStatic(FACEBOOK_REQUEST, jParameters);
				}
			}
		}
		/// <summary>
		///  Dispose of resources
		/// </summary>
		public void Dispose()
		{
			fbBridgeObject.Dispose();
		}

		/// <summary>
		/// The explicit interface members forward to the public base members.
		/// </summary>
		void IFacebook.LoadUser(string access_token, Action onSuccess, Action<string> onError)
		{
			this.LoadUser(access_token, onSuccess, onError);
		}

		string IFacebook.access_token
		{
			get { return this.access_token; }
		}

		bool IFacebook.logged_in
		{
			get { return this.logged_in; }
		}

		FacebookUser IFacebook.me
		{
			get { return this.me; }
		}
	}
}
