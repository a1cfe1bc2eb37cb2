namespace Malt {
	/// <summary>
	/// A push notification about a game, sent to one user.
	/// </summary>
	public class NotificationCreateRequest : RequestObject {
		public string game_id;
		public string user_id;
		public string title;
		public string message;

		public NotificationCreateRequest( string game_id, string user_id, string title, string message ) {
			this.game_id = game_id;
			this.user_id = user_id;
			this.title = title;
			this.message = message;
		}
	}
}
