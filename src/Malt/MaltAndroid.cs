using UnityEngine;

namespace Malt {
	/// <summary>
	/// The Java side of the Malt plug-in: receivers, notifications and focus.
	/// </summary>
	public class MaltAndroid {
		static AndroidJavaClass _UnityAdapterClass;
		public static AndroidJavaClass UnityAdapterClass {
			get {
				if ( _UnityAdapterClass == null ) {
					_UnityAdapterClass = new AndroidJavaClass( "com.malt.android.UnityAdapter" );
				}
				return _UnityAdapterClass;
			}
		}
	}
}
