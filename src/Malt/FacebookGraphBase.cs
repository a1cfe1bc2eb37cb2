/*
 * Holds an access token and sends Graph API requests. Call joins the path to the Graph base URL,
 * puts the parameters, the token and the method name into the request data, and sends it as a
 * FacebookGraphRequest, which turns Graph error replies into HttpError.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Obderex.NetUtils;

namespace Malt {
	
	public class FacebookGraphBase {

		public const string GRAPH_URL = "https://graph.facebook.com/";

		public string access_token = string.Empty;

		public void Call( string path, string method, Dictionary<string, object> parameters, Action<Hashtable> onSuccess, Action<HttpError> onError ) {
			HttpRequest request = HttpRequest.CreateRequest<FacebookGraphRequest>( (GRAPH_URL + path) );

			if ( parameters != null ) { 
				request.data = parameters; 
			}

			// A non-null parameters dictionary is modified in place, so a caller's existing
			// access_token or method key makes these Add calls throw.
			request.data.Add("access_token", this.access_token);
			request.data.Add("method", method);

			request.Send( delegate( Hashtable response ) {
				onSuccess( response );
			}, delegate(HttpError error) {
				onError( error );
			} );
		}

		public void Call( string path, string method, Action<Hashtable> onSuccess, Action<HttpError> onError ) {
			Call( path, method, null, onSuccess, onError );
		}
	}

	/// <summary>
	/// Call passes these strings as the method data value; it does not set the request's transport
	/// method.
	/// </summary>
	public class FacebookGraphMethod {
		public const string DELETE = "DELETE";
		public const string GET = "GET";
		public const string POST = "POST";
		public const string PUT = "PUT";
	}
}
