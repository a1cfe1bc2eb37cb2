using System;
using UnityEngine;

namespace Obderex.NetUtils
{
    public class HttpStatusLine
    {
		public string version;
		public string reason;
		public int status_code;
		
		
		/// <summary>
		/// A null line throws on Split.
		/// </summary>
		public HttpStatusLine(string status_line)
		{
			ParseStatusLine(status_line);
		}
		
		//each request will eventually need to handle response code errors
		public HttpStatusLine(UnityEngine.WWW www)
		{
			// Without a STATUS header every field keeps its default, leaving status_code at 0.
			if(www.responseHeaders.ContainsKey("STATUS")){
				ParseStatusLine(www.responseHeaders["STATUS"]);
			}
		}


		private void ParseStatusLine(string status_line)
		{
			string[] parts = status_line.Split(new char[] { ' ' }, 3);
			version = parts[0];
			
			if(parts.Length >= 2){
				// A non-numeric code leaves status_code at 0.
				int.TryParse(parts[1], out status_code);
			}
			if(parts.Length >= 3){
				// The whole reason phrase is kept, so "HTTP/1.1 404 Not Found" gives "Not Found".
				reason = parts[2];
			}
		}
    }
}
