// Part of the plain stand-in for the Unity engine (not Unity itself): WWW, which performs its
// request at once (in the constructor) with HttpClient, and WWWForm. With UNITY_WWW_HOST=host:port
// every request goes to http://host:port with the same path and query and the original host in
// the Host header; without it only loopback hosts are reached, so nothing leaves the machine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;

namespace UnityEngine
{
	public sealed class WWW
	{
		static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
		{
			AllowAutoRedirect = false,
			UseProxy = false,
			AutomaticDecompression = System.Net.DecompressionMethods.All,
		}) { Timeout = TimeSpan.FromSeconds(60) };

		readonly string url;
		byte[] bytes = new byte[0];

		public WWW(string url) : this(url, null, null) { }
		public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
		WWW(string url, byte[] postData, Hashtable headers)
		{
			this.url = url;
			responseHeaders = new Dictionary<string, string>();
			try { Perform(postData, headers); }
			catch (Exception e) { error = e.Message; }
		}

		internal bool isDone { get { return true; } }
		public string error { get; private set; }
		public Dictionary<string, string> responseHeaders { get; private set; }
		public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
		// Each read gives a new texture, as in Unity; data that is no image gives an 8x8 one.
		public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }
		public Texture2D textureNonReadable { get { return texture; } }

		// Redirects are not followed, so a request never leaves for a host it was not sent to.
		void Perform(byte[] postData, Hashtable headers)
		{
			Uri uri;
			if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) { error = "<url> malformed"; return; }
			string forward = Environment.GetEnvironmentVariable("UNITY_WWW_HOST");
			Uri target = uri;
			if (!string.IsNullOrEmpty(forward)) target = new Uri("http://" + forward + uri.PathAndQuery);
			else if (!uri.IsLoopback) { error = "Cannot resolve destination host"; return; }

			HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
			if (!ReferenceEquals(target, uri)) req.Headers.Host = uri.Authority;
			if (postData != null)
			{
				req.Content = new ByteArrayContent(postData);
				req.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
			}
			if (headers != null)
				foreach (DictionaryEntry h in headers)
				{
					string k = h.Key.ToString(), v = h.Value == null ? "" : h.Value.ToString();
					if (req.Content != null && k.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
					{
						req.Content.Headers.Remove(k);
						req.Content.Headers.TryAddWithoutValidation(k, v);
					}
					else req.Headers.TryAddWithoutValidation(k, v);
				}

			HttpResponseMessage resp;
			try { resp = client.Send(req); }
			catch (HttpRequestException) { error = "Cannot connect to destination host"; return; }
			catch (OperationCanceledException) { error = "Request timeout"; return; }

			using (MemoryStream ms = new MemoryStream())
			{
				resp.Content.ReadAsStream().CopyTo(ms);
				bytes = ms.ToArray();
			}
			int code = (int)resp.StatusCode;
			// Header names in capitals, and STATUS with the status line, as Unity gives them.
			responseHeaders["STATUS"] = "HTTP/" + resp.Version.ToString(2) + " " + code + " " + resp.ReasonPhrase;
			foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Headers)
				responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
			foreach (KeyValuePair<string, IEnumerable<string>> h in resp.Content.Headers)
				responseHeaders[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
			error = code >= 200 && code < 300 ? null : code + " " + resp.ReasonPhrase;
		}

		// Unity's URL encoding: space as '+', reserved and non-ASCII bytes as lowercase %xx.
		internal static string EscapeURL(string s)
		{
			if (s == null) return null;
			const string forbidden = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
			StringBuilder sb = new StringBuilder();
			foreach (byte b in Encoding.UTF8.GetBytes(s))
			{
				if (b == ' ') sb.Append('+');
				else if (b < 32 || b > 126 || forbidden.IndexOf((char)b) >= 0) sb.Append('%').Append(b.ToString("x2"));
				else sb.Append((char)b);
			}
			return sb.ToString();
		}
	}

	public sealed class WWWForm
	{
		readonly StringBuilder fields = new StringBuilder();

		public void AddField(string fieldName, string value)
		{
			if (fields.Length > 0) fields.Append('&');
			fields.Append(WWW.EscapeURL(fieldName)).Append('=').Append(WWW.EscapeURL(value));
		}
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }

		public Hashtable headers
		{
			get { Hashtable h = new Hashtable(); h["Content-Type"] = "application/x-www-form-urlencoded"; return h; }
		}
		public byte[] data { get { return Encoding.UTF8.GetBytes(fields.ToString()); } }
	}
}
