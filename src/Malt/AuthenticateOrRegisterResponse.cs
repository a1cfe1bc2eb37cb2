/*
 * Reads the answer's user object and user_token string from the properties given to the base
 * class.
 */
using Obderex;

namespace Malt {
	public class AuthenticateOrRegisterResponse : HashtableObject {
		public User user;
		public string user_token;

		public AuthenticateOrRegisterResponse( object properties ) : base( properties ) {
			user = GetHashtableObject<User>( "user" );
			user_token = GetString( "user_token" );
		}
	}
}
