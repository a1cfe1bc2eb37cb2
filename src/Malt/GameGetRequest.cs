namespace Malt {
	/// <summary>
	/// One game, with the turns and chat messages that the two list requests select; a null list
	/// request gets them all.
	/// </summary>
	public class GameGetRequest : RequestObject {
		public TurnListRequest turns;
		public RequestObject chat_messages;

		public GameGetRequest( TurnListRequest turns, RequestObject chat_messages ) {
			this.turns = turns;
			this.chat_messages = chat_messages;
		}
	}
}
