/*
 * Exercises single game components, each built by hand on new GameObjects with only the children
 * and fields it reads. Each test steps the engine through EngineHost, then checks text, materials,
 * mesh vertices, positions and active flags. Tests that rely on the scene's shared objects
 * instantiate the Scene prefab first. Components that answer asynchronously are awaited with
 * Until. Child and Chat assemble the object trees; the StandIn field is made and disposed around
 * each test.
 */
using System.Collections;
using MiniJSON;
using UnityEngine;
using Xunit;
using static StandIn;

// J20: the components no screen holds, each in a scene of its own as a scene would hold it.
public class ComponentTests : IDisposable
{
	/// <summary>
	/// xUnit constructs one class instance per test and disposes it afterwards, so each test gets
	/// its own StandIn and tears it down when it ends.
	/// </summary>
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Sets the world position after parenting, so the child ends up at the given point in the
	/// scene whatever the parent's offset; the default leaves it at the origin.
	/// </summary>
	static GameObject Child(GameObject parent, string name, Vector3 position = default)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		child.transform.position = position;
		return child;
	}

	static ChatItem Chat(ChatItem.eType type, bool emoji)
	{
		GameObject go = new GameObject("Chat");
		ChatItem chat = go.AddComponent<ChatItem>();
		GameObject text = Child(go, "Text");
		chat.TextMsg = text.AddComponent<TextMesh>();
		// Gives the text renderer two materials, text at index 0 and emoji at index 1; the
		// expected quad markup refers to material=1, and the test checks how many materials remain
		// after Setup.
		text.GetComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Text")), new Material(Shader.Find("Emoji")) };
		chat.MeshBg = go.AddComponent<MeshFilter>();
		chat.Icon = Child(go, "Icon").AddComponent<MeshRenderer>();
		(chat.Type, chat.EmojiOverWrite, chat.WordWrapLen) = (type, emoji, 10);
		return chat;
	}

	[Fact]
	public void ChatItem_WrapsTheMessageInABubbleWithEmoji()
	{
		// The scene prefab is instantiated and one frame run, so its objects exist and have
		// started before Setup lays out the chat text.
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Scene"));
		EngineHost.Frame();
		Texture2D pic = new Texture2D(1, 1);

		ChatItem me = Chat(ChatItem.eType.Me, true);
		me.Setup("Well played \u00E7 friend", pic, true);
		// With WordWrapLen 10 the message breaks after "Well " and "played ", and the ç is
		// replaced by a quad tag drawn with material 1, padded by two spaces on each side.
		Assert.Equal("Well \nplayed  <quad material=1 size=100 x=0 y=0 width=0.25 height=1/>  \nfriend", me.TextMsg.text);
		Assert.Equal(2, me.TextMsg.renderer.materials.Length);
		Assert.Same(pic, me.Icon.material.mainTexture);
		// The bubble grows right and down from the text, by its corners less the margins.
		Vector3[] bubble = me.MeshBg.mesh.vertices;
		// The expected bubble is the text bounds plus 0.7 wide and 0.65 tall; the first vertex
		// sits at (-0.34, 0.35), so vertex 3's x is width - 0.34 and vertex 15's y is 0.35 -
		// height.
		float width = me.TextMsg.renderer.bounds.size.x + 0.7f, height = me.TextMsg.renderer.bounds.size.y + 0.65f;
		Assert.Equal(16, bubble.Length);
		Assert.Equal(-0.34f, bubble[0].x, 4);
		Assert.Equal(width - 0.34f, bubble[3].x, 4);
		Assert.Equal(0.35f, bubble[0].y, 4);
		Assert.Equal(0.35f - height, bubble[15].y, 4);

		// Theirs grows left, with the text moved left by its width; no emoji leaves one material.
		ChatItem them = Chat(ChatItem.eType.Them, true);
		them.Setup("Hurry up", null, false);
		// For Them, the text's x equals minus its own width, so its right edge lands at the item's
		// origin; vertex 3 at +0.34 mirrors the -0.34 start of the Me bubble.
		Assert.Equal(-them.TextMsg.renderer.bounds.size.x, them.TextMsg.transform.position.x, 4);
		Assert.Equal(0.34f, them.MeshBg.mesh.vertices[3].x, 4);
		Assert.Single(them.TextMsg.renderer.materials);
		// A null picture leaves the icon's object inactive.
		Assert.False(them.Icon.gameObject.activeSelf);

		// With EmojiOverWrite false the ç stays as plain text and only one material is left.
		ChatItem plain = Chat(ChatItem.eType.Me, false);
		plain.Setup("\u00E7", null, true);
		Assert.Equal("\u00E7", plain.TextMsg.text);
		Assert.Single(plain.TextMsg.renderer.materials);

		ChatItem date = Chat(ChatItem.eType.Date, false);
		date.Setup("Today, a long date line", null, true);
		Assert.Equal("Today, a long date line", date.TextMsg.text);
		// A Date item is not wrapped, even though it is longer than WordWrapLen 10, and its
		// background mesh has no vertices.
		Assert.Empty(date.MeshBg.mesh.vertices);
	}

	[Fact]
	public void FacebookItem_ShowsTheNameAndDownloadsThePictureOnce()
	{
		string json = "{\"id\": \"123456\", \"first_name\": \"Ann\", \"last_name\": \"Lee\", \"name\": \"Ann Lee\", \"picture\": {\"data\": {\"url\": \"https://graph.facebook.com/123456/picture\"}}}";
		// The local factory builds a fresh item from the same JSON on each call, so the second
		// item can pick up the picture the first one stored in FacebookCache.
		FacebookItem Item(bool big)
		{
			GameObject go = new GameObject("Friend");
			FacebookItem item = go.AddComponent<FacebookItem>();
			item.TextName = Child(go, "Name").AddComponent<TextMesh>();
			item.Icon = Child(go, "Icon").AddComponent<MeshRenderer>();
			item.Backs = new[] { Child(go, "Back") };
			item.Backs[0].AddComponent<MeshRenderer>();
			item.IsBig = big;
			item.Setup(new Malt.FacebookUser(Json.Deserialize(json)), 0, 1);
			return item;
		}

		FacebookItem big = Item(true);
		// IsBig puts the first and last names on separate lines; otherwise the full name field is
		// shown.
		Assert.Equal("Ann\nLee", big.TextName.text);
		big.DownloadPic();
		// DownloadPic completes asynchronously, so the test polls until the icon has a texture; by
		// then the cache holds an entry under the user id.
		Until(() => big.Icon.material.mainTexture != null);
		Assert.NotNull(FacebookCache.GetPic("123456"));

		FacebookItem small = Item(false);
		Assert.Equal("Ann Lee", small.TextName.text);
		small.DownloadPic();
		// The second item gets the cached texture right after DownloadPic, with no wait, and it is
		// the very object held in the cache.
		Assert.Same(FacebookCache.GetPic("123456"), small.Icon.material.mainTexture);

		// SendMessage calls the item's ButtonDown by name, which must tint its back renderer gray.
		small.SendMessage("ButtonDown");
		Assert.Equal(Color.gray, small.Backs[0].renderer.material.color);
	}

	[Fact]
	public void StoreItem_ShowsEachTypeAndItsFlags()
	{
		StoreItem Item(string json)
		{
			GameObject go = new GameObject("StoreItem");
			StoreItem item = go.AddComponent<StoreItem>();
			(item.TextTitle, item.TextSubtitle, item.TextCost) = (Child(go, "Title").AddComponent<TextMesh>(), Child(go, "Subtitle").AddComponent<TextMesh>(), Child(go, "Cost").AddComponent<TextMesh>());
			item.Icon = Child(go, "Icon").AddComponent<MeshRenderer>();
			(item.SaleGO, item.NewGO) = (Child(go, "Sale"), Child(go, "New"));
			item.Setup(new StoreItemData(Json.Deserialize(json)), 0, 1);
			return item;
		}

		StoreItem bomb = Item("{\"type\": \"bomb\", \"cost\": 100, \"quantity\": 3, \"sale\": true}");
		// The quantity and type build the subtitle, so 3 and "bomb" give "3 Bombs"; "sale" true
		// turns SaleGO on, while NewGO stays off without a "new" key.
		Assert.Equal(("Bomb", "3 Bombs", "100"), (bomb.TextTitle.text, bomb.TextSubtitle.text, bomb.TextCost.text));
		Assert.Equal((true, false), (bomb.SaleGO.activeSelf, bomb.NewGO.activeSelf));
		Assert.Equal("5 Dictionary lookups", Item("{\"type\": \"lookup\", \"quantity\": 5}").TextSubtitle.text);
		Assert.Equal("Unlock Ultimate Ghost", Item("{\"type\": \"ultimate\"}").TextSubtitle.text);
		StoreItem unknown = Item("{\"type\": \"hat\", \"new\": true}");
		// An unrecognised type falls back to "Unknown" with cost "???", yet its "new" flag still
		// activates NewGO.
		Assert.Equal(("Unknown", "???", true), (unknown.TextTitle.text, unknown.TextCost.text, unknown.NewGO.activeSelf));
	}

	[Fact]
	public void GhostAnims_ShowsAtAVisitPointAndHidesOffScreen()
	{
		GameObject go = new GameObject("Ghost");
		GhostAnims ghost = go.AddComponent<GhostAnims>();
		ghost.Pivot = Child(go, "Pivot").transform;
		ghost.Body = Child(ghost.Pivot.gameObject, "Body").transform;
		// Two visit points: Left at (-1,1,0) and Right at (2,-1,0). Show with index 1 is expected
		// to use Right, and a later Touch moves on to Left.
		ghost.VisPts = new[] { Child(go, "Left", new Vector3(-1, 1, 0)).transform, Child(go, "Right", new Vector3(2, -1, 0)).transform };
		ghost.Faces = Enumerable.Range(0, 5).Select(i => Child(go, "Face" + i)).ToArray();
		EngineHost.Frame();
		// After the first frame only face 0 is active.
		Assert.Equal(new[] { true, false, false, false, false }, ghost.Faces.Select(f => f.activeSelf));

		ghost.Show(GhostAnims.eFace.Sad, 1);
		Assert.Equal(new[] { false, false, true, false, false }, ghost.Faces.Select(f => f.activeSelf));
		// Show activates face index 2 for Sad and starts the pivot off to the right at x 4; about
		// two seconds later it rests on the visit point.
		Assert.Equal(4f, ghost.Pivot.position.x);
		EngineHost.RunSeconds(2.1f);
		Assert.Equal(new Vector3(2, -1, 0), ghost.Pivot.position);

		// It hides by itself within five seconds, moving out in two and a half.
		EngineHost.RunSeconds(7.5f);
		// After 2.1 + 7.5 seconds the ghost has left along x to 4 and stays at the visit point's
		// height of -1.
		Assert.Equal(new Vector3(4, -1, 0), ghost.Pivot.position);

		// Touched, it flees and comes back at the next visit point, from the left.
		ghost.Touch();
		EngineHost.RunSeconds(0.8f);
		// At 0.8 s after Touch the pivot is near x -4, to one decimal place; 2.1 s later it rests
		// on Left, the point at index 0, which follows index 1 of the two.
		Assert.Equal(-4f, ghost.Pivot.position.x, 1);
		EngineHost.RunSeconds(2.1f);
		Assert.Equal(new Vector3(-1, 1, 0), ghost.Pivot.position);
	}

	[Fact]
	public void HudLetterAndSaveRestorePosition_ComeBackWhereTheyStarted()
	{
		GameObject letter = new GameObject("Letter");
		letter.transform.position = new Vector3(1, 2, 0);
		letter.AddComponent<Rigidbody>();
		letter.AddComponent<HudLetter>();
		GameObject item = Child(new GameObject("List"), "Item", new Vector3(0, 3, 0));
		item.AddComponent<SaveRestorePosition>();
		// One frame lets both components record their starting positions before the test moves
		// them.
		EngineHost.Frame();

		letter.transform.position = new Vector3(1, -4, 0);
		letter.SetActive(false);
		// Deactivating the HudLetter puts it back at its recorded world position (1,2,0); after
		// another move, activating it does the same.
		Assert.Equal(new Vector3(1, 2, 0), letter.transform.position);
		letter.transform.position = new Vector3(0, 0, 0);
		letter.SetActive(true);
		Assert.Equal(new Vector3(1, 2, 0), letter.transform.position);

		// SaveRestorePosition is checked in local coordinates under its parent: moved to (0,-2,0),
		// it returns to (0,3,0) after one disable and enable.
		item.transform.localPosition = new Vector3(0, -2, 0);
		item.SetActive(false);
		item.SetActive(true);
		Assert.Equal(new Vector3(0, 3, 0), item.transform.localPosition);
	}

	/// <summary>
	/// Receives the forwarded message; AnimDone can stay private because Unity's SendMessage finds
	/// methods by name whatever their access.
	/// </summary>
	class Form : MonoBehaviour
	{
		public string Got;
		void AnimDone() { Got = "AnimDone"; }
	}

	[Fact]
	public void AnimEventListener_PassesTheEventToItsFormWhileItLives()
	{
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Scene"));
		GameObject form = new GameObject("Form");
		Form receiver = form.AddComponent<Form>();
		AnimEventListener listener = new GameObject("Anim").AddComponent<AnimEventListener>();
		listener.ParentForm = form;
		EngineHost.Frame();
		listener.DoSendMessage("AnimDone");
		Assert.Equal("AnimDone", receiver.Got);
		listener.DoPlaySound1();

		UnityEngine.Object.Destroy(form);
		EngineHost.Frame();
		// Once the form is destroyed and a frame has passed, forwarding produces no log output at
		// all.
		Assert.Equal("", Play.Logged(() => listener.DoSendMessage("AnimDone")));
	}

	[Fact]
	public void FacebookGO_PassesRequestsOnAndFetchesPages()
	{
		new GameObject("FacebookGO").AddComponent<FacebookGO>();
		EngineHost.Frame();
		List<string> got = new List<string>();
		// The delegate is kept in a local so that the same instance can be removed in finally, and
		// later messages do not reach this list.
		FacebookGO.GotFBMessages handler = got.Add;
		FacebookGO.GotFBMessagesEvent += handler;
		try
		{
			// Delivered by object name, as a native plugin would; both method names must raise the
			// same event, in order.
			EngineHost.UnitySendMessage("FacebookGO", "OnFacebookRequestReceived", "request 1");
			EngineHost.UnitySendMessage("FacebookGO", "FBCallback_Request", "request 2");
			Assert.Equal(new[] { "request 1", "request 2" }, got);
		}
		finally { FacebookGO.GotFBMessagesEvent -= handler; }
		// With no handler subscribed, the message must still be handled without throwing.
		EngineHost.UnitySendMessage("FacebookGO", "OnFacebookRequestReceived", "nobody listens");

		string page = null;
		// GetFBPageData returns the page text through its callback later, so the test polls until
		// it is set.
		GameObject.Find("FacebookGO").GetComponent<FacebookGO>().GetFBPageData("me?access_token=fb-token-ann", text => page = text);
		Until(() => page != null);
		Assert.Contains("\"name\":\"Ann Lee\"", page);
	}

	[Fact]
	public void Badge_ShowsPlusOrTheCountOnItsDigitBack()
	{
		GameObject go = new GameObject("Badge");
		Badge badge = go.AddComponent<Badge>();
		badge.Text = Child(go, "Text").AddComponent<TextMesh>();
		(badge.Digit1Back, badge.Digit2Back) = (Child(go, "Digit1Back"), Child(go, "Digit2Back"));
		// The text starts inactive, so the checks show that SetCount turns it on.
		badge.Text.gameObject.SetActive(false);
		// Each case is (count, text, two digits): zero and negatives show "+", one digit uses
		// Digit1Back, and 10 or more, up to 123, uses Digit2Back.
		foreach ((int count, string text, bool two) in new[] { (0, "+", false), (-1, "+", false), (9, "9", false), (10, "10", true), (123, "123", true) })
		{
			badge.SetCount(count);
			Assert.Equal((text, true, !two, two), (badge.Text.text, badge.Text.gameObject.activeSelf, badge.Digit1Back.activeSelf, badge.Digit2Back.activeSelf));
		}
	}

	[Fact]
	public void ScreenHelper_TakesTheMainCameraForBoth()
	{
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Scene"));
		ScreenHelper screen = new GameObject("ScreenHelper").AddComponent<ScreenHelper>();
		EngineHost.Frame();
		Assert.Same(Camera.main, screen.Main.Camera);
		// With only the main camera, GuiCam and Main are one CameraInfo, and asking for
		// Camera.main's values returns that same object.
		Assert.Same(screen.Main, screen.GuiCam);
		Assert.Same(screen, ScreenHelper.Instance);
		Assert.Same(screen.Main, screen.GetScreenValues(Camera.main));

		Camera perspective = new GameObject("Perspective").AddComponent<Camera>();
		// A camera not known before gets a new CameraInfo that holds it and the given z distance.
		CameraInfo info = screen.GetScreenValues(perspective, 5f);
		Assert.Equal((perspective, 5f), (info.Camera, info.DistanceInZ));
	}
}
