/*
 * Adds the answer's user object to what UserToken reads from properties.
 */
namespace Malt {
	public class UserTokenCreateResponse : UserToken {
		public User user;

		public UserTokenCreateResponse( object properties ) : base( properties ) {
			user = GetHashtableObject<User>( "user" );
		}
	}
}
