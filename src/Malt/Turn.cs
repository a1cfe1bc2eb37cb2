using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Turn object.
	/// </summary>
	/// @ingroup DotNet
	public class Turn : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string turn_id;
		/// <summary>Instance data</summary>
		public string game_id;
		/// <summary>Instance data</summary>
		public string seat_id;
		/// <summary>Instance data</summary>
		public string user_id;
		/// <summary>Instance data</summary>
		public string state;
		/// <summary>Instance data</summary>
		public string data;
		/// <summary>Instance data</summary>
		public string extended_data;
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public DateTime? expired;
		/// <summary>Instance data</summary>
		public DateTime? completed;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Turn.</param>
		public Turn(object properties):base(properties)
		{
			// A turn refers to its game, seat and user by id strings, not by nested objects.
			turn_id = GetString("turn_id");
			game_id = GetString("game_id");
			seat_id = GetString("seat_id");
			user_id = GetString("user_id");
			state = GetString("state");
			data = GetString("data");
			extended_data = GetString("extended_data");
			// created, expired and completed are nullable, so each of them can be absent.
			created = GetDateTime("created");
			expired = GetDateTime("expired");
			completed = GetDateTime("completed");
		}
	}
}
