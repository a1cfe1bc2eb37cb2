/*
 * Client for the Malt REST API that keeps the signed-in user's state: a shared instance set
 * through Create, an authenticated flag, the current User, and the user token from MaltApiBase
 * that Call attaches to each request. Login methods go through the typed Get, Post and Put
 * helpers, which call the base Call and build response objects from the returned Hashtable. Their
 * success callbacks set the token and user before invoking the caller's callback, and several
 * failure paths also log out the Facebook plugin. Logout clears this state locally without sending
 * a request.
 */
using UnityEngine;
using System;
using System.Collections;
using Obderex;
using Obderex.NetUtils;

namespace Malt {
	public class MaltApi : MaltApiBase {

		static MaltApi _Instance;
		public static MaltApi Instance {
			get { return _Instance; }
		}

		/// <summary>
		/// Returns the existing instance if there is one; a different api_key only logs an error
		/// and still returns the old instance, so the first key wins.
		/// </summary>
		public static MaltApi Create( string api_key ) {
			if ( MaltApi._Instance == null ) {
				MaltApi._Instance = new MaltApi( api_key );
			} else if ( api_key != MaltApi._Instance.api_key ) {
				Debug.LogError ("Attempting to create a new Instance of MaltApi with a different api_key than the existing instance.");
			}

			return MaltApi._Instance;
		}

		/// <summary>
		/// Instances built directly are not stored in Instance, while AuthenticateOrRegister and
		/// Register post through Instance, so Create must have run first.
		/// </summary>
		public MaltApi( string api_key ) : base(api_key) {}

		bool _authenticated = false;
		public bool authenticated {
			get { return _authenticated; }
		}

		User _me;
		public User me {
			get { return _me; }
		}

		FacebookGraph _facebook_graph;
		public FacebookGraph facebook_graph {
			get {
				// A graph client is built when none exists or its token is null, from the current
				// user's Facebook token, so me must be set. The client keeps its token until
				// Logout clears it.
				if ( _facebook_graph == null || _facebook_graph.access_token == null ) {
					_facebook_graph = new FacebookGraph( me.facebook_access_token );
				}
				return _facebook_graph;
			}
		}

		public void AddFacebookAuthenticator( string facebook_id, string access_token, Action onSuccess, Action<HttpError> onError ) {
			// Links a Facebook login to the user who is already signed in; on success the returned
			// user and token replace the current ones, and on failure the Facebook plugin is
			// logged out.
			if ( !authenticated ) {
				throw( new System.Exception("AddFacebookAuthenticator cannot be called unless a user is currently logged in.") );
			}

			AuthenticatorCreateRequest request = new AuthenticatorCreateRequest( "FACEBOOK", facebook_id, access_token );
			this.Post<AuthenticatorCreateResponse>( "authenticators", request, delegate( AuthenticatorCreateResponse response ) {
				this._me = response.user;
				this._user_token = response.user_token;
				onSuccess();

			}, delegate(HttpError error) {
				MaltPlugins.Facebook.Logout();
				onError( error );
			});
		}
		
		public void Authenticate( string platform, string identifier, string secret, Action onSuccess, Action<HttpError> onError ) {
			UserTokenCreateRequest request = new UserTokenCreateRequest( platform, identifier, secret );
			// The token comes from the response's token field here, while the other login flows
			// read user_token.
			this.Post<UserTokenCreateResponse>( "userTokens", request.parameters, delegate( UserTokenCreateResponse response ) {
				this._authenticated = true;
				this._me = response.user;
				this._user_token = response.token;
				onSuccess();

			}, delegate(HttpError error) {
				MaltPlugins.Facebook.Logout();
				onError( error );
			});
		}

		public void AuthenticateOrRegister( string platform, string identifier, string secret, string username, Action<AuthenticateOrRegisterResponse> onSuccess, Action<HttpError> onError ) {
			// Throws before any request if someone is already signed in; call Logout first to
			// switch users.
			if ( authenticated ) {
				throw( new System.Exception("AuthenticateOrRegister cannot be called because the user is already authenticated.") );
			}

			AuthenticateOrRegisterRequest request = new AuthenticateOrRegisterRequest( platform, identifier, secret, username );
			Debug.Log("try malt POST");
			// Posts through the shared Instance, which must already exist; the callbacks set state
			// on this object.
			Instance.Post<AuthenticateOrRegisterResponse>( "authenticateOrRegister", request, delegate( AuthenticateOrRegisterResponse response ) {
				this._authenticated = true;
				this._me = response.user;
				this._user_token = response.user_token;
				onSuccess( response );

			}, delegate(HttpError error) {
				MaltPlugins.Facebook.Logout();
				onError( error );
			});
		}

		public void AuthenticateUsingToken( string local_token, Action onSuccess, Action<HttpError> onError ) {
			// The token is set before the request so Call sends it; if the users/me lookup fails
			// it is cleared again, leaving the client unauthenticated.
			this._user_token = local_token;

			this.Get<User>( "users", "me", delegate( User user ) {
				this._authenticated = true;
				this._me = user;
				onSuccess();

			}, delegate(HttpError error) {
				this._user_token = null;
				onError( error );
			});
		}

		public void Register( string platform, string identifier, string secret, string username, Action onSuccess, Action<HttpError> onError ) {
			// The request is filled field by field, so username stays null when the five-argument
			// overload is used.
			AuthenticatorCreateRequest request = new AuthenticatorCreateRequest();
			request.identifier = identifier;
			request.secret = secret;
			request.platform = platform;
			request.username = username;

			// Unlike the other login methods, errors go straight to the caller and the Facebook
			// plugin is not logged out.
			Instance.Post<AuthenticatorCreateResponse>( "authenticators", request.parameters, delegate( AuthenticatorCreateResponse response ) {
				this._authenticated = true;
				this._me = response.user;
				this._user_token = response.user_token;
				onSuccess();

			}, onError);
		}

		public void Register( string platform, string identifier, string secret, Action onSuccess, Action<HttpError> onError ) {
			this.Register( platform, identifier, secret, null, onSuccess, onError );
		}

		public void SetCurrentAsActiveReceiver( Action onSuccess = null, Action<string> onError = null ) {
			// Asks the receiver plugin for a device type and identifier, then posts them to
			// receivers. Plugin errors and HTTP errors both reach onError as plain messages, and
			// either callback may be null.
			MaltPlugins.Receiver.GetIdentifier( delegate(string type, string identifier) {
				ReceiverCreateRequest request = new ReceiverCreateRequest( type, identifier, true );
				this.Post<ReceiverCreateResponse>( "receivers", request, delegate (ReceiverCreateResponse res) {
					if ( onSuccess != null ) { onSuccess (); }
				}, delegate(HttpError error) {
					if ( onError != null ) { onError( error.message ); }
				});
			}, delegate(string error) {
				if ( onError != null ) { onError( error ); }
			});
		}

		public void UpdateAccountInfo( string username, string email, string password, Action onSuccess = null, Action<string> onError = null ) {
			// Null callbacks become no-ops so the checks below can call them without null tests.
			if ( onSuccess == null ) { onSuccess = delegate() {}; }
			if ( onError == null ) { onError = delegate(string error) {}; }
			if ( Empty(username) ) { onError( "You must provide a username." ); return; }
			// An email is required whenever a password is given, and a password is required with
			// an email only when the user has no email on record yet.
			if ( Empty(email) && !Empty(password) ) { onError( "You must provide a valid email address along with a password." ); return; }
			if ( !Empty(email) && Empty(password) && (me.email == null) ) { onError( "You must include a password with your email address." ); return; }

			// A new email or any password goes through Register on the INTERNAL platform, which
			// also sends the username. For example, with me.email already set, a new email and no
			// password passes the checks and reaches Register with a null password.
			if ( (!Empty(email) && email != me.email) || !Empty(password) ) {
				// A whitespace-only password counts as empty and is sent as null.
				if ( password != null && password.Trim().Length == 0 ) { password = null; }
				this.Register( "INTERNAL", email, password, username, onSuccess, delegate(HttpError error) { onError( error.message ); } );
			} else if ( username != me.username ) {
				UserUpdateRequest request = new UserUpdateRequest();
				request.username = username;
				this.Put( "users", me.user_id, request, delegate() {
					me.username = username;
					onSuccess();
				}, delegate(HttpError error) {
					onError( error.message );
				} );
			} else {
				// Nothing changed, so success is reported without a request.
				onSuccess();
			}
		}

		public void UpdateAccountInfo( string username, string email, Action onSuccess = null, Action<string> onError = null ) {
			this.UpdateAccountInfo( username, email, null, onSuccess, onError );
		}

		public void UpdateAccountInfo( string username, Action onSuccess = null, Action<string> onError = null ) {
			this.UpdateAccountInfo( username, null, null, onSuccess, onError );
		}

		public void UpdateUserData( string data, Action onSuccess, Action<HttpError> onError ) {
			UserUpdateRequest request = new UserUpdateRequest( data );
			// The new data is copied onto the cached user only on success, so _me must still be
			// set when the reply arrives.
			Put( "users", "me", request, delegate() {
				_me.data = data;
				onSuccess();
			}, onError );
		}

		public void UpdateUserDataPrivate( string dataPrivate, Action<string> onSuccess, Action<HttpError> onError ) {

			UserUpdateDataPrivateRequest request = new UserUpdateDataPrivateRequest( dataPrivate );
			Put( "users", "me", request, delegate() {
				_me.data_private = dataPrivate;
				onSuccess(dataPrivate);
			}, onError );
		}

		// Same as UpdateUserDataPrivate, except that it takes a user ID as the first parameter, thus accommodating data to be set for arbitrary user ids
		public void UpdateOtherUserDataPrivate( string user_id, string dataPrivate, Action<string> onSuccess, Action<HttpError> onError ) {

			UserUpdateDataPrivateRequest request = new UserUpdateDataPrivateRequest( dataPrivate );
			// Leaves the cached user unchanged, even when user_id is the current user's.
			Put( "users", user_id, request, delegate() {
				onSuccess(dataPrivate);
			}, onError );
		}

		public void Logout( ) {
			this._authenticated = false;
			this._me = null;
			// Clearing the graph client makes facebook_graph rebuild it from the next user's
			// token.
			this._facebook_graph = null;
			this._user_token = null;
		}

		public void Delete(string path, object resource_id, Action onSuccess, Action<HttpError> onError) {

			// The id is appended to the path, so a null resource_id throws; the response body is
			// ignored.
			this.Call ( (path + "/" + resource_id.ToString()), "DELETE", delegate( Hashtable result ) {
				onSuccess();
			}, onError );
		}

		/// <summary>
		/// Core GET: appends the id when one is given, then builds T by passing the result
		/// Hashtable to T's constructor through reflection, so T needs a public constructor taking
		/// a Hashtable. For example, Get&lt;User&gt;("users", "me", ...) requests users/me.
		/// </summary>
		public void Get<T>(string path, object resource_id, Hashtable parameters, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {

			if ( resource_id != null ) {
				path += "/" + resource_id.ToString(); 
			}

			Call ( (path), "GET", parameters, delegate( Hashtable result ) {
				T resource = Activator.CreateInstance(typeof(T), result ) as T;
				onSuccess( resource );
			}, onError );
		}

		public void Get<T>(string path, object resource_id, RequestObject request, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {
			this.Get<T>( path, resource_id, request.parameters, onSuccess, onError );
		}

		public void Get<T>(string path, object resource_id, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {
			// Overloads without parameters send an empty Hashtable rather than null.
			this.Get<T>( path, resource_id, new Hashtable(), onSuccess, onError );
		}

		public void Get<T>(string path, RequestObject request, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {
			this.Get<T>( path, null, request.parameters, onSuccess, onError );
		}

		public void Get<T>(string path, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {
			this.Get<T>( path, null, new Hashtable(), onSuccess, onError );
		}

		/// <summary>
		/// Builds T from the POST response in the same reflective way as Get.
		/// </summary>
		public void Post<T>(string path, Hashtable parameters, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {

			this.Call ( (path), "POST", parameters, delegate( Hashtable result ) {
				T resource = Activator.CreateInstance(typeof(T), result ) as T;
				onSuccess( resource );
			}, onError );
		}

		public void Post<T>(string path, RequestObject request, Action<T> onSuccess, Action<HttpError> onError) where T : HashtableObject {
			this.Post<T>( path, request.parameters, onSuccess, onError );
		}

		public void Post(string path, Hashtable parameters, Action onSuccess, Action<HttpError> onError) {
			// The untyped Post ignores the response body and only signals completion.
			this.Call ( (path), "POST", parameters, delegate( Hashtable result ) {
				onSuccess();
			}, onError );
		}

		public void Post(string path, RequestObject request, Action onSuccess, Action<HttpError> onError) {
			this.Post( path, request.parameters, onSuccess, onError );
		}
		
		public void Put(string path, object resource_id, Hashtable parameters, Action onSuccess, Action<HttpError> onError) {
			
			// Put always targets path plus resource_id and discards the response body.
			this.Call ( (path + "/" + resource_id.ToString()), "PUT", parameters, delegate( Hashtable result ) {
				onSuccess();
			}, onError );
		}

		public void Put(string path, object resource_id, RequestObject request, Action onSuccess, Action<HttpError> onError) {
			this.Put( path, resource_id, request.parameters, onSuccess, onError );
		}

		bool Empty(string field) {
			// Treats null and whitespace-only strings alike.
			return field == null || field.Trim().Length == 0;
		}
	}
}
