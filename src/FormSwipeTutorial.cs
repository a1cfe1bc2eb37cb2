using UnityEngine;

/// <summary>
/// The help: the rules as TutorialCards, shown one after the other. The time spent reading them is
/// tracked as a timed event.
/// </summary>
public class FormSwipeTutorial : MonoBehaviour
{
	private const string EVENT_TUTORIAL_TIME = "TUTORIAL_TIME";
	private static float CARD_SLIDE_X = 6.0f;

	private static readonly string[] CARD_TEXTS =
	{
		"Drag from one peg to the next to draw a line between them.",
		"Draw the last side of a box to capture it and score. Then draw another line.",
		"Bonus boxes score double or triple points.",
		"Tap End Turn when you are done, and your opponent plays.",
		"The match ends when no lines remain. The most points wins!",
	};

	public static FormSwipeTutorial mInstance;

	public GameObject Anim;
	public Transform CardPivot;
	public TextMesh TextNext;

	private TutorialCard[] mCards;
	private int mCardIndex;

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

		// The cards are made on the first show, once the scene's TextHandler can measure their text.
		if (mCards == null)
		{
			mCards = new TutorialCard[CARD_TEXTS.Length];
			for (int i = 0; i < CARD_TEXTS.Length; ++i)
			{
				GameObject theCard = (GameObject)Instantiate(Resources.Load("Prefabs/FormSwipeTutorial/TutorialCard"), CardPivot.position, Quaternion.identity);
				theCard.transform.parent = CardPivot;
				theCard.name = "Card" + (i + 1);
				mCards[i] = theCard.GetComponent<TutorialCard>();
				mCards[i].Setup(CARD_TEXTS[i]);
			}
		}

		ShowCard(0);
		Analytics.TrackEventTimed(EVENT_TUTORIAL_TIME);
	}

	private void ShowCard(int inIndex)
	{
		mCardIndex = inIndex;
		for (int i = 0; i < mCards.Length; ++i)
		{
			mCards[i].gameObject.SetActive(i == inIndex);
		}
		TextNext.text = inIndex == mCards.Length - 1 ? "Done" : "Next";
	}

	// GUI Callbacks ========================================================

	private void GuiNext()
	{
		if (mCardIndex == mCards.Length - 1)
		{
			GuiBack();
			return;
		}

		ShowCard(mCardIndex + 1);

		// The next card slides in from the right.
		GameObject theCard = mCards[mCardIndex].gameObject;
		Vector3 theStartPos = theCard.transform.position;
		theStartPos.x += CARD_SLIDE_X;
		iTween.MoveFrom(theCard, iTween.Hash("position", theStartPos, "time", 0.3f));
	}

	private void GuiBack()
	{
		Analytics.EndTrackEventTimed(EVENT_TUTORIAL_TIME);
		Hide();
		FormMainMenu.Show(false);
	}
}
