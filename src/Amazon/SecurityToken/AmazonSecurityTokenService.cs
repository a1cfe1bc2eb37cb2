/*
 * Disposable client contract for getting session and federation tokens. Each is offered as a
 * blocking call and as a Begin/End asynchronous pair.
 */
using Amazon.SecurityToken.Model;
using System;

namespace Amazon.SecurityToken
{
	public interface AmazonSecurityTokenService : IDisposable
	{
		GetSessionTokenResponse GetSessionToken(GetSessionTokenRequest getSessionTokenRequest);

		/// <summary>
		/// Pass the returned IAsyncResult to EndGetSessionToken to collect the response.
		/// </summary>
		IAsyncResult BeginGetSessionToken(GetSessionTokenRequest getSessionTokenRequest, AsyncCallback callback, object state);

		GetSessionTokenResponse EndGetSessionToken(IAsyncResult asyncResult);

		/// <summary>
		/// Overload with no request object; no such overload exists for federation tokens.
		/// </summary>
		GetSessionTokenResponse GetSessionToken();

		GetFederationTokenResponse GetFederationToken(GetFederationTokenRequest getFederationTokenRequest);

		IAsyncResult BeginGetFederationToken(GetFederationTokenRequest getFederationTokenRequest, AsyncCallback callback, object state);

		GetFederationTokenResponse EndGetFederationToken(IAsyncResult asyncResult);
	}
}
