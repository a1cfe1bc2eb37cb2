/*
 * Calls each public MaltApi method against the server that StandIn provides. Each test checks the
 * callback result and the API's own state afterwards: signed-in user, token, authenticated flag
 * and stored data. Run turns an ok/fail callback pair into a blocking call that returns null on
 * success or the HttpError. That is why most asserts compare a status code or null. Sign-in state
 * lives on the shared MaltApi.Instance, so tests sign in first and call Logout between steps.
 */
using System.Collections;
using System.Globalization;
using Malt;
using Obderex.NetUtils;
using UnityEngine;
using Xunit;
using static StandIn;

// J16: each public MaltApi call through HttpRequest, WWW and the stand-in server.
public class MaltTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	static MaltApi Api => MaltApi.Instance;

	/// <summary>
	/// Returns null on success, else the HttpError with its status, such as 401 for a wrong secret.
	/// </summary>
	static HttpError Login(string platform, string identifier, string secret) =>
		Run((ok, fail) => Api.Authenticate(platform, identifier, secret, ok, fail));

	/// <summary>
	/// UpdateAccountInfo reports failure as a message string, so the helper stores "ok" or that
	/// message and polls until one arrives.
	/// </summary>
	static string AccountInfo(string username, string email, string password)
	{
		string result = null;
		Api.UpdateAccountInfo(username, email, password, () => result = "ok", e => result = e);
		Until(() => result != null);
		return result;
	}

	[Fact]
	public void Authenticate_ChecksTheSeedLogin()
	{
		HttpError error = Login("INTERNAL", "tester@mail.example", "wrong");
		Assert.Equal(401, error.code);
		// A failed login leaves the API unauthenticated.
		Assert.False(Api.authenticated);

		Assert.Null(Login("INTERNAL", "tester@mail.example", "YOUR_PASSWORD"));
		Assert.True(Api.authenticated);
		Assert.Equal("tester", Api.me.username);
		Assert.NotNull(Api.user_token);
	}

	[Fact]
	public void AuthenticateOrRegister_RegistersOnceThenSignsIn()
	{
		AuthenticateOrRegisterResponse first = null, second = null;
		Assert.Null(Run((ok, fail) => Api.AuthenticateOrRegister("FACEBOOK", "654321", "fb-token-carl", "Carl321", r => { first = r; ok(); }, fail)));
		Assert.Equal("Carl321", Api.me.username);
		Assert.Equal("654321", Api.me.facebook_id);
		Assert.Equal(first.user_token, Api.user_token);
		// Calling it again while signed in throws at once instead of calling back.
		Assert.Throws<Exception>(() => Api.AuthenticateOrRegister("FACEBOOK", "654321", "fb-token-carl", "Carl321", r => { }, e => { }));

		Api.Logout();
		Assert.Null(Run((ok, fail) => Api.AuthenticateOrRegister("FACEBOOK", "654321", "fb-token-carl", "Other", r => { second = r; ok(); }, fail)));
		// After logout, the same id and token sign into the existing user even under another
		// username; a mismatched token gets 401.
		Assert.Equal(first.user.user_id, second.user.user_id);
		Api.Logout();
		Assert.Equal(401, Run((ok, fail) => Api.AuthenticateOrRegister("FACEBOOK", "654321", "stolen", "X", r => ok(), fail)).code);
	}

	[Fact]
	public void AuthenticateUsingToken_SignsInOrClearsTheToken()
	{
		SignIn();
		Assert.Equal("1", Api.me.user_id);
		Assert.True(Api.authenticated);

		Api.Logout();
		HttpError error = Run((ok, fail) => Api.AuthenticateUsingToken("unknown", ok, fail));
		Assert.Equal(401, error.code);
		// A rejected token is cleared from the API rather than kept for later calls.
		Assert.Null(Api.user_token);
	}

	[Fact]
	public void Register_MakesAnAccountThatCanLogIn()
	{
		Assert.Null(Run((ok, fail) => Api.Register("INTERNAL", "new@mail.example", "pw", "newbie", ok, fail)));
		Assert.True(Api.authenticated);
		Assert.Equal("new@mail.example", Api.me.email);

		Api.Logout();
		// A second registration with the same email is refused with 409, and the first password
		// still logs in.
		Assert.Equal(409, Run((ok, fail) => Api.Register("INTERNAL", "new@mail.example", "pw2", ok, fail)).code);
		Assert.Null(Login("INTERNAL", "new@mail.example", "pw"));
		Assert.Equal("newbie", Api.me.username);
	}

	[Fact]
	public void AddFacebookAuthenticator_LinksFacebookToTheSignedInUser()
	{
		// With no signed-in user the call throws before any request is made.
		Assert.Throws<Exception>(() => Api.AddFacebookAuthenticator("654321", "fb-token-carl", () => { }, e => { }));
		Login("INTERNAL", "tester@mail.example", "YOUR_PASSWORD");
		string oldToken = Api.user_token;

		Assert.Null(Run((ok, fail) => Api.AddFacebookAuthenticator("654321", "fb-token-carl", ok, fail)));
		Assert.Equal("1", Api.me.user_id);
		Assert.Equal("654321", Api.me.facebook_id);
		// Linking issues a new user token and gives the graph client the token passed in; a bad
		// token for another id is answered 400.
		Assert.NotEqual(oldToken, Api.user_token);
		Assert.Equal("fb-token-carl", Api.facebook_graph.access_token);
		Assert.Equal(400, Run((ok, fail) => Api.AddFacebookAuthenticator("777888", "bad", ok, fail)).code);
	}

	[Fact]
	public void UpdateAccountInfo_FollowsItsRules()
	{
		// Ann signs in with Facebook and has no email yet.
		Assert.Null(Run((ok, fail) => Api.AuthenticateOrRegister("FACEBOOK", "123456", "fb-token-ann", null, r => ok(), fail)));
		// A blank username fails first. After that, a password without an email and an email
		// without a password each fail with their own message.
		Assert.Equal("You must provide a username.", AccountInfo(" ", null, null));
		Assert.Equal("You must provide a valid email address along with a password.", AccountInfo("Ann", null, "pw1"));
		Assert.Equal("You must include a password with your email address.", AccountInfo("Ann", "ann@mail.example", null));
		// Without callbacks, a refused or an unchanged name ends quietly.
		Api.UpdateAccountInfo(" ");
		Api.UpdateAccountInfo(Api.me.username);

		Assert.Equal("ok", AccountInfo("Ann", "ann@mail.example", "pw1"));
		Assert.Equal("ann@mail.example", Api.me.email);
		// A new email with a blank password keeps the password.
		Assert.Equal("ok", AccountInfo("Ann", "ann2@mail.example", "   "));
		// Keeping the same email with a null password changes only the username.
		Assert.Equal("ok", AccountInfo("Annie", "ann2@mail.example", null));
		Assert.Equal("Annie", Api.me.username);
		// An email already held by another account is refused with a message naming it.
		Assert.Equal("bob@mail.example is already in use.", AccountInfo("Annie", "bob@mail.example", "pw"));

		Api.Logout();
		// Signing in with the new email and the first password proves the blank password did not
		// replace it; the linked id stays.
		Assert.Null(Login("INTERNAL", "ann2@mail.example", "pw1"));
		Assert.Equal("Annie", Api.me.username);
		Assert.Equal("123456", Api.me.facebook_id);
	}

	[Fact]
	public void UpdateUserData_StoresTheData()
	{
		SignIn();
		Assert.Null(Run((ok, fail) => Api.UpdateUserData("{\"level\":2}", ok, fail)));
		Assert.Equal("{\"level\":2}", Api.me.data);
		// Reading the user back from the server checks the stored value, not just the local copy.
		Assert.Equal("{\"level\":2}", Get<User>("users", "me").data);
	}

	[Fact]
	public void UpdateUserDataPrivate_StoresTheData()
	{
		SignIn();
		string answer = null;
		Assert.Null(Run((ok, fail) => Api.UpdateUserDataPrivate("12", s => { answer = s; ok(); }, fail)));
		Assert.Equal("12", answer);
		Assert.Equal("12", Api.me.data_private);
		Assert.Equal("12", Get<User>("users", "1").data_private);
	}

	[Fact]
	public void UpdateOtherUserDataPrivate_StoresTheOtherUsersData()
	{
		SignIn();
		// Writing another user's private data leaves the signed-in user's own private data as it
		// was.
		Assert.Null(Run((ok, fail) => Api.UpdateOtherUserDataPrivate("3", "9", s => ok(), fail)));
		Assert.Equal("9", Get<User>("users", "3").data_private);
		Assert.Equal("3", Api.me.data_private);
	}

	[Fact]
	public void Logout_SendsLaterCallsWithoutAToken()
	{
		SignIn();
		Api.Logout();
		Assert.Null(Api.me);
		// After Logout, me is null and a request that needs the user gets 401.
		Assert.Equal(401, Run((ok, fail) => Api.Get<User>("users", "me", u => ok(), fail)).code);
	}

	[Fact]
	public void Get_ParsesGameListsAndGamesWithTurns()
	{
		SignIn();
		// Asks for three games out of five; paging.total still reports all five.
		ResourceList<Game> games = Get<ResourceList<Game>>("games", null, new GameListRequest(3, null, null, null, "INVITED,TAKEN"));
		Assert.Equal(new[] { "1", "2", "3" }, games.Select(g => g.game_id));
		Assert.Equal(5, games.paging.total);
		Game first = games[0];
		Assert.Equal("bob", first.seats[1].user.username);
		Assert.Equal(2, first.chat_messages.paging.total);
		Assert.Equal(new DateTime(2023, 11, 14, 22, 23, 20, DateTimeKind.Utc), first.last_turn.Value.ToUniversalTime());

		// DESC order returns the later turn 102 before 101.
		TurnListRequest turns = new TurnListRequest("1", "COMPLETED", null, 1500, null, "DESC", null);
		Game game = Get<Game>("games/1", null, new GameGetRequest(turns, null));
		Assert.Equal(new[] { "102", "101" }, game.turns.Select(t => t.turn_id));
		Assert.Equal("3", game.turns[0].user_id);
		Assert.Equal("Hurry up", game.chat_messages[1].message);
		Assert.Equal("bob", game.chat_messages[1].user.username);
	}

	[Fact]
	public void PostPutDelete_ChangeTheServerState()
	{
		SignIn();
		ReceiverCreateResponse receiver = null;
		Assert.Null(Run((ok, fail) => Api.Post<ReceiverCreateResponse>("receivers", new ReceiverCreateRequest("GCM", "abc", true), r => { receiver = r; ok(); }, fail)));
		Assert.Equal("abc", receiver.identifier);
		Assert.True(receiver.active);
		Assert.Null(Run((ok, fail) => Api.Delete("receivers", receiver.receiver_id, ok, fail)));
		// Deleting the same receiver twice gives 404 the second time.
		Assert.Equal(404, Run((ok, fail) => Api.Delete("receivers", receiver.receiver_id, ok, fail)).code);

		Assert.Null(Run((ok, fail) => Api.Post("notifications", new NotificationCreateRequest("1", "3", "Hi", "Your move"), ok, fail)));
		Assert.Null(Run((ok, fail) => Api.Put("seats", "11", new SeatUpdateRequest { data = "{}" }, ok, fail)));
		Assert.Equal("{}", Get<Game>("games", "1").seats[0].data);
	}

	[Fact]
	public void CallsWithoutCallbacks_AndMessagesWhoseListenersWereRemoved_EndQuietly()
	{
		SignIn();
		new GameObject("Scene").AddComponent<TestLog>(); // as the game's scene holds one
		Action<NotificationData> heard = d => { };
		MaltNativeAdapter.Listener native = d => { };
		string log = Play.Logged(() =>
		{
			// Calls without callbacks, one to a missing game, and messages sent after their
			// listeners were removed all run inside Play.Logged, so any exception text would
			// appear in the captured log.
			Api.Call("users/me", "GET", (Hashtable)null);
			Api.Call("games/999", "GET", (Hashtable)null);
			EngineHost.RunSeconds(0.5f);

			MaltPlugins.Notifications.Subscribe(heard);
			MaltPlugins.Notifications.Unsubscribe(heard);
			EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "GcmReceivedMessage:{\"g\":\"1\",\"u\":\"3\",\"t\":\"at\"}");
			MaltNativeAdapter.AddListener("Removed", native);
			MaltNativeAdapter.RemoveListener("Removed", native);
			EngineHost.UnitySendMessage("MaltNativeAdapter", "Message", "Removed:data");
		});
		Assert.DoesNotContain("Exception", log);
	}

	[Fact]
	public void Numbers_ReadTheSameUnderACommaCulture()
	{
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		try
		{
			// Under de-DE the comma is the decimal separator, yet GetDouble and GetFloat must
			// still read "1.5" as 1.5; finally restores the culture for the tests that follow.
			User user = new User(new Hashtable { { "x", "1.5" } });
			Assert.Equal(1.5, user.GetDouble("x"));
			Assert.Equal(1.5f, user.GetFloat("x"));
		}
		finally { CultureInfo.CurrentCulture = culture; }
	}

	[Fact]
	public void ServerTimeOffset_ComesFromTheServerTime()
	{
		// The server clock is set 3600 s behind, so the offset computed at sign-in must be about
		// +3600 within five seconds, and the refresh flag is cleared once it has been used.
		net.Server.ClockShift = -3600;
		Api.refresh_server_time = true;
		SignIn();
		Assert.InRange(Api.server_time_offset.TotalSeconds, 3595, 3605);
		Assert.False(Api.refresh_server_time);
	}

	[Fact]
	public void HttpRequest_GivesPlainAnswersAndErrors()
	{
		ExternalConfig.EXTERNAL_CONFIG_URL = "https://storage.example/game/dev/external_config.txt";
		Assert.Null(Run((ok, fail) => ExternalConfig.Load(ok, fail)));
		Assert.Equal("shapediamond", ExternalConfig.Instance.android_iaps[1].iap_string);

		string text = null;
		HttpRequest page = HttpRequest.Create("http://studio.example/");
		page.Send(s => text = s, e => text = e.ToString());
		Until(() => text != null);
		Assert.Contains("<h1>Studio</h1>", text);

		HttpRequest missing = HttpRequest.Create("http://studio.example/missing");
		// Typing the lambda's parameter as Hashtable and wrapping fail in ErrorCallback selects
		// Send's Hashtable overload; a missing page gives 404.
		Assert.Equal(404, Run((ok, fail) => missing.Send((Hashtable h) => ok(), new HttpRequest.ErrorCallback(fail))).code);
	}
}
