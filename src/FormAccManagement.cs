using System;
using System.Collections;
using UnityEngine;
using Malt;
using Obderex.NetUtils;

/// <summary>
/// The account screen: the account photo, the username, email and password changed under
/// MaltApi.UpdateAccountInfo's rules, and signing out. Each field is typed on the phone's keyboard.
/// </summary>
public class FormAccManagement : MonoBehaviour
{
	private const string PHOTO_URL = "http://game-photos.example/photos/";

	private enum eField
	{
		None,
		Username,
		Email,
		Password,
	}

	public static FormAccManagement mInstance;

	public GameObject Anim;
	public Renderer Photo;
	public GameObject Fields;
	public TextMesh TextUsername;
	public TextMesh TextEmail;
	public TextMesh TextPassword;
	public TextMesh TextSignOut;

	private string mUsername = string.Empty;
	private string mEmail = string.Empty;
	private string mPassword = string.Empty;
	private eField mEditing = eField.None;
	private TouchScreenKeyboard mKeyboard;

	private void Awake()
	{
		mInstance = this;
		gameObject.SetActive(false);
	}

	private void Update()
	{
		if (mKeyboard != null && mKeyboard.done)
		{
			if (!mKeyboard.wasCanceled)
			{
				switch (mEditing)
				{
					case eField.Username: mUsername = mKeyboard.text; break;
					case eField.Email: mEmail = mKeyboard.text; break;
					case eField.Password: mPassword = mKeyboard.text; break;
				}
			}
			mKeyboard = null;
			mEditing = eField.None;
			ShowFields();
		}
	}

	public static void Show(float inOffsetX = 0.0f)
	{
		if (mInstance)
		{
			mInstance.gameObject.SetActive(true);
			mInstance.DoShow(inOffsetX);
		}
	}

	public static void Hide()
	{
		if (mInstance)
		{
			// A keyboard still open closes with the screen.
			if (mInstance.mKeyboard != null)
			{
				mInstance.mKeyboard.active = false;
				mInstance.mKeyboard = null;
			}
			mInstance.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Fetches the user's account photo onto the renderer, squared by Helper.SquareScaleMaterial.
	/// When there is none, onError is called instead, for the caller to use another picture.
	/// </summary>
	public static void TryGetUserPhoto(string id, Renderer r, Action onSuccess, Action<HttpError> onError)
	{
		// The scene's start object is always active, so the download runs while any form shows.
		BoxMiUpGO.mInstance.StartCoroutine(DownloadUserPhoto(id, r, onSuccess, onError));
	}

	private static IEnumerator DownloadUserPhoto(string inID, Renderer inRenderer, Action inOnSuccess, Action<HttpError> inOnError)
	{
		WWW theWWW = new WWW(PHOTO_URL + inID + ".png");
		yield return theWWW;

		if (string.IsNullOrEmpty(theWWW.error))
		{
			// The renderer may have gone with its list while waiting.
			if (inRenderer)
			{
				Helper.SquareScaleMaterial(inRenderer.material, theWWW.texture);
			}
			if (inOnSuccess != null)
			{
				inOnSuccess();
			}
		}
		else if (inOnError != null)
		{
			inOnError(new HttpError("NoPhoto", theWWW.error, new HttpStatusLine(theWWW).status_code));
		}
	}

	private void DoShow(float inOffsetX)
	{
		Helper.SlideIn(Anim, inOffsetX);

		User theMe = MaltApi.Instance.me;
		mUsername = theMe != null && theMe.username != null ? theMe.username : string.Empty;
		mEmail = theMe != null && theMe.email != null ? theMe.email : string.Empty;
		mPassword = string.Empty;
		mKeyboard = null;
		mEditing = eField.None;

		// Signed out, there is no account to change: only the way to sign in shows.
		Fields.SetActive(theMe != null);
		TextSignOut.text = theMe != null ? "Sign Out" : "Sign In";
		Photo.material.mainTexture = null;
		if (theMe != null)
		{
			TryGetUserPhoto(theMe.user_id, Photo, null, null);
		}
		ShowFields();
	}

	private void ShowFields()
	{
		TextUsername.text = mUsername.Length > 0 ? mUsername : "(none)";
		TextEmail.text = mEmail.Length > 0 ? mEmail : "(none)";
		TextPassword.text = mPassword.Length > 0 ? new string('*', mPassword.Length) : "(unchanged)";
	}

	private void Edit(eField inField, string inText, TouchScreenKeyboardType inType, bool inSecure)
	{
		mEditing = inField;
		mKeyboard = TouchScreenKeyboard.Open(inText, inType, false, false, inSecure);
	}

	// GUI Callbacks ========================================================

	private void GuiBack()
	{
		Hide();
		FormMainMenu.Show(false);
	}

	private void GuiUsername()
	{
		Edit(eField.Username, mUsername, TouchScreenKeyboardType.Default, false);
	}

	private void GuiEmail()
	{
		Edit(eField.Email, mEmail, TouchScreenKeyboardType.EmailAddress, false);
	}

	private void GuiPassword()
	{
		Edit(eField.Password, mPassword, TouchScreenKeyboardType.Default, true);
	}

	private void GuiSave()
	{
		FormPopupThinking.Show("Saving...");
		MaltApi.Instance.UpdateAccountInfo(mUsername, mEmail, mPassword, CbMaltAccountSaved, CbMaltAccountError);
	}

	/// <summary>
	/// Signs out of Malt and Facebook and forgets the saved token, back to the account-type screen.
	/// </summary>
	private void GuiSignOut()
	{
		MaltApi.Instance.Logout();
		MaltPlugins.Facebook.Logout();
		PlayerPrefs.DeleteKey(Config.PLAYER_PREFS_MALT_TOKEN);
		PlayerPrefs.Save();

		Hide();
		FormAccType.Show(0.0f);
	}

	// Callbacks ===============================================================

	/// <summary>
	/// A new email or password signs in again with a new user token, which is saved in place of
	/// the old one.
	/// </summary>
	private void CbMaltAccountSaved()
	{
		PlayerPrefs.SetString(Config.PLAYER_PREFS_MALT_TOKEN, MaltApi.Instance.user_token);
		PlayerPrefs.Save();

		mPassword = string.Empty;
		ShowFields();
		FormPopupThinking.Hide();
		FormPopupOK.Show("Account saved.", "OK", null);
	}

	private void CbMaltAccountError(string inMessage)
	{
		FormPopupThinking.Hide();
		FormPopupOK.Show(inMessage, "OK", null);
	}
}
