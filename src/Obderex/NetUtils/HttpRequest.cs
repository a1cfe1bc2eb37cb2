using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using MiniJSON;

namespace Obderex.NetUtils
{
	/// <summary>
	/// One web request through WWW, run as a coroutine on a GameObject of its own that goes once the
	/// answer is in. data holds the query of a GET or the form fields of a POST.
	/// </summary>
	public class HttpRequest : MonoBehaviour
	{
		public enum HttpMethod { GET, POST }

		public delegate void HashtableCallback(Hashtable result);
		public delegate void StringCallback(string result);
		public delegate void ErrorCallback(HttpError error);

		public string url;
		public HttpMethod method = HttpMethod.GET;
		public Dictionary<string, object> data = new Dictionary<string, object>();

		public static HttpRequest Create(string url)
		{
			return CreateRequest<HttpRequest>(url);
		}

		public static T CreateRequest<T>(string url) where T : HttpRequest
		{
			T request = new GameObject("HttpRequest").AddComponent<T>();
			request.url = url;
			return request;
		}

		/// <summary>
		/// Sends without waiting for the answer.
		/// </summary>
		public void Send()
		{
			StartCoroutine(DoSend(null, null));
		}

		/// <summary>
		/// A JSON object answer reaches onSuccess as a Hashtable; any other answer is an error.
		/// </summary>
		public void Send(HashtableCallback onSuccess, ErrorCallback onError)
		{
			StartCoroutine(DoSend(delegate(WWW www) {
				Dictionary<string, object> result = TryParseJson<Dictionary<string, object>>(www.text);
				if (result != null) {
					onSuccess(new Hashtable(result));
				} else if (onError != null) {
					onError(new HttpError("ParseError", "The answer is not a JSON object.", 0));
				}
			}, onError));
		}

		public void Send(StringCallback onSuccess, ErrorCallback onError)
		{
			StartCoroutine(DoSend(delegate(WWW www) { onSuccess(www.text); }, onError));
		}

		/// <summary>
		/// Null means success; without an override any transport error is one.
		/// </summary>
		protected virtual HttpError CheckForError(WWW www)
		{
			if (www.error == null) {
				return null;
			}
			return new HttpError("TransportError", www.error, new HttpStatusLine(www).status_code);
		}

		protected static T TryParseJson<T>(string text) where T : class
		{
			try {
				return Json.Deserialize(text) as T;
			} catch (Exception) {
				return null;
			}
		}

		IEnumerator DoSend(Action<WWW> onSuccess, ErrorCallback onError)
		{
			WWW www;
			if (method == HttpMethod.POST) {
				WWWForm form = new WWWForm();
				foreach (KeyValuePair<string, object> field in data) {
					form.AddField(field.Key, Text(field.Value));
				}
				www = new WWW(url, form);
			} else {
				StringBuilder query = new StringBuilder(url);
				foreach (KeyValuePair<string, object> field in data) {
					query.Append(query.Length == url.Length && url.IndexOf('?') < 0 ? '?' : '&');
					query.Append(Uri.EscapeDataString(field.Key)).Append('=').Append(Uri.EscapeDataString(Text(field.Value)));
				}
				www = new WWW(query.ToString());
			}
			yield return www;

			// The object goes at the end of the frame, so the callbacks still run.
			Destroy(gameObject);
			HttpError error = CheckForError(www);
			if (error != null) {
				if (onError != null) { onError(error); }
			} else if (onSuccess != null) {
				onSuccess(www);
			}
		}

		static string Text(object value)
		{
			return Convert.ToString(value, CultureInfo.InvariantCulture) ?? string.Empty;
		}
	}
}
