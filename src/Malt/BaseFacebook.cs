namespace Malt
{
	/// <summary>
	///  Base implementation class for FacebookStub, AndroidFacebook, IOSFacebook and WPFacebook.
	/// </summary>
	/// @ingroup DotNet
	public abstract class BaseFacebook
	{
		/// <summary>
		///  The default required read permissions that will be used for login.
		/// </summary>
		public static readonly string[] PERMISSIONS_READ = {"user_about_me", "user_friends", "read_friendlists"};
		/// <summary>
		///  The default required write permissions that will be used for login.
		/// </summary>
		public static readonly string[] PERMISSIONS_PUBLISH = { "publish_actions" };
		
		/// <summary>
		/// These are the callback names the native plugin sends back through MaltNativeAdapter.
		/// They must match the strings used on the Java side.
		/// </summary>
		protected const string FACEBOOK_AUTH_COMPLETE = "FBCallback_Authorize";
		protected const string FACEBOOK_AUTH_CANCEL = "FBCallback_AuthCancel";
		protected const string FACEBOOK_AUTH_ERROR = "FBCallback_AuthError";
		
		protected const string FACEBOOK_LOGOUT_SUCCESS = "FBCallback_Logout";
		protected const string FACEBOOK_LOGOUT_ERROR = "FBCallback_LogoutError";
		
		protected const string FACEBOOK_REQUEST_SENT = "FBCallback_RequestSent";
		protected const string FACEBOOK_REQUEST_CANCELLED = "FBCallback_RequestCancelled";
		protected const string FACEBOOK_REQUEST_ERROR = "FBCallback_RequestError";
		
		protected const string FACEBOOK_ACCESSTOKEN = "FBCallback_AccessToken";
		
		protected const string UPLOAD_COMPLETE = "FBUploadResult";
		
		/// <summary>
		/// Each group is cleared together when any of its callbacks fires, so one outcome also
		/// removes the listeners for the others.
		/// </summary>
		protected readonly string[] LISTENERS_AUTH = { FACEBOOK_AUTH_CANCEL, FACEBOOK_AUTH_COMPLETE, FACEBOOK_AUTH_ERROR };
		protected readonly string[] LISTENERS_REQUEST = { FACEBOOK_REQUEST_SENT, FACEBOOK_REQUEST_CANCELLED, FACEBOOK_REQUEST_ERROR };
		protected readonly string[] LISTENERS_LOGOUT = { FACEBOOK_LOGOUT_SUCCESS, FACEBOOK_LOGOUT_ERROR };
		protected readonly string[] LISTENERS_ACCESSTOKEN = { FACEBOOK_ACCESSTOKEN };
		protected readonly string[] LISTENERS_UPLOAD = { UPLOAD_COMPLETE };
		
		/// <summary>
		///  Protected constructor due to abstract nature of the class.
		/// </summary>
		protected BaseFacebook() {}

		/// <summary>
		///  Whether or not this client should output logging messages.
		/// </summary>
		protected bool verbosity;
		/// <summary>
		/// _me doubles as the login flag: logged_in is true only after GetMe has returned a user.
		/// </summary>
		private FacebookUser _me;
		private string _access_token;
		private FacebookGraph _graph;
		/// <summary>
		///  Accessor method for the current Facebook user object after login.  Do not use if not logged.
		/// </summary>
		/// <returns>The current Facebook user object after login.  Will return <code>null</code> if accessed before login.</returns>
		public FacebookUser me { get { return this._me; } }
		/// <summary>
		///  Accessor method for the access token after login.  Do not use if not logged.
		/// </summary>
		/// <returns> The current Facebook access token after login. Will return <code>null</code> if accessed before login.</returns>
		public string access_token { get { return this._access_token; } }
		/// <summary>
		///  Accessor method for the current Facebook graph object after login.  Do not use if not logged.
		/// </summary>
		/// <returns>The current graph object after login. Will return <code>null</code> if accessed before login.</returns>
		public FacebookGraph graph { get { return this._graph; } }
		/// <summary>
		///  Check if the client is logged.
		/// </summary>
		/// <returns>Returns <code>true</code> if we are logged into Facebook.</returns>
		public bool logged_in { get { return this._me != null; } }

		/// <summary>
		///  Clears the protected user data
		/// </summary>
		protected void ClearUserData()
		{
			// All three are cleared together, so logged_in, access_token and graph agree after
			// logout.
			_access_token = null;
			_me = null;
			_graph = null;
		}
		/// <summary>
		///  Load user information with a particular access token
		/// </summary>
		/// <param name="access_token">Facebook access token</param>
		/// <param name="onSuccess">Success callback</param>
		/// <param name="onError">Error callback</param>
		public void LoadUser(string access_token, System.Action onSuccess, System.Action<string> onError )
		{
			// The graph, user and token are stored only on success. On error, the previous graph,
			// _me and access_token remain.
			FacebookGraph graph = new FacebookGraph(access_token);
			graph.GetMe(user => {
				this._graph = graph;
				_me = user;
				// The token is stored only after GetMe returns, so access_token is set only for a
				// token that loaded a user.
				_access_token = access_token;
				onSuccess();
			}, error => {
				onError(error.message);
			} );
		}
		
		/// <summary>
		/// Removes every listener registered under each name, including listeners added elsewhere
		/// for the same callback.
		/// </summary>
		protected void ClearListeners(string[] sListners)
		{
			for (int i = 0; i < sListners.Length; i++)
			{
				MaltNativeAdapter.RemoveAllListeners(sListners[i]);
			}
		}
	}
}
