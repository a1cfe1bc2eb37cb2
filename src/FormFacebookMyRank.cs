/*
 * Rebuilds the rank rows each time the form is shown: one FacebookRank per ranked user, each
 * placed one row height lower under ListPivot. The form then slides in. Back returns to the main
 * menu.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The rank list: a FacebookRank per ranked user, in the order given, with stars from the games
/// the user won.
/// </summary>
public class FormFacebookMyRank : MonoBehaviour
{
	private static float LIST_ITEM_HEIGHT = 0.75f;

	public static FormFacebookMyRank mInstance;

	public GameObject Anim;
	public Transform ListPivot;

	private List<FacebookRank> mItems = new List<FacebookRank>();

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(List<RankedUser> inRankedUsers, float inOffsetX = 0.0f)
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(true);
			mInstance.DoShow(inRankedUsers, inOffsetX);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(false);
		}
	}

	private void DoShow(List<RankedUser> inRankedUsers, float inOffsetX)
	{
		foreach (FacebookRank theItem in mItems)
		{
			// DestroyImmediate removes the previous rows within this call, so only the new rows
			// sit under ListPivot when DoShow returns.
			DestroyImmediate(theItem.gameObject);
		}
		mItems.Clear();

		for (int i = 0; i < inRankedUsers.Count; ++i)
		{
			Vector3 thePos = ListPivot.position;
			// For example, the third user (i = 2) sits 1.5 units below the pivot.
			thePos.y -= i * LIST_ITEM_HEIGHT;
			GameObject theItem = (GameObject)Instantiate(Resources.Load("Prefabs/FormFacebookMyRank/FacebookRank"), thePos, Quaternion.identity);
			theItem.transform.parent = ListPivot;
			theItem.name = "Rank" + i;

			FacebookRank theRank = theItem.GetComponent<FacebookRank>();
			// The row receives its position and the list length as well as the user's games won.
			theRank.Setup(inRankedUsers[i], i, inRankedUsers.Count, inRankedUsers[i].nGamesWon);
			mItems.Add(theRank);
		}

		Helper.SlideIn(Anim, inOffsetX);
	}

	// GUI Callbacks ========================================================

	private void GuiBack()
	{
		Hide();
		FormMainMenu.Show(false);
	}
}
