using Obderex;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's AppInvite object.
	/// </summary>
	/// @ingroup DotNet
	public class AppInvite : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string identifier;
		/// <summary>Instance data</summary>
		public string platform;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the AppInvite.</param>
		public AppInvite(object properties):base(properties)
		{
			// Both fields come from the properties the base class built from the hashtable or JSON
			// input.
			identifier = GetString("identifier");
			platform = GetString("platform");
		}
	}
}
