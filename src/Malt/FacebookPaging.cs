using Obderex;

namespace Malt
{
	/// <summary>
	///  Class representing Facebook's paging object.
	/// </summary>
	public class FacebookPaging : HashtableObject
	{
		/// <summary>Instance data</summary>
		public string next;

		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the FacebookPaging.</param>
		public FacebookPaging(object properties) : base(properties)
		{
			// Holds Facebook's next-page link exactly as the paging data gives it.
			next = GetString("next");
		}
	}
}
