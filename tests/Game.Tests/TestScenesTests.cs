using UnityEngine;
using Xunit;
using static StandIn;

// J18: the test scenes, their buttons tapped as a player would, against the stand-in server.
public class TestScenesTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	static string Texts() => string.Join("\n", EngineHost.ScreenTexts());

	static void Shows(string text) => Until(() => Texts().Contains(text));

	/// <summary>Taps inside the GUI button whose top-left corner is at x, y.</summary>
	static void Button(float x, float y)
	{
		EngineHost.Tap(x + 5, Screen.height - (y + 5));
		EngineHost.Frame();
	}

	[Fact]
	public void TestCyveria_EveryButtonAnswers()
	{
		GameObject scene = new GameObject("TestScene");
		scene.AddComponent<TestLog>();
		scene.AddComponent<TestCyveria>();
		EngineHost.Frame();
		Shows("Starting");

		Button(10, 10); // API Call: logs in and marks game 1's chat as read
		Shows("SAVED!");
		Assert.Contains("Logged In: tester", Texts());
		Assert.Equal(0, Get<Malt.Game>("games", "1").seats[0].new_chat_messages);

		Button(10, 130); // Register Reciever, answered by the phone's GCM id
		EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "GotGcmRegId:abc");
		Shows("Reciever Registered.");

		Button(10, 190); // Token Login with a token the server does not know
		Shows("Error: HttpError: [401]");

		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try { Button(10, 70); } // Clear Notifications goes to the phone
		finally { Console.SetOut(stdout); }
		Assert.Contains("ClearNotifications", log.ToString());

		Button(10, 310); // Get Launch Notif.
		Shows("No launch Notification.");

		EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "GcmReceivedMessage:{\"g\":\"1\",\"u\":\"3\",\"t\":\"at\"}");
		Shows("Recieved Notification: [game_id:1, user_id:3, type:at]");
	}

	[Fact]
	public void TestWWW_ShowsTheFetchedPage()
	{
		new GameObject("TestScene").AddComponent<TestWWW>();
		EngineHost.Frame();
		Button(20, 20);
		Shows("<h1>Studio</h1>");
		EngineHost.RunSeconds(3.5f);
		Assert.DoesNotContain("Studio", Texts());
	}
}
