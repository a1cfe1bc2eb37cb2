/*
 * Sends platform, identifier and secret by field name; any field that is null is left out.
 */
namespace Malt {
	public class UserTokenCreateRequest : RequestObject {
		public string platform;
		public string identifier;
		public string secret;

		public UserTokenCreateRequest( string platform, string identifier, string secret ) {
			this.platform = platform;
			this.identifier = identifier;
			this.secret = secret;
		}
	}
}
