namespace Malt {
	/// <summary>
	/// The turns of a game, filtered by state, seat and user, in order "ASC" (oldest first) or
	/// "DESC", a page at a time. Null fields do not filter.
	/// </summary>
	public class TurnListRequest : RequestObject {
		public string game_id;
		public string state;
		public string seat_id;
		public int? limit;
		public int? start;
		public string order;
		public string user_id;

		public TurnListRequest( string game_id, string state, string seat_id, int? limit, int? start, string order, string user_id ) {
			this.game_id = game_id;
			this.state = state;
			this.seat_id = seat_id;
			this.limit = limit;
			this.start = start;
			this.order = order;
			this.user_id = user_id;
		}
	}
}
