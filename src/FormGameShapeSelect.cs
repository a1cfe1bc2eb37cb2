/*
 * Builds one ItemShape row per entry of BoxIAP.SHAPE_NAMES once, in Awake. Each Show relabels
 * every row "Play" or "In the store" from BoxIAP ownership, so purchases made since the last visit
 * appear. A press reads the focused list button's index and either sets the HUD's level and starts
 * a new match or opens the store.
 */
using UnityEngine;

/// <summary>
/// Lists every shape with ItemShape. A shape the player owns starts a new match against the AI; any
/// other leads to the store.
/// </summary>
public class FormGameShapeSelect : MonoBehaviour
{
	private static float LIST_ITEM_HEIGHT = 1.1f;

	public static FormGameShapeSelect mInstance;

	public GameObject Anim;
	public Transform ListPivot;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);

		for (int i = 0; i < BoxIAP.SHAPE_NAMES.Length; ++i)
		{
			Vector3 thePos = ListPivot.position;
			// Row i sits i × 1.1 below the pivot; Globe, at index 7, is 7.7 below.
			thePos.y -= i * LIST_ITEM_HEIGHT;
			GameObject theItem = (GameObject)Instantiate(Resources.Load("Prefabs/FormGameShapeSelect/ItemShape"), thePos, Quaternion.identity);
			theItem.transform.parent = ListPivot;
			theItem.name = "Shape" + BoxIAP.SHAPE_NAMES[i];
			// The index i later serves as an eShape value, so SHAPE_NAMES must keep eShape order.
			theItem.GetComponent<ItemShape>().Setup(BoxIAP.SHAPE_NAMES[i], string.Empty, i);
		}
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

		foreach (ItemShape theItem in ListPivot.GetComponentsInChildren<ItemShape>())
		{
			bool theOwned = BoxIAP.Instance.IsShapeOwned((BoxIAP.eShape)theItem.nShapeNumber);
			theItem.theDescription.text = theOwned ? "Play" : "In the store";
		}
	}

	// GUI Callbacks ========================================================

	private void GuiShapeUp()
	{
		// The focused button's nIndex is treated as the eShape of the pressed row.
		int theShape = Gui.Gui.FocusControl.GetComponent<ObderexUIListButton>().nIndex;
		Hide();
		if (BoxIAP.Instance.IsShapeOwned((BoxIAP.eShape)theShape))
		{
			FormGameHud.mInstance.CurrentGameInfo.LevelIndex = theShape;
			// LevelIndex is set before Show, because a new game loads the shape of
			// CurrentGameInfo.LevelIndex.
			FormGameHud.Show(true, 6.0f);
		}
		else
		{
			FormStore.Show(6.0f);
		}
	}

	private void GuiBack()
	{
		Hide();
		FormMainMenu.Show(false);
	}
}
