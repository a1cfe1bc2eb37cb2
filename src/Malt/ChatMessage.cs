using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's ChatMessage object.
	/// </summary>
	/// @ingroup DotNet
	public class ChatMessage : HashtableObject
	{
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public string message;
		/// <summary>Instance data</summary>
		public User user;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the ChatMessage.</param>
		public ChatMessage (object properties) : base(properties)
		{
			created = GetDateTime("created");
			message = GetString("message");
			// The sender is parsed into a nested User object from the "user" key rather than kept
			// as a raw table.
			user = GetHashtableObject<User>("user");
		}
	}
}
