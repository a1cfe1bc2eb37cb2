/*
 * Social login contract with a read-only access token, logged-in flag and current user. It covers
 * login with read or publish permissions, logout, loading a user by token, sending app requests
 * and uploading content. Most operations report through success, error-string and cancel
 * callbacks.
 */
using System;
using System.Collections.Generic;

namespace Malt
{
	public interface IFacebook
	{
		string access_token
		{
			get;
		}

		bool logged_in
		{
			get;
		}

		FacebookUser me
		{
			get;
		}

		void AppRequest(string to, string message, Action<string> onComplete, Action<string> onError, Action onCancel);

		void RequestUploadContent(Dictionary<string, string> parameters);

		void AuthenticatewithRead(string[] permissionsRead, Action onSuccess, Action<string> onError, Action onCancel);

		void AuthenticatewithPublish(string[] permissionsPublish, Action onSuccess, Action<string> onError, Action onCancel);

		void Logout();

		/// <summary>
		/// Takes the token explicitly instead of reading access_token; no cancel callback here.
		/// </summary>
		void LoadUser(string access_token, Action onSuccess, Action<string> onError);
	}
}
