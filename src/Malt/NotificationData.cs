using Obderex;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's NotificationData object.
	/// </summary>
	/// @ingroup DotNet
	public class NotificationData : HashtableObject
	{
		/// <summary>
		///  Const representing AWAITING_TURN.
		/// </summary>
		public const string AWAITING_TURN = "at";
		/// <summary>
		///  Const representing CHAT_MESSAGE.
		/// </summary>
		public const string CHAT_MESSAGE = "cm";
		/// <summary>
		///  Const representing CUSTOM.
		/// </summary>
		public const string CUSTOM = "cs";
		/// <summary>
		///  Const representing GAME_COMPLETE.
		/// </summary>
		public const string GAME_COMPLETE = "gc";
		/// <summary>
		///  Const representing INVITATION.
		/// </summary>
		public const string INVITATION = "i";
		/// <summary>
		///  Const representing TURN_COMPLETE.
		/// </summary>
		public const string TURN_COMPLETE = "tc";
		/// <summary>
		///  Const representing TURN_REMINDER.
		/// </summary>
		public const string TURN_REMINDER = "tr";

		/// <summary>Instance data</summary>
		public string game_id;
		/// <summary>Instance data</summary>
		public string user_id;
		/// <summary>Instance data</summary>
		public string type;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="game_id">string representation of the game_id.</param>
		/// <param name="user_id">string representation of the user_id.</param>
		/// <param name="type">string representation of the type.</param>
		public NotificationData(string game_id, string user_id, string type) : base(null)
		{
			// Fields are set directly here, and the base receives null.
			this.game_id = game_id;
			this.user_id = user_id;
			this.type = type;
		}
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the NotificationData.</param>
		public NotificationData(object properties) : base(properties)
		{
			// The push payload uses one-letter keys: g is the game id, u is the user id and t is
			// the type. The type holds one of the short codes above, such as "at" or "tc".
			game_id = GetString("g");
			user_id = GetString("u");
			type = GetString("t");
		}
	}
}
