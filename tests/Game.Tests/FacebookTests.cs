using Malt;
using UnityEngine;
using Xunit;
using static AccountTests;
using static StandIn;

// J11 (rankings, from the main menu's Rank) and J17 (the Facebook client, with the phone's answers
// sent as the host's send does), against the stand-in server.
public class FacebookTests : IDisposable
{
	readonly StandIn net = new StandIn();
	public void Dispose() => net.Dispose();

	static int Dimmed(FacebookRank rank) => rank.theStars.Count(s => s.transform.GetChild(0).renderer.material.color.a < 1f);

	[Fact]
	public void Rank_SignedIn_ShowsTheListWithYouFirstAndTheStars()
	{
		Start("tester-token");
		// The level is the user's private data: 60 games dims two of the four stars.
		Assert.Null(Run((ok, fail) => MaltApi.Instance.UpdateUserDataPrivate("60", data => ok(), fail)));
		Tap("BnRank");
		Until(() => Showing(FormFacebookMyRank.mInstance));
		Assert.False(Showing(FormMainMenu.mInstance));

		// Won games on the server: bob 9, tester 4 (and one more for each main menu shown), Ann456 2.
		FacebookRank[] ranks = FormFacebookMyRank.mInstance.GetComponentsInChildren<FacebookRank>();
		Assert.Equal(new[] { "YOU 2", "bob 1", "Ann456 3" }, ranks.Select(r => r.TextName.text + " " + r.TextRank.text));
		Assert.Equal(new[] { 2, 4, 4 }, ranks.Select(Dimmed)); // bob's level 7; Ann456 has none
		Assert.True(ranks[0].transform.position.y > ranks[1].transform.position.y);

		Tap("BnBack");
		Assert.False(Showing(FormFacebookMyRank.mInstance));
		Assert.True(Showing(FormMainMenu.mInstance));
	}

	[Fact]
	public void Rank_SignedOut_AsksToSignIn_AndYesOpensTheAccountTypeScreen()
	{
		Start();
		Tap("BnOffline");
		Tap("BnRank");
		Assert.Contains("You must be logged in to view player rankings.", Texts());
		Tap("BnNo");
		Assert.False(Showing(FormPopupYesNo.mInstance));
		Assert.True(Showing(FormMainMenu.mInstance));

		Tap("BnRank");
		Tap("BnYes");
		Assert.False(Showing(FormMainMenu.mInstance));
		Assert.True(Showing(FormAccType.mInstance));
	}

	[Theory]
	[InlineData(24, 4)]
	[InlineData(25, 3)]
	[InlineData(50, 2)]
	[InlineData(75, 1)]
	[InlineData(100, 0)]
	public void FacebookRank_DimsStarsByTheGamesPlayed(int games, int dimmed)
	{
		GameObject item = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FormFacebookMyRank/FacebookRank"));
		FacebookRank rank = item.GetComponent<FacebookRank>();
		rank.Setup(new RankedUser("ann", games, 5), 0, 1, games);
		Assert.Equal(dimmed, Dimmed(rank));
		Assert.Equal("5", rank.TextRank.text);
	}

	[Fact]
	public void FacebookClient_LogsIn_ListsFriends_Requests_Uploads_ExtendsAndLogsOut()
	{
		StringWriter log = new StringWriter();
		TextWriter stdout = Console.Out;
		Console.SetOut(log);
		try
		{
			IFacebook fb = MaltPlugins.Facebook;
			bool cancelled = false;
			fb.AuthenticatewithPublish(BaseFacebook.PERMISSIONS_PUBLISH, () => { }, e => { }, () => cancelled = true);
			Assert.Contains("FBAPI_Authorize(\"publish_actions\")", log.ToString());
			Facebook("FBCallback_AuthCancel");
			Assert.True(cancelled);

			bool signedIn = false;
			fb.AuthenticatewithRead(BaseFacebook.PERMISSIONS_READ, () => signedIn = true, e => { }, () => { });
			Facebook("FBCallback_Authorize:fb-token-carl");
			Until(() => signedIn);
			Assert.Equal("Carl321", fb.me.username);
			Assert.Equal("fb-token-carl", fb.access_token);

			// A friend who plays, shown by a FacebookItem with the picture from the Graph.
			FacebookResourceList<FacebookUser> friends = null;
			((BaseFacebook)fb).graph.GetFriends(list => friends = list, e => { });
			Until(() => friends != null);
			FacebookUser ann = Assert.Single(friends);
			FacebookItem item = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/FormFacebookMyRank/FacebookItem"))).GetComponent<FacebookItem>();
			item.Setup(ann, 0, 1);
			Assert.Equal("Ann Lee", item.TextName.text);
			item.DownloadPic();
			Until(() => item.Icon.material.mainTexture != null);
			Assert.Equal(1, item.Icon.material.mainTexture.width); // Ann's 1x1 picture

			// Ann's friend who does not play yet, invited through the phone's request dialog.
			signedIn = false;
			fb.LoadUser("fb-token-ann", () => signedIn = true, e => { });
			Until(() => signedIn);
			FacebookResourceList<FacebookUserInvitable> invitable = null;
			((BaseFacebook)fb).graph.GetInvitableFriends(list => invitable = list, e => { });
			Until(() => invitable != null);
			Assert.Equal("777888", Assert.Single(invitable).requestid);
			string sentTo = null;
			fb.AppRequest("777888", "Come and play", id => sentTo = id, e => { }, () => { });
			Facebook("FBCallback_RequestSent:777888");
			Assert.Equal("777888", sentTo);

			// The phone reports no valid session here, so nothing is uploaded.
			fb.RequestUploadContent(new Dictionary<string, string> { { "message", "I won!" } });
			Assert.Contains("FBAPI_IsSessionValid", log.ToString());
			Assert.DoesNotContain("FBAPI_RequestUpload", log.ToString());

			((AndroidFacebook)fb).ExtendAccessTokenIfNeeded();
			Facebook("FBCallback_AccessToken:fb-token-ann-2");
			Assert.Contains("Got New Token", log.ToString());

			fb.Logout();
			Assert.Contains("FBAPI_Logout", log.ToString());
			Assert.False(fb.logged_in);
			Assert.Null(fb.access_token);
		}
		finally
		{
			Console.SetOut(stdout);
		}
	}
}
