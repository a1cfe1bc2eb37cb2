/*
 * Builds typed Facebook Graph queries on top of FacebookGraphBase.Call. Each method sends a GET to
 * a path under the current user with a fixed field list, wraps the returned Hashtable in a user or
 * resource-list object, and passes errors through unchanged. The base class attaches the
 * constructor's access token to every call.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Obderex.NetUtils;

namespace Malt {

	public class FacebookGraph : FacebookGraphBase {

		public FacebookGraph(string access_token) {
			this.access_token = access_token;
		}

		/// <summary>
		/// Comma-separated field list sent as the fields parameter, so each returned user carries
		/// these values; all three queries share it.
		/// </summary>
		const string STANDARD_USER_FIELDS = "picture,first_name,last_name,id,gender,name,installed";

		public void GetFriends( Action<FacebookResourceList<FacebookUser>> onSuccess, Action<HttpError> onError ) {

			// Asks for up to 5000 entries in one response; the list wrapper is built from that
			// single response only.
			var parameters = new Dictionary<string, object>() {
				{ "fields", STANDARD_USER_FIELDS },
				{ "limit", 5000 }
			};

			// Call adds access_token and method to this same dictionary, so each query builds a
			// fresh one; reusing it would make those Add calls throw on duplicate keys.
			this.Call( "me/friends", FacebookGraphMethod.GET, parameters, delegate(Hashtable result) {
				onSuccess( new FacebookResourceList<FacebookUser>( result ) );
			}, delegate(HttpError error) {
				onError( error );
			});
		}

		public void GetInvitableFriends( Action<FacebookResourceList<FacebookUserInvitable>> onSuccess, Action<HttpError> onError ) {

			var parameters = new Dictionary<string, object>() {
				{ "fields", STANDARD_USER_FIELDS },
				{ "limit", 5000 }
			};

			this.Call( "me/invitable_friends", FacebookGraphMethod.GET, parameters, delegate(Hashtable result) {
				onSuccess( new FacebookResourceList<FacebookUserInvitable>( result ) );
			}, delegate(HttpError error) {
				onError( error );
			});
		}

		public void GetMe( Action<FacebookUser> onSuccess, Action<HttpError> onError ) {

			var parameters = new Dictionary<string, object>() {
				{ "fields", STANDARD_USER_FIELDS }
			};

			this.Call( "me", FacebookGraphMethod.GET, parameters, delegate(Hashtable result) {
				onSuccess( new FacebookUser( result ) );
			}, delegate(HttpError error) {
				onError( error );
			});
		}
	}
}
