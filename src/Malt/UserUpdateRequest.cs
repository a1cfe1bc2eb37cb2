namespace Malt {
	/// <summary>
	/// Only the fields that are set are changed.
	/// </summary>
	public class UserUpdateRequest : RequestObject {
		public string username;
		public string data;

		public UserUpdateRequest() {}

		public UserUpdateRequest( string data ) {
			this.data = data;
		}
	}
}
