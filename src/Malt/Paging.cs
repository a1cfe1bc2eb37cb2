using Obderex;

namespace Malt
{
	/// <summary>
	///  Class representing Malt's Paging object.
	/// </summary>
	/// @ingroup DotNet
	public class Paging : HashtableObject
	{
		/// <summary>Instance data</summary>
		public int start;
		/// <summary>Instance data</summary>
		public int count;
		/// <summary>Instance data</summary>
		public int total;
		
		/// <summary>
		///  Constructor.
		/// </summary>
		/// <param name="properties">The hashtable or json representation of the Paging.</param>
		public Paging (object properties) : base(properties) 
		{
			start = GetInt("start");
			count = GetInt("count");
			total = GetInt("total");
		}

		/// <summary>
		/// True when this page holds fewer items than the total.
		/// </summary>
		public bool omitted_results { get { return count < total; } }
		
		public string status
		{
			get
			{
				// A zero total takes precedence. Otherwise a partial page reports a range, and a
				// complete set reports the count, singular for one.
				if ( total == 0 ) { return "No result found"; }
				if ( omitted_results ) { return "Showing results "+(start+1)+"-"+(start+count)+" of "+total; }
				return "Showing "+total+" result"+(total == 1?"":"s");
			}
		}
	}
}
