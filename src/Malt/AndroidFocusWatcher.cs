/*
 * Creates at most one persistent watcher object that tells the native adapter whether the app has
 * focus, reporting true on start and on each later focus change.
 */
using UnityEngine;

namespace Malt
{
	/// <summary>
	/// This class is for internal use only.
	/// </summary>
	/// @ingroup DotNet
	public class AndroidFocusWatcher : MonoBehaviour
	{
		private static AndroidFocusWatcher _Watcher;

		internal static void CreateWatcher()
		{
			if( _Watcher == null )
			{
				GameObject go = new GameObject("AndroidForegroundWatcher");
				_Watcher = go.AddComponent<AndroidFocusWatcher>();
			}
		}

		public void Start()
		{
			DontDestroyOnLoad(this);
			MaltAndroid.UnityAdapterClass.CallStatic("SetApplicationFocus", true);
		}

		public void OnApplicationFocus(bool isFocused)
		{
			MaltAndroid.UnityAdapterClass.CallStatic("SetApplicationFocus", isFocused);
			// Launch notification data is cleared only when focus is lost, not when it is gained.
			if(!isFocused)
			{
				MaltAndroid.UnityAdapterClass.CallStatic("ClearLaunchNotificationData");
			}
		}
	}
}
