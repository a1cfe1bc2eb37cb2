using System.Collections;
using System.Collections.Generic;
using Obderex;

namespace Malt {
	/// <summary>
	/// A page of a Malt list: its paging and its items. The items are read from properties, which
	/// keep the raw answer, so properties can be stored as JSON and read back.
	/// </summary>
	public class ResourceList<T> : HashtableObject, IEnumerable<T> where T : HashtableObject {
		public Paging paging;
		List<T> items;

		public ResourceList( object properties ) : base( properties ) {
			paging = GetHashtableObject<Paging>( "paging" );
			items = GetList<T>( "items" ) ?? new List<T>();
		}

		public T this[ int index ] {
			get { return items[ index ]; }
		}

		public IEnumerator<T> GetEnumerator() {
			return items.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator() {
			return GetEnumerator();
		}
	}
}
