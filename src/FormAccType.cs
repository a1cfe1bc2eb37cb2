using UnityEngine;
using Malt;
using Obderex.NetUtils;

/// <summary>
/// The account-type screen shown when no user token is saved: sign in with Facebook, read the EULA,
/// or play offline.
/// </summary>
public class FormAccType : MonoBehaviour
{
	public static FormAccType mInstance;

	public GameObject Anim;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	public static void Show(float inOffsetX = 0.0f)
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(true);
			Helper.SlideIn(mInstance.Anim, inOffsetX);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(false);
		}
	}

	// GUI Callbacks ========================================================

	private void GuiOffline()
	{
		Hide();
		FormMainMenu.Show(true);
	}

	/// <summary>
	/// The phone's Facebook app signs in and answers through MaltNativeAdapter; the Facebook user
	/// is then signed in to Malt, or registered when new.
	/// </summary>
	private void GuiFacebook()
	{
		FormPopupThinking.Show("Signing in...");
		MaltPlugins.Facebook.AuthenticatewithRead(BaseFacebook.PERMISSIONS_READ, CbFacebookSignedIn, CbFacebookError, CbFacebookCancel);
	}

	private void GuiEula()
	{
		Hide();
		FormEula.Show();
	}

	// Callbacks ===============================================================

	private void CbFacebookSignedIn()
	{
		IFacebook theFacebook = MaltPlugins.Facebook;
		MaltApi.Instance.AuthenticateOrRegister("FACEBOOK", theFacebook.me.IDFacebook, theFacebook.access_token, theFacebook.me.username, CbMaltSignedIn, CbMaltError);
	}

	private void CbFacebookError(string inMessage)
	{
		FormPopupThinking.Hide();
		FormPopupOK.Show("Facebook sign-in failed: " + inMessage, "OK", null);
	}

	private void CbFacebookCancel()
	{
		FormPopupThinking.Hide();
	}

	/// <summary>
	/// The user token is saved, so the next start signs in with it.
	/// </summary>
	private void CbMaltSignedIn(AuthenticateOrRegisterResponse inResponse)
	{
		PlayerPrefs.SetString(Config.PLAYER_PREFS_MALT_TOKEN, inResponse.user_token);
		PlayerPrefs.Save();
		MaltApi.Instance.SetCurrentAsActiveReceiver();

		FormPopupThinking.Hide();
		Hide();
		FormMainMenu.Show(true);
	}

	private void CbMaltError(HttpError inError)
	{
		FormPopupThinking.Hide();
		FormPopupOK.Show(inError.message, "OK", null);
	}
}
