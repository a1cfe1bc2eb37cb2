using UnityEngine;

/// <summary>
/// The game's single state: the match being played and the player's line colour.
/// </summary>
public class BoxMiUp
{
	private static BoxMiUp mInstance;
	public static BoxMiUp Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new BoxMiUp();
			}
			return mInstance;
		}
	}

	private GameBox mCurrentGame;
	public GameBox CurrentGame
	{
		get { return mCurrentGame; }
	}

	public Color ColorPreference = Color.blue;

	public TurnBox CurrentTurn()
	{
		return mCurrentGame.CurrentTurn;
	}

	/// <summary>
	/// Null starts an empty game on the pegs and boxes in the scene; data rebuilds a saved one.
	/// </summary>
	public void StartNewGame(BoxData inData)
	{
		if (inData == null)
		{
			mCurrentGame = new GameBox();
		}
		else
		{
			mCurrentGame = new GameBox(inData);
		}
	}
}
