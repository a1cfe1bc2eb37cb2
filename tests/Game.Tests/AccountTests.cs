/*
 * Plays the game through EngineHost as a player would. Each test restarts it with Start, then taps
 * named objects, types into fields and feeds Facebook replies in through UnitySendMessage. It then
 * checks which forms show, the text on screen, MaltApi's user and token, and the token saved in
 * PlayerPrefs. Until and Get come from StandIn through the static import.
 */
using Malt;
using UnityEngine;
using Xunit;
using static StandIn;

// J4 and J12: signing in (Facebook, the saved token), the EULA and the account screen, from the
// start through taps and typing, against the stand-in server. The phone's Facebook app answers as
// the host's send does.
public class AccountTests : IDisposable
{
	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets its own StandIn, and Dispose
	/// ends it after that test.
	/// </summary>
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	/// <summary>
	/// Joins all screen texts one per line so that a single Assert.Contains can search them; the
	/// tests look for entries such as "BnUsername: tester".
	/// </summary>
	internal static string Texts() => string.Join("\n", EngineHost.ScreenTexts());

	/// <summary>
	/// The bool check on form is Unity's Object test, so a null or destroyed form counts as not
	/// showing; activeInHierarchy also counts a form under an inactive parent as not showing.
	/// </summary>
	internal static bool Showing(MonoBehaviour form) => form && form.gameObject.activeInHierarchy;

	/// <summary>Taps the named object and lets the screens settle (slide in), as the host does.</summary>
	internal static void Tap(string name)
	{
		EngineHost.Tap(GameObject.Find(name));
		EngineHost.RunSeconds(0.5f);
	}

	/// <summary>
	/// The messages the tests send are "FBCallback_" and a name, followed for Authorize by ":" and
	/// the token.
	/// </summary>
	internal static void Facebook(string message) => EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", message);

	/// <summary>
	/// The field is tapped first so that it takes the keyboard text, and one Frame follows so the
	/// text is taken up before the next step.
	/// </summary>
	static void Type(string field, string text)
	{
		Tap(field);
		EngineHost.SetKeyboardText(text);
		EngineHost.Frame();
	}

	/// <summary>A new start of the game, with the token saved when given, up to its first screen.</summary>
	internal static void Start(string token = null)
	{
		// Reset and Logout come first so that no user from an earlier test is carried over; the
		// token is saved after them so the new game finds it.
		EngineHost.Reset();
		MaltApi.Instance.Logout();
		if (token != null) PlayerPrefs.SetString(Config.PLAYER_PREFS_MALT_TOKEN, token);
		new GameObject("Game").AddComponent<BoxMiUpGO>();
		// Both first screens are accepted: a good saved token leads to the main menu, and no token
		// leads to the account type screen.
		Until(() => (Showing(FormMainMenu.mInstance) || Showing(FormAccType.mInstance)) && !Showing(FormPopupThinking.mInstance));
		if (Showing(FormPopupOK.mInstance)) Tap("BnOK"); // the coins of a game's seat
	}

	[Fact]
	public void NewPlayer_SignsInWithFacebook_AndTheNextStartUsesTheSavedToken()
	{
		Start();
		Assert.True(Showing(FormAccType.mInstance));
		Tap("BnFacebook");
		Facebook("FBCallback_Authorize:fb-token-carl"); // Carl has no game account yet
		Until(() => Showing(FormMainMenu.mInstance));
		Assert.False(Showing(FormAccType.mInstance));
		Assert.Equal("Carl321", MaltApi.Instance.me.username);
		Assert.Equal("654321", MaltApi.Instance.me.facebook_id);
		Assert.Equal(MaltApi.Instance.user_token, PlayerPrefs.GetString(Config.PLAYER_PREFS_MALT_TOKEN));
		string id = MaltApi.Instance.me.user_id;

		// No token is passed, so the main menu can only come from the token the Facebook sign-in
		// saved.
		Start();
		Assert.True(Showing(FormMainMenu.mInstance));
		Assert.Equal(id, MaltApi.Instance.me.user_id);
	}

	[Fact]
	public void CancelledOrRefusedFacebookLogin_StaysOnTheAccountTypeScreen()
	{
		Start();
		Tap("BnFacebook");
		Facebook("FBCallback_AuthCancel");
		// Cancelling is checked after one Frame, with no Until, and no thinking popup may be left
		// showing.
		EngineHost.Frame();
		Assert.True(Showing(FormAccType.mInstance));
		Assert.False(Showing(FormPopupThinking.mInstance));

		Tap("BnFacebook");
		Facebook("FBCallback_Authorize:not-a-facebook-token"); // the Graph refuses it
		Until(() => Showing(FormPopupOK.mInstance));
		Assert.Contains("Facebook sign-in failed: Invalid OAuth access token.", Texts());
		Assert.True(Showing(FormAccType.mInstance));
		Assert.Null(MaltApi.Instance.me);
		Assert.False(PlayerPrefs.HasKey(Config.PLAYER_PREFS_MALT_TOKEN));
	}

	[Fact]
	public void Eula_OpensWrapped_ScrollsWithinItsText_AndGoesBack()
	{
		Start();
		Tap("BnEula");
		Assert.True(Showing(FormEula.mInstance));
		Assert.False(Showing(FormAccType.mInstance));
		TextMesh label = FormEula.mInstance.eulaLabel;
		string[] lines = label.text.Split('\n');
		Assert.True(lines.Length > 20);
		// The wrapping rule: no line may be longer than 50 characters once its trailing spaces are
		// trimmed.
		Assert.All(lines, line => Assert.True(line.TrimEnd().Length <= 50, line));

		// Dragged far up from the middle of the screen, the text stops with its last lines in view.
		float top = label.transform.position.y;
		EngineHost.SetPointer(320, 480, true);
		EngineHost.Frame();
		EngineHost.SetPointer(320, 1400, true);
		EngineHost.Frame();
		EngineHost.SetPointer(320, 1400, false);
		EngineHost.RunSeconds(1);
		float height = label.renderer.bounds.size.y;
		// The drag must stop the text at its height less 4 above where it started: with top 3 and
		// height 30, y ends at 29, to 3 decimals.
		Assert.Equal(top + height - 4f, label.transform.position.y, 3);

		Tap("BnBack");
		Assert.False(Showing(FormEula.mInstance));
		Assert.True(Showing(FormAccType.mInstance));
	}

	[Fact]
	public void Eula_TheTouchAreaCoversTheTextWhereverTheFormStands()
	{
		UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Scene"));
		GameObject form = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FormEula"));
		// The form is moved off the origin so that the check tests the collider centre in world
		// space, the label position plus its local centre, against the rendered text.
		form.transform.position = new Vector3(4f, -2f, 0f);
		EngineHost.Frame();
		TextMesh label = FormEula.mInstance.eulaLabel;
		Vector3 centre = label.transform.position + label.GetComponent<BoxCollider>().center;
		Assert.Equal(label.renderer.bounds.center.x, centre.x, 3);
		Assert.Equal(label.renderer.bounds.center.y, centre.y, 3);
	}

	[Fact]
	public void AccountScreen_RefusesAPasswordWithoutEmail_RenamesOnTheServer_AndSignsOut()
	{
		Start("tester-token");
		Tap("BnSettings");
		Assert.True(Showing(FormAccManagement.mInstance));
		Assert.Contains("BnUsername: tester", Texts());
		Assert.Contains("BnEmail: tester@mail.example", Texts());
		Renderer photo = FormAccManagement.mInstance.Photo;
		Until(() => photo.material.mainTexture != null); // the account photo, 1x1
		Assert.Equal(1, photo.material.mainTexture.width);

		Type("BnEmail", "");
		Type("BnPassword", "secret");
		Tap("BnSave");
		Assert.Contains("You must provide a valid email address along with a password.", Texts());
		Tap("BnOK");

		Type("BnPassword", "");
		Type("BnUsername", "tess");
		Tap("BnSave");
		Until(() => Texts().Contains("Account saved."));
		Assert.Equal("tess", Get<User>("users", "1").username);
		Tap("BnOK");

		Tap("BnSignOut");
		Assert.True(Showing(FormAccType.mInstance));
		Assert.False(Showing(FormAccManagement.mInstance));
		Assert.Null(MaltApi.Instance.me);
		Assert.Null(MaltApi.Instance.user_token);
		Assert.False(PlayerPrefs.HasKey(Config.PLAYER_PREFS_MALT_TOKEN));
	}

	[Fact]
	public void AccountScreen_NewPassword_SavesTheNewToken_ForTheNextStart()
	{
		Start("tester-token");
		Tap("BnSettings");
		Type("BnPassword", "new-password");
		Tap("BnSave");
		Until(() => Texts().Contains("Account saved."));
		string token = PlayerPrefs.GetString(Config.PLAYER_PREFS_MALT_TOKEN);
		Assert.NotEqual("tester-token", token);
		Assert.Equal(MaltApi.Instance.user_token, token);

		Start();
		Assert.True(Showing(FormMainMenu.mInstance));
		// User "1" is tester, so the restart signed in with the new token that was saved.
		Assert.Equal("1", MaltApi.Instance.me.user_id);
	}

	[Fact]
	public void AccountScreen_SignedOut_OnlyOffersToSignIn()
	{
		Start();
		Tap("BnOffline");
		Tap("BnSettings");
		Assert.True(Showing(FormAccManagement.mInstance));
		// GameObject.Find gives null for an object that is inactive or absent, so the Save button
		// must not be showing.
		Assert.Null(GameObject.Find("BnSave"));
		Assert.Contains("BnSignOut: Sign In", Texts());
		Tap("BnSignOut");
		Assert.True(Showing(FormAccType.mInstance));
	}
}
