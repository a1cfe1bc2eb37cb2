// Stand-in for the ad banner plug-in (AdBanner): the ad network is not here, so showing and hiding
// the banner only log a line.
using UnityEngine;

public static class AdBanner
{
	public static void Show(MonoBehaviour owner)
	{
		Debug.Log("[ads] AdBanner.Show(" + (owner != null ? owner.name : "null") + ")");
	}

	public static void Hide()
	{
		Debug.Log("[ads] AdBanner.Hide()");
	}
}
