using UnityEngine;
using System.Collections;

public class FacebookItem : MonoBehaviour
{
	public enum eListPos
	{
		Top,
		Middle,
		Bottom,
	}
	
	public Renderer Icon;
	public TextMesh TextName;
	public GameObject[] Backs;
	public bool IsBig;
	
	private Malt.FBUser	mFacebookUser;

	//--------------------------------------------------
	public Malt.FBUser FacebookUser
	{
		get { return mFacebookUser; }
	}
	
	//--------------
	public void Setup(Malt.FBUser inFacebookUser, int inListIndex, int inListRange)
	{
		mFacebookUser		= inFacebookUser;

		TextName.text		= IsBig ? mFacebookUser.first_name + "\n" + mFacebookUser.last_name : mFacebookUser.name;
	}
	
	//------------
	public void DownloadPic()
	{
		if(mFacebookUser.GetType() == typeof(Malt.FacebookUser))
		{
			StartCoroutine(PhotoUserActive((Malt.FacebookUser)mFacebookUser));
		}
		else if(mFacebookUser.GetType() == typeof(Malt.FacebookUserInvitable))
		{
			StartCoroutine(PhotoUserInvitable((Malt.FacebookUserInvitable)mFacebookUser));
		}
	}
	
	//------------------------------------------------------ 
	// With this function you receive the profile picture from the user
	public IEnumerator PhotoUserActive(Malt.FacebookUser theUser) 
	{
		// Check if we already have to downloaded picture
		Texture theFacebookPic = FacebookCache.GetPic(theUser.IDFacebook);
		// Unity's bool conversion treats a destroyed cached texture as absent and downloads again.
		if (theFacebookPic)
		{
			SetPic(theFacebookPic);
		}
		else
		{
			// The URL is read from the item's stored user, the same object passed in by
			// DownloadPic.
			string thePicURL = mFacebookUser.picture.url;

			// Start a download of the given URL
			WWW thePicWWW = new WWW (thePicURL);
			// Wait for download to complete
			yield return thePicWWW;
	
			SetPic(thePicWWW.texture);
			
			// Cache image, unless the download failed, so it is fetched again next time
			if (thePicWWW.error == null)
				FacebookCache.AddPic(theUser.IDFacebook, thePicWWW.texture);
		}
	}
	
	//------------------------------------------------------ 
	// With this function you receive the profile picture from the user
	public IEnumerator PhotoUserInvitable(Malt.FacebookUserInvitable theUser) 
	{
		// Check if we already have to downloaded picture
		Texture theFacebookPic = FacebookCache.GetPic(theUser.requestid);
		if (theFacebookPic)
		{
			SetPic(theFacebookPic);
		}
		else
		{
			string thePicURL = mFacebookUser.picture.url;
			
			// Start a download of the given URL
			WWW thePicWWW = new WWW(thePicURL);
			// Wait for download to complete
			yield return thePicWWW;

			SetPic(thePicWWW.texture);
			
			// Cache image, unless the download failed, so it is fetched again next time
			if (thePicWWW.error == null)
				FacebookCache.AddPic(theUser.requestid, thePicWWW.texture);
		}
	}
	
	//------------------------------------------------------ 
	public void SetPic(Texture inTexture)
	{
		Icon.material.mainTexture = inTexture;
		
		// Fades the icon to full alpha over half a second once any picture is set.
		iTween.FadeTo(Icon.gameObject, 1, 0.5f);
	}

	//---
	private void ButtonDown()
	{
		// Greys every back plate. Nothing in this class restores the colour.
		for (int i = 0; i < Backs.Length; ++i) 
		{
			Backs[i].renderer.material.color = Color.gray;
		}
	}
}
