/*
 * Covers the store screen and the external config's IAP filtering, and declares Play, which drives
 * the game from launch through the screen as a player would. Play.Start either signs in with a
 * token or taps through to offline play, then waits for a settled menu. Play.Tap fails when its
 * target is not found and gives each tap 0.6 seconds of frames. Logged redirects console output
 * while an action runs, so tests can assert on what the game logged.
 */
using System.Collections;
using MiniJSON;
using UnityEngine;
using Xunit;
using static StandIn;

// J13: the store lists the external config's visible IAPs; buying goes to billing, which never sells.
public class StoreTests : IDisposable
{
	/// <summary>
	/// Each test gets a fresh scene, save folder and server, disposed after it.
	/// </summary>
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Store entries are GameObjects named "IAP" followed by their iap string.
	/// </summary>
	static IAPItem Item(string iap) => GameObject.Find("IAP" + iap).GetComponent<IAPItem>();

	[Fact]
	public void Store_ListsTheConfigIAPsAndBuyingUnlocksNothing()
	{
		Play.Start();
		Play.Tap("BnStore");
		Assert.Equal(new[] { "noads", "shapediamond", "shapesphere", "colorset2" },
			FormStore.mInstance.ListPivot.GetComponentsInChildren<IAPItem>().Select(i => i.Data.iap_string));

		IAPItem diamond = Item("shapediamond");
		Assert.Equal(("Diamond", "$0.99"), (diamond.TextTitle.text, diamond.TextCost.text));
		Assert.True(diamond.NewGO.activeSelf);
		Assert.False(diamond.SaleGO.activeSelf);
		Assert.NotNull(diamond.Icon.material.mainTexture);
		Assert.False(diamond.TypeColor.activeSelf);
		Assert.Equal(("Globe", "$1.99", true), (Item("shapesphere").TextTitle.text, Item("shapesphere").TextCost.text, Item("shapesphere").SaleGO.activeSelf));
		Assert.Equal("No Ads", Item("noads").TextTitle.text);

		IAPItem colors = Item("colorset2");
		Assert.False(colors.TypeGeneric.activeSelf);
		Assert.Equal("$0.49", colors.TextCost.text);
		// The item's swatch colors must equal BoxIAP's Set2 colors, in the same order.
		Assert.Equal(BoxIAP.Instance.ReturnColorSet(BoxIAP.eColors.Set2), colors.Colors.Select(c => c.material.GetColor("_Color")));

		// The purchase only reaches the billing log, and the shape stays unowned afterwards.
		string log = Play.Logged(() => Play.Tap("IAPshapediamond"));
		Assert.Contains("OpenIAB.purchaseProduct(shapediamond)", log);
		Assert.False(BoxIAP.Instance.IsShapeOwned(BoxIAP.eShape.Diamond));

		Play.Tap("BnBack");
		Assert.True(FormMainMenu.GetVisible());
		Assert.False(FormStore.mInstance.gameObject.activeSelf);

		// A shape not owned leads from the shape select to the store, listed once.
		Play.Tap("BnPlus");
		Play.Tap("ShapeDiamond");
		Assert.True(FormStore.mInstance.gameObject.activeSelf);
		// Reopening the store through the shape select still shows 4 entries, not a second copy of
		// the list.
		Assert.Equal(4, FormStore.mInstance.ListPivot.GetComponentsInChildren<IAPItem>().Length);
	}

	[Fact]
	public void ExternalConfig_KeepsTheVisibleIAPsOnly()
	{
		// For the expected a and d to be kept, the version they are checked against must be 1: b
		// needs at least 2, c allows at most 0, and d allows exactly 1. That version is not
		// android_version.current, which is 3.
		string json = "{\"android_version\": {\"current\": 3}, \"store_items\": [{\"type\": \"bomb\"}]," +
			"\"android_iaps\": [{\"iap_string\": \"noads\", \"sale\": true}, {}]," +
			"\"ios_iaps\": [{\"iap_string\": \"a\"}, {\"iap_string\": \"b\", \"min_version\": 2}, {\"iap_string\": \"c\", \"max_version\": 0}, {\"iap_string\": \"d\", \"min_version\": 1, \"max_version\": 1}]," +
			"\"webplayer_iaps\": [{\"iap_string\": \"w\", \"new\": true}]}";
		ExternalConfig config = new ExternalConfig(new Hashtable((Dictionary<string, object>)Json.Deserialize(json)));

		// A missing minimum version reads as 0.
		Assert.Equal((3, 0), (config.version.current, config.version.minimum));
		Assert.Equal(new[] { "a", "d" }, config.ios_iaps.Select(i => i.iap_string));
		Assert.Equal(2, config.android_iaps.Count);
		Assert.True(config.android_iaps[0].is_sale);
		// An empty IAP entry is still kept, and all its fields are left at their defaults.
		Assert.Equal((null, null, 0, false), (config.android_iaps[1].iap_string, config.android_iaps[1].cost, config.android_iaps[1].amount, config.android_iaps[1].is_new));
		Assert.True(config.webplayer_iaps.Single().is_new);
		// A store item without a cost reads as 0.
		Assert.Equal(("bomb", 0), (config.store_items.Single().type, config.store_items[0].cost));
	}
}

/// <summary>The game from its start, driven as a player would through the screen.</summary>
static class Play
{
	/// <summary>Starts the game: signed in with the token, or to the main menu offline.</summary>
	public static void Start(string token = null)
	{
		// The token is only saved when one is given; otherwise the game offers offline play, which
		// the branch below taps through.
		if (token != null) PlayerPrefs.SetString(Config.PLAYER_PREFS_MALT_TOKEN, token);
		new GameObject("Game").AddComponent<BoxMiUpGO>();
		if (token == null)
		{
			Until(() => GameObject.Find("BnOffline") != null);
			Tap("BnOffline");
		}
		Until(() => FormMainMenu.GetVisible() && !GameObject.Find("FormPopupThinking"));
	}

	public static void Tap(string name)
	{
		GameObject target = GameObject.Find(name);
		// A missing target fails with its name instead of a null reference inside EngineHost.Tap.
		Assert.True(target != null, name + " is not on screen");
		EngineHost.Tap(target);
		EngineHost.RunSeconds(0.6f);
	}

	public static string Texts() => string.Join("\n", EngineHost.ScreenTexts());

	/// <summary>What the game logs while the action runs.</summary>
	public static string Logged(Action action)
	{
		StringWriter log = new StringWriter();
		// Console.Out is restored in finally, so an action that throws does not leave later output
		// going to this writer.
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try { action(); }
		finally { Console.SetOut(stdout); }
		return log.ToString();
	}
}
