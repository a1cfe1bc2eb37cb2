/*
 * Shows one leaderboard row: the name and rank from a RankedUser, plus a row of stars whose
 * dimming depends on games played. DisplayStars sorts the count into five bands, and SetStars dims
 * that many leading stars and lights the rest.
 */
using UnityEngine;

public class FacebookRank : MonoBehaviour
{
	public enum eListPos
	{
		Top,
		Middle,
		Bottom,
	}
	
	public const int LEVEL_PLATINUM = 99;
	public const int LEVEL_GOLD = 74;
	public const int LEVEL_SILVER = 49;
	public const int LEVEL_BRONZE = 24;

	public Renderer Icon;
	public TextMesh TextName;
	public TextMesh TextRank;
	public TextMesh TextPoints;
	
	public GameObject[] theStars;
		
	private RankedUser mRankedUser;

	//--------------------------------------------------
	public RankedUser RankedUser
	{
		get { return mRankedUser; }
	}
	
	//--------------
	public void Setup(RankedUser inRankedUser, int inListIndex, int inListRange, int nGamesPlayed)
	{
		mRankedUser			= inRankedUser;

		TextName.text		= 	inRankedUser.sUsername;
		TextRank.text		= 	inRankedUser.nRank.ToString();
		DisplayStars(nGamesPlayed);
	}
	//--------------
	private void DisplayStars(int nGamesPlayed)
	{
		// The comparisons are strict: 100 or more games dims none, 75-99 one, 50-74 two, 25-49
		// three, and 24 or fewer four; for example, 60 games gives SetStars(2).
		if (nGamesPlayed > LEVEL_PLATINUM)
		{
			SetStars(0);
		} 
		else if (nGamesPlayed > LEVEL_GOLD)
		{
			SetStars(1);
		}
		else if (nGamesPlayed > LEVEL_SILVER)
		{
			SetStars(2);
		}
		else if (nGamesPlayed > LEVEL_BRONZE)
		{
			SetStars(3);
		}
		else 
		{
			SetStars(4);
		}
	}
	//--------------
	private void SetStars(int nStarAmount)
	{
		for (int i = 0; i < theStars.Length; i++)
		{
			// Only each star's first child is recolored: leading stars turn grey at alpha 100/255,
			// and the later ones turn opaque white.
			if (i < nStarAmount)
			{
				theStars[i].transform.GetChild(0).renderer.material.SetColor("_Color", new Color(120f / 255f, 120f / 255f, 120f / 255f, 100f / 255f));
			}
			else
			{
				theStars[i].transform.GetChild(0).renderer.material.SetColor("_Color", new Color(1f, 1f, 1f, 1f));	
			}
		}
	}
}
