namespace Malt {
	/// <summary>
	/// Adds a login to the signed-in user, or registers a new user when nobody is signed in.
	/// </summary>
	public class AuthenticatorCreateRequest : RequestObject {
		public string platform;
		public string identifier;
		public string secret;
		public string username;

		public AuthenticatorCreateRequest() {}

		public AuthenticatorCreateRequest( string platform, string identifier, string secret ) {
			this.platform = platform;
			this.identifier = identifier;
			this.secret = secret;
		}
	}
}
