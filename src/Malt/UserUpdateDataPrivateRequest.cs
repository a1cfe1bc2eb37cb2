namespace Malt {
	public class UserUpdateDataPrivateRequest : RequestObject {
		// Named as the User's JSON key.
		public string private_data;

		public UserUpdateDataPrivateRequest( string private_data ) {
			this.private_data = private_data;
		}
	}
}
