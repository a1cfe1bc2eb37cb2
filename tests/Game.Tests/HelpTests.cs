/*
 * Walks the help flow from the main menu: BnHelp must log a movie call and hide the menu. Each
 * BnNext tap then replaces the single shown card, and the fifth returns to the menu. The second
 * test traces Wordwrap.Wrap on short strings.
 */
using UnityEngine;
using Xunit;
using static StandIn;

// J14: Help shows the tutorial cards one after the other, plays the movie and returns.
public class HelpTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Lists only the cards under CardPivot, so a single name means exactly one card is on screen.
	/// </summary>
	static string[] ShownCards() =>
		FormSwipeTutorial.mInstance.CardPivot.GetComponentsInChildren<TutorialCard>().Select(c => c.name).ToArray();

	[Fact]
	public void Help_ShowsTheCardsInTurnAndReturns()
	{
		Play.Start();
		Assert.Contains("PlayFullScreenMovie", Play.Logged(() => Play.Tap("BnHelp")));
		Assert.False(FormMainMenu.GetVisible());

		for (int card = 1; card <= 5; ++card)
		{
			Assert.Equal(new[] { "Card" + card }, ShownCards());
			TextMesh text = GameObject.Find("Card" + card + "/Description").GetComponent<TextMesh>();
			// Every description line, with trailing spaces dropped, must fit in 52 characters.
			Assert.All(text.text.Split('\n'), line => Assert.True(line.TrimEnd().Length <= 52, line));
			Assert.Equal(2002, text.renderer.material.renderQueue);
			Assert.Equal(card == 5 ? "Done" : "Next", FormSwipeTutorial.mInstance.TextNext.text);
			Play.Tap("BnNext");
		}
		Assert.True(FormMainMenu.GetVisible());
		Assert.False(FormSwipeTutorial.mInstance.gameObject.activeSelf);

		Play.Tap("BnHelp");
		Assert.Equal(new[] { "Card1" }, ShownCards());
		Play.Tap("BnBack");
		Assert.True(FormMainMenu.GetVisible());
	}

	[Fact]
	public void Wordwrap_BreaksAfterTheLastSpaceOrBeforeTheOverflow()
	{
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Scene"));
		EngineHost.Frame();
		// The scene's TextHandler measures one unit a character.
		Assert.Equal("aaa bbb \nccc", Wordwrap.Wrap("aaa bbb ccc", 7.5f));
		Assert.Equal("abcd\nefgh\nij", Wordwrap.Wrap("abcdefghij", 4.5f));
		// At width 6 "aa " stands alone, the ten b's break into six and four with no space to
		// break at, and "cc" goes on the last line.
		Assert.Equal("aa \nbbbbbb\nbbbb \ncc", Wordwrap.Wrap("aa bbbbbbbbbb cc", 6f));
		Assert.Equal("ab\ncd ef \ngh", Wordwrap.Wrap("ab\ncd ef gh", 5.5f));
		Assert.Equal("one two", Wordwrap.Wrap("one two", 0.5f));
		// A character too wide just after a line break ends the wrapping there.
		Task<string> wide = Task.Run(() => Wordwrap.Wrap("\nab", 0.5f));
		Assert.True(wide.Wait(5000), "Wrap did not return");
		Assert.Equal("\nab", wide.Result);
		// A null input gives an empty string.
		Assert.Equal("", Wordwrap.Wrap(null, 3f));
	}
}
