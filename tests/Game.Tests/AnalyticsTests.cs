/*
 * Checks what the game sends to Mixpanel and Flurry by the calls the Android bridge logs: each
 * test captures the log text from one action with Play.Logged and looks for the expected Java call
 * strings. Events, People increments, timed events with their whole-second times and the session
 * start and end are covered, as are the DummyMixPanelPeople log lines.
 */
using UnityEngine;
using Xunit;
using static StandIn;

// J15: events and timed events reach Mixpanel and Flurry through the Android bridge.
public class AnalyticsTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// The logged Java expression for the Mixpanel instance; every Mixpanel call in the log starts
	/// with it.
	/// </summary>
	const string MIXPANEL = "MixpanelAPI.getInstance(com.unity3d.player.UnityPlayer.currentActivity, \"YOUR_MIXPANEL_TOKEN\")";

	[Fact]
	public void NudgeHelpAndTheTutorialTime_ReachMixpanelAndFlurry()
	{
		string log = Play.Logged(() => Play.Start("tester-token"));
		Assert.Contains(MIXPANEL + ".identify(", log);
		Assert.Contains("FlurryAgent.onStartSession(com.unity3d.player.UnityPlayer.currentActivity, \"YOUR_FLURRY_API_KEY\")", log);

		Play.Tap("BnOK"); // the seat's coins, rewarded
		log = Play.Logged(() => Play.Tap("BnNudge"));
		Assert.Contains(MIXPANEL + ".track(\"NUDGE\", null)", log);
		Assert.Contains(MIXPANEL + ".getPeople().increment(\"NUDGE\", 1)", log);
		Assert.Contains("FlurryAgent.logEvent(\"NUDGE\")", log);
		Play.Tap("BnOK");

		log = Play.Logged(() => Play.Tap("BnHelp"));
		Assert.Contains(MIXPANEL + ".track(\"TUTORIAL_MAINMENU\", null)", log);
		Assert.Contains("FlurryAgent.logEvent(\"TUTORIAL_MAINMENU\")", log);

		// The time spent in the tutorial, in whole seconds, goes with its event.
		EngineHost.RunSeconds(2);
		log = Play.Logged(() => Play.Tap("BnBack"));
		Assert.Contains("JSONObject.<init>(\"{\"time\":2}\")\n[android] " + "com.mixpanel.android.mpmetrics." + MIXPANEL + ".track(\"TUTORIAL_TIME\", org.json.JSONObject)", log);
		// The second JSON, with TUTORIAL_TIME added, is also built when the tutorial's time is
		// sent.
		Assert.Contains("JSONObject.<init>(\"{\"time\":2,\"TUTORIAL_TIME\":1}\")", log);

		// Pausing the application ends the Flurry session.
		Assert.Contains("FlurryAgent.onEndSession(", Play.Logged(() => EngineHost.Pause(true)));
	}

	[Fact]
	public void TrackEvent_CleansTheNameAndSendsWhereAsked()
	{
		new GameObject("Scene").AddComponent<Analytics>();
		EngineHost.Frame();
		// With only the second flag set, only the People increment is sent; the name loses "Form "
		// and the newline, leaving "Main", and Mixpanel is still flushed.
		string log = Play.Logged(() => Analytics.TrackEvent("Form Main\n", false, true, false));
		Assert.Contains(".getPeople().increment(\"Main\", 1)", log);
		Assert.DoesNotContain(".track(", log);
		Assert.DoesNotContain("logEvent", log);
		Assert.Contains(MIXPANEL + ".flush()", log);
	}

	[Fact]
	public void TimedEvents_EndOldestFirstAndOnlyWhilePending()
	{
		GameObject scene = new GameObject("Scene");
		Analytics analytics = scene.AddComponent<Analytics>();
		EngineHost.Frame();
		Analytics.TrackEventTimed("READ");
		EngineHost.RunSeconds(2.5f);
		Analytics.TrackEventTimed("READ");
		EngineHost.RunSeconds(1);
		string log = Play.Logged(() => { Analytics.EndTrackEventTimed("READ"); Analytics.EndTrackEventTimed("READ"); });
		// Timers started at 0 s and 2.5 s and ended at 3.5 s give 3 and 1 in whole seconds, so the
		// oldest timer ends first.
		Assert.Contains("{\"time\":3}", log);
		Assert.Contains("{\"time\":1}", log);
		// Once no timed event is pending, the repeating Tick must have been stopped.
		Assert.False(analytics.IsInvoking("Tick"));

		Analytics.TrackEventTimed("GONE");
		scene.SetActive(false);
		// A timer whose scene was deactivated, and one never started, log nothing when ended.
		Assert.Equal("", Play.Logged(() => { Analytics.EndTrackEventTimed("GONE"); Analytics.EndTrackEventTimed("NEVER"); }));
	}

	[Fact]
	public void DummyPeople_LogsWhatItWouldSend()
	{
		Dictionary<string, object> properties = new Dictionary<string, object> { { "item", "shape" }, { "count", 2 } };
		// Each property is logged on its own line as "key : value" after the amount.
		Assert.Contains("Track charge of 2.5 with properties:\nitem : shape\ncount : 2\n", Play.Logged(() => new DummyMixPanelPeople().TrackCharge(2.5f, properties)));
		Assert.Contains("[MixPanel] Track charge of 1\n", Play.Logged(() => new DummyMixPanelPeople().TrackCharge(1)));
	}
}
