using System.Collections;
using Malt;
using UnityEngine;
using Xunit;
using static StandIn;

// J5-J10: the main menu's online games for the seed's tester, signed in with the saved token.
public class OnlineTests : IDisposable
{
	/// <summary>
	/// xUnit builds a new instance for each test, so each test gets its own scene, temp save folder
	/// and server, and Dispose tears them down afterwards.
	/// </summary>
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Joins every on-screen text with newlines, so Contains can match a string from any label.
	/// </summary>
	static string Texts() => string.Join("\n", EngineHost.ScreenTexts());

	static void Start()
	{
		// The token must be saved before the game object is created, so the game starts signed in
		// instead of offering offline play.
		PlayerPrefs.SetString(Config.PLAYER_PREFS_MALT_TOKEN, "tester-token");
		new GameObject("Game").AddComponent<BoxMiUpGO>();
		// Waits, for at most 10 seconds, until the menu shows and the thinking popup is gone, then
		// runs half a second more for the list to settle.
		Until(() => FormMainMenu.GetVisible() && !GameObject.Find("FormPopupThinking"));
		EngineHost.RunSeconds(0.5f);
	}

	static void Tap(GameObject target)
	{
		EngineHost.Tap(target);
		// Half a second of frames after each tap lets its response land before the next assertion.
		EngineHost.RunSeconds(0.5f);
	}

	static GameItem[] Items() => FormMainMenu.mInstance.GetComponentsInChildren<GameItem>();

	/// <summary>
	/// Items without a Game are skipped; when no item has the id, First throws and the test fails
	/// there.
	/// </summary>
	static GameItem Item(string gameId) => Items().First(i => i.Game != null && i.Game.MaltGame.game_id == gameId);

	/// <summary>
	/// Returns ids in child order, which is what the section-order assertions compare, and reads
	/// Game with no null check.
	/// </summary>
	static string[] Listed(GameObject section) => section.GetComponentsInChildren<GameItem>().Select(i => i.Game.MaltGame.game_id).ToArray();

	[Fact]
	public void Menu_ListsTheGamesBySectionWithTheirTextsBadgesAndAvatars()
	{
		Start();
		FormMainMenu menu = FormMainMenu.mInstance;

		// My move oldest first; their move and completed newest first; games without me are not listed.
		Assert.Equal(new[] { "4", "1" }, Listed(menu.MyMoveRoot));
		Assert.Equal(new[] { "5", "2" }, Listed(menu.TheirMoveRoot));
		Assert.Equal(new[] { "3" }, Listed(menu.CompletedRoot));

		Assert.Equal("Against bob", Item("1").TextName.text);
		Assert.Equal("2", Item("1").ChatBadge.Text.text);
		Assert.Equal("Against random player", Item("4").TextName.text);
		Assert.Equal("Against Ann456", Item("2").TextName.text);
		Assert.True(Item("2").BnNudge.activeSelf);
		Assert.Equal("New game", Item("5").TextLastMove.text);
		Assert.Equal("Won against bob", Item("3").TextName.text);
		Assert.StartsWith("Game finished", Item("3").TextLastMove.text);
		Assert.False(Item("3").ChatBadge.gameObject.activeSelf);

		// bob has an account photo; Ann has none, so her Facebook picture is used.
		Assert.NotNull(Item("1").Icon.material.mainTexture);
		Assert.NotNull(Item("2").Icon.material.mainTexture);
		// Game 4 is against a random player, so it has no opponent picture and no texture.
		Assert.Null(Item("4").Icon.material.mainTexture);
	}

	[Fact]
	public void SeatRewards_ArePaidOnceWithTheCoinsPopupAndClearedOnTheServer()
	{
		Start();
		Assert.Contains("You've been rewarded 5 Golden Ghost Coins!", Texts());
		Assert.Equal(10, PlayerPrefs.GetInt("Points"));
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
		// The seat's reward data is emptied to "{}" on the server, which is what keeps the second
		// Start below from paying again.
		Assert.Equal("{}", Get<Game>("games", "1").seats[0].data);

		// Reset starts a new scene, but the coin count is still expected to be 5, so the payment
		// must survive the restart.
		EngineHost.Reset();
		Start();
		Assert.DoesNotContain("rewarded", Texts());
		Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
	}

	[Fact]
	public void OpenGame_ReplaysItsTurnsAndEndTurnSendsTheTurnToTheServer()
	{
		Start();
		Tap(GameObject.Find("BnOK"));
		Tap(Item("1").TextStarted.gameObject);
		Until(() => FormGameHud.TheShape && Texts().Contains("Lines 10"));
		EngineHost.RunSeconds(1f);
		Assert.True(GameObject.Find("P0").GetComponent<Peg>().GetConnectionStatus(GameObject.Find("P1").GetComponent<Peg>()));
		Assert.Equal(2, GameObject.Find("B1").GetComponent<Box>().pointsMultiplier);

		EngineHost.Drag(GameObject.Find("P0"), GameObject.Find("P2"));
		EngineHost.RunSeconds(0.5f);
		Tap(GameObject.Find("BnEndTurn"));
		Until(() => FormMainMenu.GetVisible() && !GameObject.Find("FormPopupThinking"));

		// Asks for completed turns in ascending order, so turns[2] is the third turn, the one this
		// test just sent.
		Game game = Get<Game>("games", "1", new GameGetRequest(new TurnListRequest("1", "COMPLETED", null, 10, null, "ASC", null), null));
		Assert.Equal("WAITING", game.seats[0].turn_state);
		Assert.Contains("\"peg1\":\"P0\",\"peg2\":\"P2\"", game.turns[2].data);
		Assert.Contains("1", Listed(FormMainMenu.mInstance.TheirMoveRoot));
	}

	[Fact]
	public void OpenGame_WithoutATurnsList_StartsOnTheWholeShape()
	{
		Start();
		Tap(GameObject.Find("BnOK"));
		// Sets the active game to the listed one, which carries no turns, then sends the success
		// message itself; RequireReceiver makes SendMessage complain if the menu has no such
		// method.
		FormGameHud.mActiveGame = Item("5").Game; // as listed, without its turns
		string log = Play.Logged(() =>
		{
			FormMainMenu.mInstance.gameObject.SendMessage("PullDownTurnsDataSuccess", Item("5").Game.MaltGame, SendMessageOptions.RequireReceiver);
			EngineHost.RunSeconds(2f);
		});
		// Logged captures console output, so an exception the game logs and swallows still fails
		// the test.
		Assert.DoesNotContain("Exception", log);
		Assert.Contains("Lines 12", Texts());
	}

	[Fact]
	public void Nudge_PostsTheNotificationAndSaysSo()
	{
		Start();
		Tap(GameObject.Find("BnOK"));
		Tap(Item("2").BnNudge);
		Assert.Contains("Nudge Sent Successfully", Texts());
	}

	[Fact]
	public void Delete_RemovesALocalSaveFileAndHidesACompletedGameForGood()
	{
		string save = Path.Combine(Application.persistentDataPath, GameBox.LOCAL_SAVE_FILE_PREFIX + "1.txt");
		File.WriteAllText(save, "{\"turns\":[],\"shape\":0,\"multipliers\":[],\"completed\":false}");
		Start();
		Tap(GameObject.Find("BnOK"));
		// The save file lives in the temp persistent data folder that StandIn set up, and its item
		// is found by path because it may have no online Game.
		Tap(Items().First(i => i.SaveFile == save).BnDeleteMobile);
		Assert.False(File.Exists(save));

		// A long press on a completed game only offers its delete button, and opens nothing.
		Vector3 held = EngineHost.ScreenPointOf(Item("3").TextStarted.gameObject);
		EngineHost.SetPointer(held.x, held.y, true);
		// Holding the pointer for 1.2 seconds counts as a long press.
		EngineHost.RunSeconds(1.2f);
		EngineHost.SetPointer(held.x, held.y, false);
		EngineHost.RunSeconds(0.5f);
		Assert.True(FormMainMenu.GetVisible());
		Tap(Item("3").BnDeleteMobile);
		// Deleting game 3, the only completed game, hides the whole completed section.
		Assert.False(FormMainMenu.mInstance.CompletedRoot.activeSelf);
		EngineHost.Reset();
		Start();
		// After a relaunch game 3 is still absent, so the hide was stored and did not only change
		// the screen.
		Assert.DoesNotContain(Items(), i => i.Game != null && i.Game.MaltGame.game_id == "3");
	}

	[Fact]
	public void Delete_TheLastOnlineCompletedGame_KeepsTheHeaderOverACompletedLocalSave()
	{
		// A completed local save is listed under Completed, so the header must stay when the
		// online game goes.
		File.WriteAllText(Path.Combine(Application.persistentDataPath, GameBox.LOCAL_SAVE_FILE_PREFIX + "1.txt"), "{\"turns\":[],\"shape\":0,\"multipliers\":[],\"completed\":true}");
		Start();
		Tap(GameObject.Find("BnOK"));
		Tap(Item("3").BnDeleteMobile);
		Assert.True(FormMainMenu.mInstance.CompletedRoot.activeSelf);
		Assert.Single(FormMainMenu.mInstance.CompletedRoot.GetComponentsInChildren<GameItem>());
	}

	[Fact]
	public void PushMessage_RefreshesTheVisibleListAndForcesASyncOnTheNextShow()
	{
		Start();
		Tap(GameObject.Find("BnOK"));
		// Games 4 and 1 are both my move at the start.
		Assert.Equal(2, FormMainMenu.mInstance.NumGamesMyTurn);

		// bob's game is played elsewhere; the push about it refreshes the list on screen.
		Hashtable turn = new Hashtable { { "data", "{\"moves\":[]}" } };
		Assert.Null(Run((ok, fail) => MaltApi.Instance.Post("games/1/turns", turn, ok, fail)));
		// Posts the turn straight to the server, then simulates the push the phone would deliver
		// for game 1.
		EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "GcmReceivedMessage:{\"g\":\"1\",\"u\":\"3\",\"t\":\"at\"}");
		Until(() => FormMainMenu.mInstance.NumGamesMyTurn == 1);
		Assert.Contains("1", Listed(FormMainMenu.mInstance.TheirMoveRoot));

		// A push while the menu is hidden makes the next show fetch the list again.
		Tap(GameObject.Find("BnPlus"));
		Assert.Null(Run((ok, fail) => MaltApi.Instance.Post("games/4/turns", turn, ok, fail)));
		EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "GcmReceivedMessage:{\"g\":\"4\",\"u\":\"1\",\"t\":\"at\"}");
		Tap(GameObject.Find("BnBack"));
		// Only a fresh fetch on returning can bring the count to 0.
		Until(() => FormMainMenu.mInstance.NumGamesMyTurn == 0);
	}

	[Fact]
	public void Refresh_AppliesALongerChatEvenWhenTheSectionsAreTheSame()
	{
		Start();
		Tap(GameObject.Find("BnOK"));
		// Fetches the same list the menu asks for, with limit 50 and INVITED,TAKEN seats, as a raw
		// Hashtable that can be edited before it is handed to the menu.
		Hashtable answer = Get<ResourceList<Game>>("games", null, new GameListRequest(50, null, null, null, "INVITED,TAKEN")).properties;
		Assert.Equal("2", Item("1").ChatBadge.Text.text);

		foreach (object game in (IList)answer["items"])
		{
			IDictionary g = (IDictionary)game;
			if ((string)g["game_id"] == "1")
			{
				g["total_chat_messages"] = 3;
				((IDictionary)((IList)g["seats"])[0])["new_chat_messages"] = 3;
			}
		}
		// The chat counts are the only change, so the badge only updates if a refresh with
		// unchanged sections is still applied.
		FormMainMenu.mInstance.gameObject.SendMessage("CbMaltRefreshGamesList", new ResourceList<Game>(answer), SendMessageOptions.RequireReceiver);
		Assert.Equal("3", Item("1").ChatBadge.Text.text);
	}
}
