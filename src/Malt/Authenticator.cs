using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Authenticator object.
	/// </summary>
	/// @ingroup DotNet
	public class Authenticator : HashtableObject
	{
		/// <summary>
		///  Const representing FACEBOOK platform type.
		/// </summary>
		public const string FACEBOOK = "FACEBOOK";
		
		/// <summary>
		///  Const representing INTERNAL platform type.
		/// </summary>
		public const string INTERNAL = "INTERNAL";
		
		/// <summary>Instance data</summary>
		public string authenticator_id;
		/// <summary>Instance data</summary>
		public string user_id;
		/// <summary>Instance data</summary>
		public string platform;
		/// <summary>Instance data</summary>
		public string identifier;
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public DateTime? updated;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Authenticator.</param>
		public Authenticator(object properties): base(properties)
		{
			// Each field reads the JSON key of the same name.
			authenticator_id = GetString("authenticator_id");
			user_id = GetString("user_id");
			// platform holds one of the platform constants above, FACEBOOK or INTERNAL.
			platform = GetString("platform");
			identifier = GetString("identifier");
			// The timestamps are nullable DateTime values, so a record can be built without them.
			created = GetDateTime("created");
			updated = GetDateTime("updated");
		}
	}
}
