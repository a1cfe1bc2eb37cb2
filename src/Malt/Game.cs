using Obderex;
using System;
using System.Collections.Generic;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Game oject.
	/// </summary>
	/// @ingroup DotNet
	public class Game : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string game_id;
		/// <summary>Instance data</summary>
		public string state;
		/// <summary>Instance data</summary>
		public string settings;
		/// <summary>Instance data</summary>
		public string type;
		/// <summary>Instance data</summary>
		public string data;
		/// <summary>Instance data</summary>
		public string extended_data;
		/// <summary>Instance data</summary>
		public DateTime? ended;
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public DateTime? last_turn;
		/// <summary>Instance data</summary>
		public List<Seat> seats;
		/// <summary>Instance data</summary>
		public int total_chat_messages;
		/// <summary>Instance data</summary>
		public ResourceList<ChatMessage> chat_messages;
		/// <summary>Instance data</summary>
		public ResourceList<Turn> turns;	// Turns is actually resource list

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Game.</param>
		public Game(object properties) : base(properties)
		{
			game_id = GetString("game_id");
			state = GetString("state");
			settings = GetString("settings");
			type = GetString("type");
			data = GetString("data");
			extended_data = GetString("extended_data");
			ended = GetDateTime("ended");
			created = GetDateTime("created");
			last_turn = GetDateTime("last_turn");
			// Each seat is parsed into its own Seat object.
			seats = GetList<Seat>("seats");
			total_chat_messages = GetInt("total_chat_messages");
			// Chat messages and turns come as ResourceList wrappers, and each carries its own
			// paging.
			chat_messages = GetHashtableObject<ResourceList<ChatMessage>>("chat_messages");
			turns = GetHashtableObject<ResourceList<Turn>>("turns");
		}

		/// <summary>
		///  Method used to check if this game has changed compared to a prior version of the same game.
		/// </summary>
		/// <param name="inOtherGame">The other game to compare to.</param>
		/// \returns <code>true</code> if the other game has the same last turn and chat message total as this game instance, <code>false</code> if it differs.
		public bool CompareTo(Game inOtherGame)
		{
			// Starts true and becomes false when either the last turn time or the chat total
			// differs. The result is true only when both match.
			bool isSame = true;
			if(isSame)
			{
				// Compares both the value and its presence, so a missing last turn never matches a
				// set one, even a set one equal to the default.
				if(last_turn.GetValueOrDefault() != inOtherGame.last_turn.GetValueOrDefault() || last_turn.HasValue != inOtherGame.last_turn.HasValue)
				{
					isSame = false;
				}
			}
			if(isSame)	//Not sure if chat_messages.total is needed, but doesn't hurt to check
			{
				// This step is reached only when the last turns match. Both games must then carry
				// chat_messages with paging.
				if(this.chat_messages.paging.total != inOtherGame.chat_messages.paging.total)
				{
					isSame = false;
				}
			}
			return isSame;
		}
	}
}
