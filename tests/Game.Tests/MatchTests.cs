/*
 * Plays offline matches against the AI through taps and drags on the game's screens. NewMatch
 * opens a cube match, and ThreeSidedFrontBox draws three sides of box B4 over three turns. The
 * tests then close boxes, undo, end turns and wait for the AI with Until. Checks read the HUD
 * texts, the drawn LineStay objects, box state, Player1's score and the local save that the list
 * screen resumes.
 */
using UnityEngine;
using Xunit;
using static StandIn;

// J1-J3: the match against the AI, from the start as a new player reaches it.
public class MatchTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	static string Texts() => string.Join("\n", EngineHost.ScreenTexts());

	/// <summary>
	/// Each tap is followed by half a second of engine time, so form changes finish before the next
	/// check.
	/// </summary>
	static void Tap(string name)
	{
		EngineHost.Tap(GameObject.Find(name));
		EngineHost.RunSeconds(0.5f);
	}

	static Peg Peg(string name) => GameObject.Find(name).GetComponent<Peg>();

	static GameBox Game => BoxMiUp.Instance.CurrentGame;

	static int LinesDrawn() => FormGameHud.TheShape.GetComponentsInChildren<LineStay>().Length;

	/// <summary>Starts the game without signing in and opens a new match on the cube.</summary>
	static void NewMatch()
	{
		// Running a second lets the start screens appear before BnOffline is tapped.
		new GameObject("Game").AddComponent<BoxMiUpGO>();
		EngineHost.RunSeconds(1f);
		Tap("BnOffline");
		Tap("BnPlus");
		Tap("ShapeCube");
		EngineHost.RunSeconds(0.5f);
	}

	/// <summary>
	/// Draws lines of the front face in earlier turns, one a turn (and a line of the back face when
	/// the player's turn must come next), leaving the front box one line from closing.
	/// </summary>
	static Box ThreeSidedFrontBox(int multiplier, bool backLine = false)
	{
		// B4's sides are P0-P1, P1-P3, P3-P2 and P2-P0; the tests later close it by drawing P2 to
		// P0.
		Box box = GameObject.Find("B4").GetComponent<Box>();
		box.pointsMultiplier = multiplier;
		var lines = new List<string[]> { new[] { "P0", "P1" }, new[] { "P1", "P3" }, new[] { "P3", "P2" } };
		if (backLine) lines.Add(new[] { "P4", "P5" });
		foreach (string[] line in lines)
		{
			Peg(line[0]).AttemptConnection(Peg(line[1]));
			BoxMiUp.Instance.CurrentTurn().EndTurnPressed();
		}
		return box;
	}

	[Fact]
	public void NewMatch_DrawAndEndTurn_TheAiPlaysAndTheLinesCountDown()
	{
		NewMatch();
		// A cube starts with 12 lines.
		Assert.Contains("Lines 12", Texts());

		EngineHost.Drag(GameObject.Find("P0"), GameObject.Find("P1"));
		EngineHost.RunSeconds(0.5f);
		Assert.Contains("Lines 11", Texts());
		Assert.Equal(1, LinesDrawn());

		Tap("BnEndTurn");
		// After the turn ends the AI draws one line, so the count drops to 10, and the HUD then
		// offers BnTurnShape instead of BnEndTurn.
		Until(() => Game.MyTurn() && Texts().Contains("Lines 10"));
		Assert.Equal(2, LinesDrawn());
		Assert.Contains("BnTurnShape", Texts());
		Assert.DoesNotContain("BnEndTurn", Texts());
	}

	[Fact]
	public void ClosingABox_ScoresItsMultiplierAndGivesAnotherMove()
	{
		NewMatch();
		Box box = ThreeSidedFrontBox(3);

		string log = Play.Logged(() => EngineHost.Drag(GameObject.Find("P2"), GameObject.Find("P0")));
		EngineHost.RunSeconds(0.5f);
		Assert.Contains("[audio] Sounds/box_three", log);

		Assert.True(box.BoxComplete);
		// Multiplier 3 scores three times pointsPerBox, shown as 300, and leaves 12 - 4 = 8 lines.
		// Closing a box keeps a move available.
		Assert.Equal(3 * Game.pointsPerBox, Game.TheManager.Player1.nScore);
		Assert.Contains("Me 300", Texts());
		Assert.Contains("Lines 8", Texts());
		Assert.True(BoxMiUp.Instance.CurrentTurn().MovesAvailable);
	}

	[Fact]
	public void PegSounds_PlayUnlessTheSoundIsTurnedOff()
	{
		NewMatch();
		string log = Play.Logged(() => EngineHost.Drag(GameObject.Find("P0"), GameObject.Find("P1")));
		Assert.Contains("[audio] Sounds/move_press", log);
		Assert.Contains("[audio] Sounds/move_release", log);

		Tap("BnUndo");
		// With the sound preference at 0 the drag plays no audio, but the line is still drawn.
		PlayerPrefs.SetInt(Config.PLAYER_PREFS_SOUND, 0);
		log = Play.Logged(() => EngineHost.Drag(GameObject.Find("P0"), GameObject.Find("P1")));
		Assert.DoesNotContain("[audio]", log);
		Assert.True(Peg("P0").GetConnectionStatus(Peg("P1")));
	}

	[Fact]
	public void Undo_GivesBackTheTurnsLinesBoxesAndPoints()
	{
		NewMatch();
		Box box = ThreeSidedFrontBox(2);
		EngineHost.Drag(GameObject.Find("P2"), GameObject.Find("P0"));
		EngineHost.RunSeconds(0.5f);
		Assert.Contains("Me 200", Texts());

		Tap("BnUndo");

		Assert.False(box.BoxComplete);
		Assert.Equal(0, Game.TheManager.Player1.nScore);
		Assert.Contains("Me 0", Texts());
		// Undo removes only the closing line: 9 lines are left, three are drawn, the score is back
		// to 0, and BnUndo is hidden.
		Assert.Contains("Lines 9", Texts());
		Assert.Equal(3, LinesDrawn());
		Assert.False(Peg("P2").GetConnectionStatus(Peg("P0")));
		Assert.DoesNotContain("BnUndo", Texts());
	}

	[Fact]
	public void AfterTheAiTurn_TheMatchIsSavedListedAndResumed()
	{
		NewMatch();
		Box box = ThreeSidedFrontBox(1, backLine: true);
		// Multipliers are recorded before play, to check that the resumed match restores each
		// box's value.
		string multipliers = string.Join(",", FormGameHud.TheShape.Boxes.Select(b => b.name + b.pointsMultiplier));
		EngineHost.Drag(GameObject.Find("P2"), GameObject.Find("P0"));
		EngineHost.Drag(GameObject.Find("P1"), GameObject.Find("P0"));
		EngineHost.RunSeconds(0.5f);
		Tap("BnEndTurn");
		Until(() => Game.MyTurn() && !GameObject.Find("FormPopupThinking"));
		int lines = FormGameHud.TheShape.LinesRemaining;
		int score = Game.TheManager.Player1.nScore;
		// Ending the turn leaves exactly one local save file.
		Assert.Single(GameBox.GetLocalSaveFiles());

		Tap("BnBack");
		Assert.Contains("MyMoveRoot: My Move", Texts());
		Assert.Contains("TextName: Against AI", Texts());
		Tap("GameItem(Clone)");
		EngineHost.RunSeconds(0.5f);

		Assert.Contains("Lines " + lines, Texts());
		// The resumed match redraws 12 minus the remaining lines, has B4 closed again and keeps
		// the score.
		Assert.Equal(12 - lines, LinesDrawn());
		Assert.True(GameObject.Find("B4").GetComponent<Box>().BoxComplete);
		Assert.Equal(score, Game.TheManager.Player1.nScore);
		Assert.Equal(multipliers, string.Join(",", FormGameHud.TheShape.Boxes.Select(b => b.name + b.pointsMultiplier)));
		Assert.True(Game.MyTurn());
	}

	[Fact]
	public void AMatchPlayedToTheEnd_ShowsItsResultAndIsListedAsCompleted()
	{
		NewMatch();
		// Draws the first unconnected pair each move and ends the turn only when no move is left,
		// then waits for the AI and for its thinking popup to close.
		while (FormGameHud.TheShape.LinesRemaining > 0)
		{
			Peg[] pegs = Game.GetPegs;
			Peg from = pegs.First(p => p.ConnectionsLeft());
			Peg to = from.ConnectionPegs.First(p => !from.GetConnectionStatus(p));
			from.AttemptConnection(to);
			if (!BoxMiUp.Instance.CurrentTurn().MovesAvailable)
			{
				Tap("BnEndTurn");
				Until(() => Game.MyTurn() && !GameObject.Find("FormPopupThinking"));
			}
		}
		Until(() => Texts().Contains("BnOK"));
		Assert.Matches("You (won|lost)|It's a draw", Texts());
		// The single save is marked complete; after BnOK the list shows it under Completed and has
		// no My Move section.
		Assert.True(GameBox.IsLocalGameComplete(GameBox.GetLocalSaveFiles().Single()));

		Tap("BnOK");
		Assert.Contains("CompletedRoot: Completed", Texts());
		Assert.DoesNotContain("MyMoveRoot", Texts());
	}
}
