namespace Malt {
	/// <summary>
	/// Signs in with the login, or registers a user under username when the login is new.
	/// </summary>
	public class AuthenticateOrRegisterRequest : RequestObject {
		public string platform;
		public string identifier;
		public string secret;
		public string username;

		public AuthenticateOrRegisterRequest( string platform, string identifier, string secret, string username ) {
			this.platform = platform;
			this.identifier = identifier;
			this.secret = secret;
			this.username = username;
		}
	}
}
