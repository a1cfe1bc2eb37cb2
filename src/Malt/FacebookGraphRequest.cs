/*
 * Turns Facebook Graph replies into HttpError values for the shared request pipeline. A transport
 * error is described from the status line and the WWW-AUTHENTICATE header, and a short successful
 * body is checked for a JSON error object. Returning null lets the response count as success.
 */
using UnityEngine;
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using MiniJSON;
using Obderex.NetUtils;

namespace Malt {
	public class FacebookGraphRequest : HttpRequest {

		const string ERROR_KEY = "error";

		protected override HttpError CheckForError(WWW www) {

			if ( www.error != null ) {
				HttpStatusLine status_line = new HttpStatusLine( www );
				
				HttpError ex = new HttpError(null, null, 0);
				ex.code = status_line.status_code;

				GetAuthenticate( www, out ex.type, out ex.message );

				// If the header yields no type, the status line's reason phrase and a generic
				// message are used instead.
				if ( ex.type == null ) {
					ex.type = status_line.reason;
					ex.message = "Unknown error in Facebook Graph API.";
				}

				return ex;
			}

			// Only bodies under 1000 characters are parsed for an error object, so longer bodies
			// are never reported as errors.
			if ( www.text.Length < 1000 ) {
				try {
					Dictionary<string, object> data = Json.Deserialize( www.text ) as Dictionary<string, object>;
					if ( data != null && data.ContainsKey( ERROR_KEY ) ) {
						Dictionary<string, object> errorObj = data[ ERROR_KEY ] as Dictionary<string, object>;

						HttpError ex = new HttpError( null, null, 0 );
						// The error object must carry message, type and an integer code; the empty
						// finally catches nothing, so a missing key or unparsable code throws out
						// of CheckForError.
						ex.message = errorObj["message"].ToString();
						ex.type = errorObj["type"].ToString();
						ex.code = int.Parse ( errorObj["code"].ToString() );
						return ex;
					}
				}
				finally {}
			}
			return null;
		}

		/// <summary>
		/// Splits the header once at the first space to drop the scheme, trims quotes from the
		/// rest, then splits on quote-space-quote. For example, Scheme "x" "y" "z" gives pieces x,
		/// y and z, so type is y and message is z; fewer than three pieces returns false with both
		/// outputs null.
		/// </summary>
		bool GetAuthenticate( WWW www, out string type, out string message ) {
			if ( www.responseHeaders.ContainsKey("WWW-AUTHENTICATE") ) {
				string[] split1 = www.responseHeaders["WWW-AUTHENTICATE"].Split( new char[] { ' ' }, 2 );
				if ( split1.Length >= 2 ) {
					string header_value = split1[1];
					header_value = header_value.Trim(new char[] { '"' });
					string[] split2 = Regex.Split( header_value, "\" \"" );
					if ( split2.Length >= 3 ) {
						type = split2[1];
						message = split2[2];
						return true;
					}
				}
			}

			type = null;
			message = null;
			return false;
		}

	}
}
