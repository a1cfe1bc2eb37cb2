/*
 * Holds downloaded profile pictures in a process-wide static list keyed by a user ID string.
 * GetPic scans linearly and returns the first matching texture, or null when none matches. AddPic
 * appends without checking, so a repeated ID adds a second entry that GetPic never reaches.
 */
using UnityEngine;
using System.Collections.Generic;

public class FacebookCache
{
	private struct FacebookPic
	{
		public string UserID;
		public Texture UserPic;
	}
	
	//-------------------------------------------------------------
	private static List<FacebookPic> mUserPics = new List<FacebookPic>();


	//-------------------------------------------------------------
	public static Texture GetPic(string inUserID)
	{
		// Get image for request
		for (int i = 0; i < mUserPics.Count; ++i) 
		{
			FacebookPic theFacebookPic = mUserPics[i];
			if (theFacebookPic.UserID == inUserID)
			{
				return mUserPics[i].UserPic;
			}
		}
		return null;
	}
	
	//-------------------------------------------------------------
	public static void AddPic(string inUserID, Texture inTexture)
	{
		FacebookPic theFacebookPic = new FacebookPic();
		theFacebookPic.UserID = inUserID;
		theFacebookPic.UserPic = inTexture;
		mUserPics.Add(theFacebookPic);
	}
}
