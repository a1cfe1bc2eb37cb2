using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The store: one IAPItem for each visible Android IAP of the external config. Tapping one starts
/// its purchase with the billing service, which unlocks it (BoxIAP) only once the purchase is
/// reported bought.
/// </summary>
public class FormStore : MonoBehaviour
{
	private static float LIST_ITEM_HEIGHT = 1.1f;
	private static float LIST_VISIBLE_HEIGHT = 8.0f;

	public static FormStore mInstance;

	public GameObject Anim;
	public UITouch Scroller;
	public Transform ListPivot;

	private IAP mIAP = new IAP();

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(float inOffsetX = 0.0f)
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(true);
			mInstance.DoShow(inOffsetX);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(false);
		}
	}

	private void DoShow(float inOffsetX)
	{
		Helper.SlideIn(Anim, inOffsetX);

		// The list is built anew each time, from the config as last loaded.
		foreach (Transform theOldItem in ListPivot)
		{
			Destroy(theOldItem.gameObject);
		}
		Scroller.Reset();

		List<AndroidIapData> theIAPs;
		try
		{
			theIAPs = ExternalConfig.Instance.android_iaps;
		}
		catch (System.Exception)
		{
			// The config could not be loaded at the start, so there is nothing to sell.
			FormPopupOK.Show("The store is not available right now.", "OK", delegate(string inButton) { GuiBack(); });
			return;
		}

		for (int i = 0; i < theIAPs.Count; ++i)
		{
			Vector3 thePos = ListPivot.position;
			thePos.y -= i * LIST_ITEM_HEIGHT;
			GameObject theItem = (GameObject)Instantiate(Resources.Load("Prefabs/FormStore/IAPItem"), thePos, Quaternion.identity);
			theItem.transform.parent = ListPivot;
			theItem.name = "IAP" + theIAPs[i].iap_string;
			theItem.GetComponent<IAPItem>().Setup(theIAPs[i], i, theIAPs.Count);
		}

		// A list longer than the screen scrolls up until its last item shows.
		Vector3 theMaxPos = Scroller.BoundPosMin;
		theMaxPos.y += Mathf.Max(0.0001f, theIAPs.Count * LIST_ITEM_HEIGHT - LIST_VISIBLE_HEIGHT);
		Scroller.BoundPosMax = theMaxPos;
	}

	// GUI Callbacks ========================================================

	private void GuiBuyUp()
	{
		IAPItem theItem = Gui.Gui.FocusControl.GetComponent<IAPItem>();
		if (theItem)
		{
			mIAP.IAPPurchase(theItem.Data.iap_string);
		}
	}

	private void GuiBack()
	{
		Hide();
		FormMainMenu.Show(false);
	}
}
