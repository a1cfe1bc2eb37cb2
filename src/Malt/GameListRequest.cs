namespace Malt {
	/// <summary>
	/// The games of the signed-in user whose own seat is in one of the comma-separated seat states,
	/// optionally of one game state and type, a page at a time.
	/// </summary>
	public class GameListRequest : RequestObject {
		public int limit;
		public int? start;
		public string state;
		public string type;
		public string seat_state;

		public GameListRequest( int limit, int? start, string state, string type, string seat_state ) {
			this.limit = limit;
			this.start = start;
			this.state = state;
			this.type = type;
			this.seat_state = seat_state;
		}
	}
}
