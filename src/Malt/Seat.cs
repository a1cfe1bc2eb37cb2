using Obderex;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Seat object.
	/// </summary>
	/// @ingroup DotNet
	public class Seat : HashtableObject
	{
		/// <summary>
		///  Const representing the APP_INVITED state.
		/// </summary>
		public const string STATE_APP_INVITED = "APP_INVITED";
		/// <summary>
		///  Const representing the DECLINED state.
		/// </summary>
		public const string STATE_DECLINED = "DECLINED";
		/// <summary>
		///  Const representing the INVITED state.
		/// </summary>
		public const string STATE_INVITED = "INVITED";
		/// <summary>
		///  Const representing the OPEN state.
		/// </summary>
		public const string STATE_OPEN = "OPEN";
		/// <summary>
		///  Const representing the TAKEN state.
		/// </summary>
		public const string STATE_TAKEN = "TAKEN";

		/// <summary>Instance data</summary>
		public string seat_id;
		/// <summary>Instance data</summary>
		public User user;
		/// <summary>Instance data</summary>
		public AppInvite app_invite;
		/// <summary>Instance data</summary>
		public int position;
		/// <summary>Instance data</summary>
		public string state;
		/// <summary>Instance data</summary>
		public string result;
		/// <summary>Instance data</summary>
		public string turn_state;
		/// <summary>Instance data</summary>
		public int new_chat_messages;
		/// <summary>Instance data</summary>
		public string data;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Seat.</param>
		public Seat(object properties) : base(properties)
		{
			seat_id = GetString("seat_id");
			// user and app_invite are both parsed as nested objects.
			user = GetHashtableObject<User>("user");
			app_invite = GetHashtableObject<AppInvite>("app_invite");
			position = GetInt("position");
			// state holds one of the STATE_ constants above: OPEN, INVITED, APP_INVITED, TAKEN or
			// DECLINED.
			state = GetString("state");
			result = GetString("result");
			// result and turn_state are kept as raw strings.
			turn_state = GetString("turn_state");
			new_chat_messages = GetInt("new_chat_messages");
			// data is the seat's game data string and is left unparsed.
			data = GetString("data");
		}
	}
}
