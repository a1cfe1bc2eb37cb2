using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's User object.
	/// </summary>
	/// @ingroup DotNet
	public class User : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string user_id;
		/// <summary>Instance data</summary>
		public string username;
		/// <summary>Instance data</summary>
		public string data;
		/// <summary>Instance data</summary>
		public string data_private;
		/// <summary>Instance data</summary>
		public string email;
		/// <summary>Instance data</summary>
		public string facebook_id;
		/// <summary>Instance data</summary>
		public string facebook_access_token;
		/// <summary>Instance data</summary>
		public DateTime? created;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the User.</param>
		public User(object properties) : base(properties)
		{
			user_id = GetString("user_id");
			username = GetString("username");
			data = GetString("data");
			// The JSON key is private_data while the field is data_private. Renaming either one
			// breaks the mapping.
			data_private = GetString("private_data");
			created = GetDateTime("created");
			email = GetString("email");
			// The Facebook id and access token are read from the user record as the service sends
			// it.
			facebook_id = GetString("facebook_id");
			facebook_access_token = GetString("facebook_access_token");
		}
	}
}
