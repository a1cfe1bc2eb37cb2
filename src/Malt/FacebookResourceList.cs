/*
 * Reads a Graph list answer: data as a list of T, with an empty list in place of a null from
 * GetList, so a freshly read list can be enumerated; paging as a FacebookPaging.
 */
using System.Collections;
using System.Collections.Generic;
using Obderex;

namespace Malt {
	/// <summary>
	/// A Facebook Graph list: its data and its paging.
	/// </summary>
	public class FacebookResourceList<T> : HashtableObject, IEnumerable<T> where T : HashtableObject {
		public List<T> data;
		public FacebookPaging paging;

		public FacebookResourceList( object properties ) : base( properties ) {
			data = GetList<T>( "data" ) ?? new List<T>();
			paging = GetHashtableObject<FacebookPaging>( "paging" );
		}

		public IEnumerator<T> GetEnumerator() {
			return data.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
