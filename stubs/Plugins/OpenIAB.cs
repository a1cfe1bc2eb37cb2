// Stand-in for the OpenIAB billing plug-in (OnePF.OpenIAB, OpenIABEventManager, Purchase): the store
// is not here, so each call is logged and nothing is ever bought (purchaseSucceededEvent never fires).
using System;
using UnityEngine;

namespace OnePF
{
	public static class OpenIAB
	{
		public static void purchaseProduct(string sku)
		{
			Debug.Log("[billing] OpenIAB.purchaseProduct(" + sku + "): billing unavailable, nothing bought");
		}

		public static void queryInventory()
		{
			Debug.Log("[billing] OpenIAB.queryInventory(): billing unavailable, nothing owned");
		}
	}

	public static class OpenIABEventManager
	{
#pragma warning disable CS0067 // never raised: nothing is bought
		public static event Action<Purchase> purchaseSucceededEvent;
#pragma warning restore CS0067
	}

	public class Purchase
	{
		public string Sku { get; set; }
	}
}
