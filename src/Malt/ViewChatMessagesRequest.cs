namespace Malt {
	/// <summary>
	/// Marks the chat of a game as read by the signed-in user.
	/// </summary>
	public class ViewChatMessagesRequest : RequestObject {
		public string game_id;
	}
}
