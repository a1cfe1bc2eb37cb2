/*
 * Decides whether a Malt response is an error. Any transport error becomes a generic
 * ConnectionError with code 0, and a JSON body with an error key becomes an HttpError whose code
 * comes from _status_code. Otherwise null marks success.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using Obderex.NetUtils;

namespace Malt {
	public class MaltHttpRequest : HttpRequest {

		private const string ERROR_KEY = "error";
		private const string STATUS_CODE_KEY = "_status_code";

		protected override HttpError CheckForError(WWW www) {

			if ( www.error != null ) {
				return new HttpError( "ConnectionError", "Error connecting to server.", 0 );
			}

			Dictionary<string, object> data = TryParseJson<Dictionary<string, object>>( www.text );

			if ( data != null && data.ContainsKey( ERROR_KEY ) ) {
				// A body with an error key must also have _status_code and an error object holding
				// type and message, or reading them throws.
				int code = int.Parse ( data[STATUS_CODE_KEY].ToString() );

				Dictionary<string, object> errorObj = data[ ERROR_KEY ] as Dictionary<string, object>;
				string type = errorObj["type"].ToString();
				string message = errorObj["message"].ToString();

				return new HttpError( type, message, code );
			}

			return null;
		}

	}
}
