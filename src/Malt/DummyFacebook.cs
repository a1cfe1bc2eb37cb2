namespace Malt {
	/// <summary>
	/// The Facebook access token used where no Facebook app can sign in, as in the test scenes.
	/// </summary>
	public class DummyFacebook {
		public static string FACEBOOK_ACCESS_TOKEN;
	}
}
