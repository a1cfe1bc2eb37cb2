/*
 * Wraps in-app purchasing. IAPPurchase passes a product ID to OpenIAB's purchaseProduct, and
 * CheckIAPPurchase asks OpenIAB to query the inventory.
 */
using UnityEngine;
using System.Runtime.InteropServices;

public class IAP {
	private AndroidJavaClass cls_UnityPlayer;
	private AndroidJavaObject obj_Activity;
	private AndroidJavaClass cls_IAP;
	private AndroidJavaObject obj_IAP;

	[DllImport("__Internal")]
	static extern void Purchase(string sItemID);
	[DllImport("__Internal")]
	static extern void CheckPurchase();

	public IAP() {
	}

	public void IAPPurchase(string sIAPID) {
		OnePF.OpenIAB.purchaseProduct( sIAPID );
	}

	public void CheckIAPPurchase( string sIAPID = "" ) {
		OnePF.OpenIAB.queryInventory();
	}

	private void StartPurchase(string sItemID) {
		// StartPurchase calls into the Java object only when obj_IAP has been set; otherwise it
		// does nothing.
		if (obj_IAP != null) {
            obj_IAP.Call("InitPurchase", sItemID);
        }        
	}
}
