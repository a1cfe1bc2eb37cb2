/*
 * Sends every Malt API call. Call builds a MaltHttpRequest against API_URL, serializes the
 * parameters to JSON, and carries the REST verb, API key, user token and a suppress-response-codes
 * flag as data fields, while only GET or POST is used on the wire. A response can carry a server
 * timestamp, which is stored to give the offset between the local and server clocks. Two public
 * flags switch request and response logging.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using MiniJSON;
using Obderex.NetUtils;

namespace Malt {
	public class MaltApiBase {

		private const string METHOD_OVERRIDE_HEADER = "X-HTTP-Method-Override";
		private const string USER_TOKEN_HEADER = "X-User-Token";
		private const string API_KEY_HEADER = "X-API-Key";
		private const string SUPPRESS_RESPONSE_CODES = "X-Suppress-Response-Codes";
		private const string INCLUDE_SERVER_TIME = "X-Include-Server-Time";
		private const string SERVER_TIME_KEY = "_server_time";

		/// <summary>
		/// Static and mutable, so changing it redirects every later request from all instances.
		/// </summary>
		public static string API_URL = MaltEnvironment.PRODUCTION;

		public readonly string api_key;

		protected string _user_token;
		public string user_token {
			get { return this._user_token; }
		}

		public bool log_request = false;
		public bool log_response = false;

		private DateTime? server_time;
		private DateTime? last_server_time_update;

		public bool refresh_server_time = true;

		public TimeSpan server_time_offset {
			get {
				if ( server_time != null && last_server_time_update != null ) {
					// Local time at the last update minus the server time at that moment; for
					// example, a local 12:00:05 against a server 12:00:00 gives five seconds.
					// Before any update it is zero.
					return last_server_time_update.Value.Subtract( server_time.Value );
				}

				return new TimeSpan();
			}
		}

		public MaltApiBase( string api_key ) {
			this.api_key = api_key;
		}

		public void Call(string path, string method = "GET", Hashtable parameters = null, Action<Hashtable> onSuccess = null, Action<HttpError> onError = null) {

			MaltHttpRequest request = HttpRequest.CreateRequest<MaltHttpRequest>( (API_URL + path) );
			// DELETE and GET go out as GET, POST and PUT as POST; the REST verb itself is sent
			// under the method override key.
			request.method = GetTransportMethod( method );

			request.data.Add("parameters", Json.Serialize( parameters ));
			request.data.Add( SUPPRESS_RESPONSE_CODES, true);
			request.data.Add( METHOD_OVERRIDE_HEADER, method );
			
			if ( api_key != null ) { request.data.Add( API_KEY_HEADER, this.api_key ); }
			if ( user_token != null ) { request.data.Add( USER_TOKEN_HEADER, user_token ); }
			// Server time is requested on the first call only, because the flag clears once sent;
			// set refresh_server_time again to ask anew.
			if ( refresh_server_time ) { request.data.Add( INCLUDE_SERVER_TIME, true ); refresh_server_time = false; }

			if ( log_request ) {
				StringBuilder log = new StringBuilder();
				log.AppendLine("Malt Request");
				log.AppendLine( "Path:\t\t\t\t\t" + API_URL + path );
				log.AppendLine( "Method:\t\t\t\t" + method );
				log.AppendLine( "Authenticated:\t" + (user_token != null).ToString() );
				log.AppendLine( "Parameters:\t\t" + Json.Serialize( parameters ) );

				Debug.Log ( log.ToString() );
			}

			request.Send( delegate( Hashtable response ) {
				if ( log_response ) {
					StringBuilder log = new StringBuilder(); 
					log.AppendLine("Malt Response");
					log.AppendLine("Status:\t\t\t\t200 OK");
					log.AppendLine("Response:\t\t" + Json.Serialize( response ));

					Debug.Log( log.ToString() );
				}

				// The server time is taken from any successful response that carries it, before
				// onSuccess runs.
				if ( response.Contains( SERVER_TIME_KEY ) ) {
					UpdateServerTime( response[ SERVER_TIME_KEY ] );
				}

				if ( onSuccess != null ) { onSuccess ( response ); }
			}, delegate(HttpError error) {
				if ( log_response ) {
					StringBuilder log = new StringBuilder();
					log.AppendLine("Malt Response");
					log.AppendLine("Status:\t\t\t\t" + error.code + " " + error.type );
					log.AppendLine("Error Message:\t" + error.message);

					Debug.Log( log.ToString() );
				}

				if ( onError != null ) { onError( error ); }
			} );
		}

		public void Call(string path, string method = "GET", Action<Hashtable> onSuccess = null, Action<HttpError> onError = null ) {
			this.Call( path, method, null, onSuccess, onError );
		}

		private HttpRequest.HttpMethod GetTransportMethod( string restMethod ) {
			if ( restMethod == RestHttpMethod.POST || restMethod == RestHttpMethod.PUT ) {
				return HttpRequest.HttpMethod.POST;
			}

			return HttpRequest.HttpMethod.GET;
		}

		private void UpdateServerTime( object timeFromServer ) {
			// The value is whole seconds since the Unix epoch in UTC, then converted to local
			// time; for example, 60 becomes one minute after the epoch. A non-numeric value makes
			// long.Parse throw.
			long timeFromServerLong = long.Parse ( timeFromServer.ToString() );
			
			var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			var utc_time = epoch.AddSeconds( timeFromServerLong );
			server_time = utc_time.ToLocalTime();
			
			last_server_time_update = DateTime.Now;
		}
	}

	public class RestHttpMethod {
		public const string POST = "POST";
		public const string PUT = "PUT";
		public const string GET = "GET";
		public const string DELETE = "DELETE";
	}
}
