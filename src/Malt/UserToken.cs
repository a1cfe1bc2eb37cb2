using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's UserToken object.
	/// </summary>
	/// @ingroup DotNet
	public class UserToken : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string user_id;
		/// <summary>Instance data</summary>
		public string token;
		/// <summary>Instance data</summary>
		public DateTime? created;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the UserToken.</param>
		public UserToken(object properties) : base(properties)
		{
			// Pairs a user id with its token string. created is nullable, like the other
			// timestamps.
			user_id = GetString("user_id");
			token = GetString("token");
			created = GetDateTime("created");
		}
	}
}
