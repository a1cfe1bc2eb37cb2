using System.Collections;
using UnityEngine;
using Malt;
using Obderex;
using Obderex.NetUtils;
using MiniJSON;

/// <summary>
/// The match screen. It puts the shape of CurrentGameInfo.LevelIndex on the board, starts a new
/// match, a saved one or the online game in mActiveGame, shows the scores and the lines remaining,
/// and takes End Turn, Undo and the turn of the shape.
/// </summary>
public class FormGameHud : MonoBehaviour
{
	public enum eGameAction
	{
		Play,
		CallWord,
		Challenge,
		Answer,
	}

	public class GameInfo
	{
		public int LevelIndex;
	}

	private const string MY_TURN_STATE = "ACTIVE";

	public static FormGameHud mInstance;
	public static Shape TheShape;
	public static BoxAI AiPlayer;
	public static GameNode mActiveGame;

	// GUI
	public GameObject Anim;
	public Transform ShapePivot;
	public TextMesh TextScoreMe;
	public TextMesh TextScoreOpponent;
	public TextMesh TextLinesRemaining;
	public GameObject BnEndTurn;
	public GameObject BnUndo;

	// Effects
	public GameObject doubleStar;
	public GameObject tripleStar;
	public GameObject pegSelectedEffect;
	public GameObject boxCompletionEffect;

	// Logic
	public GameInfo CurrentGameInfo = new GameInfo();
	private bool mGameOver;
	private int mSurface;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	private void OnDestroy()
	{
		mInstance = null;
	}

	/// <summary>
	/// A new game plays the level chosen in CurrentGameInfo against the AI. Otherwise the online game
	/// in mActiveGame is replayed, or else the save that the current game loaded.
	/// </summary>
	public static void Show(bool inNewGame, float inOffsetX = 0.0f)
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(true);
			mInstance.DoShow(inNewGame, inOffsetX);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.DoHide();
			mInstance.gameObject.SetActive(false);
		}
	}

	private void DoShow(bool inNewGame, float inOffsetX)
	{
		Helper.SlideIn(Anim, inOffsetX);

		BoxData theData = null;
		if (inNewGame)
		{
			mActiveGame = null;
		}
		else if (mActiveGame != null)
		{
			theData = new BoxData(mActiveGame.MaltGame);
			HashtableObject theExtendedData = new HashtableObject(Json.Deserialize(mActiveGame.MaltGame.extended_data));
			CurrentGameInfo.LevelIndex = theExtendedData.GetInt("shape", 0);
		}
		else
		{
			theData = BoxMiUp.Instance.CurrentGame.GetBoxData;
			CurrentGameInfo.LevelIndex = BoxMiUp.Instance.CurrentGame.Shape;
		}

		mGameOver = false;
		mSurface = 0;
		GameObject theShape = (GameObject)Instantiate(Resources.Load("Shapes/" + (BoxIAP.eShape)CurrentGameInfo.LevelIndex));
		theShape.transform.parent = ShapePivot;
		theShape.transform.localPosition = Vector3.zero;
		TheShape = theShape.GetComponent<Shape>();
		TheShape.GetComponent<UITouch>().RayCamera = Camera.main;
		AiPlayer = mActiveGame == null ? theShape.AddComponent<BoxAI>() : null;

		StartCoroutine(SetupGame(theData));
	}

	/// <summary>
	/// Waits a frame, so that the pegs and boxes have started and registered with each other.
	/// </summary>
	private IEnumerator SetupGame(BoxData inData)
	{
		UpdatePointLabel(0, true);
		UpdatePointLabel(0, false);
		UpdateLinesRemaining();
		BnEndTurn.SetActive(false);
		BnUndo.SetActive(false);
		yield return null;

		BoxMiUp.Instance.StartNewGame(inData);
		if (inData == null)
		{
			TheShape.AssignBonusBoxes();
		}
		else
		{
			BoxMiUp.Instance.CurrentGame.SetupPlayedShape();
		}

		// The replay leaves the last player's turn current; the next move is the player's, unless
		// the online game waits on the opponent.
		BoxMiUp.Instance.CurrentGame.CurrentUserID = GetMyID();
		if (mActiveGame != null && !GetIsMyTurn(mActiveGame.MaltGame))
		{
			BoxMiUp.Instance.CurrentGame.CurrentUserID = GetOpponentID(mActiveGame.MaltGame);
		}
		else
		{
			BoxMiUp.Instance.CurrentGame.CurrentColor = BoxMiUp.Instance.ColorPreference;
		}

		UpdateButtons();
		CheckGameOver();
	}

	private void DoHide()
	{
		StopAllCoroutines();
		if (TheShape)
		{
			Destroy(TheShape.gameObject);
		}
		TheShape = null;
		AiPlayer = null;
		mActiveGame = null;
	}

	private void Update()
	{
		// The AI saves and hands the turn back when it is done; the last line may have been its.
		if (AiPlayer && TheShape && BoxMiUp.Instance.CurrentGame.MyTurn())
		{
			CheckGameOver();
		}
	}

	public void UpdatePointLabel(int inScore, bool inPlayer1)
	{
		if (inPlayer1)
		{
			TextScoreMe.text = "Me " + inScore;
		}
		else
		{
			TextScoreOpponent.text = (AiPlayer ? "AI " : "Them ") + inScore;
		}
	}

	public static void UpdateLinesRemaining()
	{
		if (mInstance && TheShape)
		{
			mInstance.TextLinesRemaining.text = "Lines " + TheShape.LinesRemaining;
		}
	}

	/// <summary>
	/// End Turn and Undo show only in the player's own turn, once a line is played.
	/// </summary>
	public void UpdateButtons()
	{
		bool theCanEnd = !mGameOver && BoxMiUp.Instance.CurrentGame.MyTurn() && BoxMiUp.Instance.CurrentTurn().MovePlayed;
		BnEndTurn.SetActive(theCanEnd);
		BnUndo.SetActive(theCanEnd);
	}

	private void CheckGameOver()
	{
		if (mGameOver || TheShape.LinesRemaining > 0 || !BoxMiUp.Instance.CurrentGame.MyTurn() || BoxMiUp.Instance.CurrentTurn().MovePlayed)
			return;

		mGameOver = true;
		UpdateButtons();
		int theMyScore = BoxMiUp.Instance.CurrentGame.TheManager.Player1.nScore;
		int theOpponentScore = BoxMiUp.Instance.CurrentGame.TheManager.Player2.nScore;
		string theResult = theMyScore > theOpponentScore ? "You won" : theMyScore < theOpponentScore ? "You lost" : "It's a draw";
		FormPopupOK.Show(theResult + ", " + theMyScore + " to " + theOpponentScore + "!", "OK", GuiGameOverDone);
	}

	// GUI Callbacks ========================================================

	private void GuiEndTurn()
	{
		TurnBox theTurn = BoxMiUp.Instance.CurrentTurn();
		if (!theTurn.MovePlayed)
			return;

		if (mActiveGame != null)
		{
			SendTurn(theTurn);
			return;
		}

		theTurn.EndTurnPressed();
		if (TheShape.LinesRemaining > 0)
		{
			FormPopupThinking.Show("Thinking...");
			AiPlayer.TakeTurn();
		}
		else
		{
			BoxMiUp.Instance.CurrentGame.SaveGameLocal();
		}
		UpdateButtons();
	}

	private void GuiUndo()
	{
		BoxMiUp.Instance.CurrentTurn().RetractTurn();
	}

	private void GuiTurnShape()
	{
		mSurface = (mSurface + 1) % TheShape.surfaceRotations.Length;
		TheShape.MoveToRotation(mSurface);
	}

	private void GuiBack()
	{
		FormPopupThinking.Hide();
		Hide();
		FormMainMenu.Show(false);
	}

	private void GuiGameOverDone(string inButton)
	{
		GuiBack();
	}

	// Online ===============================================================

	/// <summary>
	/// Sends the turn's lines and colour, then hands the game to the opponent.
	/// </summary>
	private void SendTurn(TurnBox inTurn)
	{
		Hashtable theParameters = new Hashtable();
		theParameters["data"] = BoxData.GenerateJSONTurn(inTurn.Lines, BoxMiUp.Instance.CurrentGame.CurrentColor);
		FormPopupThinking.Show("Sending turn...");
		MaltApi.Instance.Post("games/" + mActiveGame.MaltGame.game_id + "/turns", theParameters, CbMaltTurnSent, CbMaltError);
	}

	private void CbMaltTurnSent()
	{
		FormPopupThinking.Hide();
		BoxMiUp.Instance.CurrentTurn().EndTurnPressed();
		BoxMiUp.Instance.CurrentGame.CurrentUserID = GetOpponentID(mActiveGame.MaltGame);
		FormMainMenu.mInstance.TakeTurn(mActiveGame);
		Hide();
		FormMainMenu.Show(true);
	}

	private void CbMaltError(HttpError inError)
	{
		FormPopupThinking.Hide();
		FormPopupOK.Show(inError.message, "OK", null);
	}

	private static string GetMyID()
	{
		return MaltApi.Instance.me != null ? MaltApi.Instance.me.user_id : GameBox.UNASSIGNED_ID;
	}

	private static Seat GetMySeat(Game inGame)
	{
		return inGame.seats[inGame.seats[0].user != null && inGame.seats[0].user.user_id == GetMyID() ? 0 : 1];
	}

	private static Seat GetOpponentSeat(Game inGame)
	{
		return inGame.seats[GetMySeat(inGame) == inGame.seats[0] ? 1 : 0];
	}

	private static string GetOpponentID(Game inGame)
	{
		User theOpponent = GetOpponentSeat(inGame).user;
		return theOpponent != null ? theOpponent.user_id : string.Empty;
	}

	// Game helpers =========================================================

	/// <summary>
	/// A user without a name shows as "Guest".
	/// </summary>
	public static string GetUsername(User inUser)
	{
		return inUser != null && !string.IsNullOrEmpty(inUser.username) ? inUser.username : "Guest";
	}

	public static string GetSeatState(Game inGame, int inSeat)
	{
		return inSeat < inGame.seats.Count ? inGame.seats[inSeat].state : null;
	}

	public static bool GetIsMyTurn(Game inGame)
	{
		return GetMySeat(inGame).turn_state == MY_TURN_STATE;
	}

	public static int GetChatLength(Game inGame)
	{
		return inGame.total_chat_messages;
	}

	/// <summary>
	/// Empty when the opponent's seat has no user or the user has no Facebook account.
	/// </summary>
	public static string GetOpponentFacebookID(Game inGame)
	{
		User theOpponent = inGame.seats.Count > 1 ? GetOpponentSeat(inGame).user : null;
		return theOpponent != null && theOpponent.facebook_id != null ? theOpponent.facebook_id : string.Empty;
	}
}
