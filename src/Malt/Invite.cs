using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Invite object.
	/// </summary>
	/// @ingroup DotNet
	public class Invite : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string invite_id;
		/// <summary>Instance data</summary>
		public Game game;
		/// <summary>Instance data</summary>
		public int position;
		/// <summary>Instance data</summary>
		public int new_chat_messages;
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public User inviter;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Invite.</param>
		public Invite (object properties) : base(properties)
		{
			// invite_id and the two counts are read directly.
			invite_id = GetString("invite_id");
			// The game and the inviter are parsed into nested model objects, so each Invite
			// carries a complete Game.
			game = GetHashtableObject<Game>("game");
			position = GetInt("position");
			new_chat_messages = GetInt("new_chat_messages");
			created = GetDateTime("created");
			inviter = GetHashtableObject<User>("inviter");
		}
	}
}
