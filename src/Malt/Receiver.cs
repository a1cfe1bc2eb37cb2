using Obderex;
using System;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Receiver object.
	/// </summary>
	/// @ingroup DotNet
	public class Receiver : HashtableObject
	{
		/// <summary>
		///  Const representing the GCM type.
		/// </summary>
		public const string TYPE_GCM = "GCM";
		/// <summary>
		///  Const representing the APNS type.
		/// </summary>
		public const string TYPE_APNS = "APNS";
		/// <summary>
		///  Const representing the FACEBOOK type.
		/// </summary>
		public const string TYPE_FACEBOOK = "FACEBOOK";

		/// <summary>Instance data</summary>
		public string receiver_id;
		/// <summary>Instance data</summary>
		public string type;
		/// <summary>Instance data</summary>
		public string identifier;
		/// <summary>Instance data</summary>
		public bool active;
		/// <summary>Instance data</summary>
		public DateTime? created;
		/// <summary>Instance data</summary>
		public DateTime? updated;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Receiver.</param>
		public Receiver(object properties) : base(properties)
		{
			receiver_id = GetString("receiver_id");
			// type holds one of TYPE_GCM, TYPE_APNS or TYPE_FACEBOOK. identifier is the address
			// for that type, for example a GCM registration ID.
			type = GetString("type");
			identifier = GetString("identifier");
			// active is read as a plain bool, while the timestamps stay nullable.
			active = GetBool("active");
			created = GetDateTime("created");
			updated = GetDateTime("updated");
		}
	}
}
