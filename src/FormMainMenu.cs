/*
 * Drives the main menu's game list. Start restores the IDs of games the player has hidden. Each
 * show either fetches the game list from the Malt API or reshows the existing items. A fetch
 * happens when forced, when mForceResyncFlag is set, or when more than REFRESH_MIN_DELAY seconds
 * have passed since the last successful fetch. Fetched games and local save files are sorted into
 * my-turn, their-turn and completed sections, laid out as GameItem prefabs down from ListPivot,
 * and the scroller's collider and bounds are sized to fit. Remote notifications trigger a silent
 * refetch into shadow lists, which replaces the shown lists only when counts or chat lengths
 * differ. Seat data carried on fetched games is credited as points and coins, then cleared on the
 * server.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Gui;
using MiniJSON;
using Obderex;
using UnityEngine;
using Malt;
using static Malt.MaltPlugins;
using Obderex.NetUtils;


/// <summary>
/// A single scene instance, published through the static mInstance, so that other forms can call
/// the static Show, Hide and GetVisible.
/// </summary>
public class FormMainMenu : MonoBehaviour
{
	/// <summary>
	/// These gaps, in world units, are used by SetupListItems as it walks a y cursor down from
	/// ListPivot: once at the top, once before each section header, and once after each item.
	/// </summary>
	private static float LIST_PADDING_TOP = 1.2f;
	private static float LIST_PADDING_SECTION = 0.4f;
	private static float LIST_PADDING_ITEM = 0.03f;
	private static float LIST_SCROLL_MAX_OFFSET = 6.25f;
	/// <summary>
	/// A plain show refetches only after this many seconds since the last successful fetch; a
	/// forced show or mForceResyncFlag skips the wait.
	/// </summary>
	private static float REFRESH_MIN_DELAY = 30.0f;

	/// <summary>
	/// This PlayerPrefs key holds the hidden game IDs as one space-separated string. Start reads it
	/// and GuiDeleteItem rewrites it.
	/// </summary>
	private static string PLAYER_PREFS_HIDDEN = "HiddenGames";


    // GUI
    public GameObject Anim;
    /// <summary>
    /// SetupListItems and GuiDeleteItem resize this scroller's BoxCollider to span the list, and
    /// its BoundPosMax.y caps how far the list can scroll.
    /// </summary>
    public UITouch Scroller;
    public Transform ListPivot;
    /// <summary>
    /// Each section header is activated only while its section has items, and its child items hide
    /// with it.
    /// </summary>
    public GameObject MyMoveRoot;
    public GameObject TheirMoveRoot;
    public GameObject CompletedRoot;
    /// <summary>
    /// Captured in Start and restored at the start of each DoShow, so the list always opens
    /// scrolled to the top.
    /// </summary>
    private Vector3 ScrollerInitPos;
    /// <summary>
    /// GuiScrollDown sets this on touch-down and GuiGameUp reads it, so releasing a drag over an
    /// item does not open that game.
    /// </summary>
    private bool mAllowGameClick = false;

    // Logic
    public static FormMainMenu mInstance;
    /// <summary>
    /// True while a games request is in flight. It blocks Refresh from starting another request and
    /// stops OnApplicationPause from reshowing. Both the success and the error callbacks clear it.
    /// </summary>
    private bool mRefreshingGames = false;
    /// <summary>
    /// These three lists hold the server games currently shown; index order matches item layout
    /// after SetupListItems sorts them.
    /// </summary>
    private List<GameNode> mGamesMyTurn = new List<GameNode>();
    private List<GameNode> mGamesTheirTurn = new List<GameNode>();
    private List<GameNode> mGamesCompleted = new List<GameNode>();
    /// <summary>
    /// Every instantiated GameItem across all sections, in layout order. SetupListItems destroys
    /// and rebuilds them all.
    /// </summary>
    private List<GameItem> mGamesItems = new List<GameItem>();
    /// <summary>
    /// Shadow lists filled by a silent refresh and compared against the shown lists before
    /// replacing them.
    /// </summary>
    private List<GameNode> mRefreshMyTurn = new List<GameNode>();
    private List<GameNode> mRefreshTheirTurn = new List<GameNode>();
    private List<GameNode> mRefreshCompleted = new List<GameNode>();
    private List<string> mHiddenGames = new List<string>();
	/// <summary>
	/// Starts at a time far in the past, so the first DoShow always finds more than
	/// REFRESH_MIN_DELAY seconds elapsed and fetches.
	/// </summary>
	private DateTime mDateLastGamesSync = DateTime.FromFileTime (0);
	/// <summary>
	/// AddGame adds coins found in seat data here, and RewardCoins pays them into PlayerPrefs and
	/// resets this to zero.
	/// </summary>
	private int mCoinsToReward;
	/// <summary>
	/// Set by SetResyncFlag and by every remote notification. It makes the next DoShow fetch
	/// regardless of elapsed time, and is cleared once that fetch is sent.
	/// </summary>
	private bool mForceResyncFlag = false;
    private List<FacebookUser> mFbFriends = new List<FacebookUser>();
    private int mFbUserIndex = 0;
    private List<RankedUser> mRankedUsers = new List<RankedUser>();
    private static float GAMES_RETAINMENT_PERIOD = 30.0f;
    /// <summary>
    /// The page size passed to both the visible fetch and the silent refresh.
    /// </summary>
    private static int GAMES_REQUEST_AMOUNT = 50;



    public int              NumGamesMyTurn      { get { return mGamesMyTurn.Count; } }
    /// <summary>
    /// Returns the first my-turn game, which SetupListItems sorts as the oldest LastTurn. It throws
    /// when the list is empty, so check NumGamesMyTurn first.
    /// </summary>
    public GameNode         NextGameMyTurn      { get { return mGamesMyTurn[0]; } }

    // Unity Methods ===========================================================
    private void Start ()
    {
        // Assigned before Hide, because Hide acts only through a non-null mInstance.
        mInstance = this;
        
        Hide ();
        
        ScrollerInitPos = Scroller.transform.position;

        string theHiddenGames = PlayerPrefs.GetString(PLAYER_PREFS_HIDDEN, string.Empty);
        if (theHiddenGames.Length > 0)
        {
            // RemoveEmptyEntries tolerates repeated spaces; for example "a  b" yields the two IDs
            // "a" and "b".
            string[] theSavedHiddenGames = theHiddenGames.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            
            for (int i = 0; i < theSavedHiddenGames.Length; ++i)
            {
                mHiddenGames.Add(theSavedHiddenGames[i]);
            }
        }
    }
    private void OnDestroy ()
    {
        mInstance = null;
    }
    private void OnApplicationPause (bool inPaused)
    {
		if (mInstance)
		{
			// On resume, DoShow(false) refetches only if the flag is set or the delay has passed;
			// otherwise it reshows the current items. It is skipped while a request is still
			// outstanding.
			if (!inPaused && !mRefreshingGames)
			{
				DoShow(false);
			}
			
			if (inPaused)
			{
				AdBanner.Hide ();
			}
			
			if (!inPaused)
			{
				// Clears any scroll state left from before the pause.
				Scroller.Reset ();
			}
		}
    }

    public static bool GetVisible ()
    {
		return mInstance && mInstance.gameObject.activeSelf;
    }
    
    /// <summary>
    /// The object is activated before DoShow because SetupListItems returns early on an inactive
    /// object. A nonzero inOffsetX slides the menu in from that x position.
    /// </summary>
    public static void Show (bool inForceSync, float inOffsetX = 0.0f)
    {
		if (mInstance)
		{
			mInstance.gameObject.SetActive (true);
			mInstance.DoShow (inForceSync, inOffsetX);
		}
    }
    /// <summary>
    /// DoHide runs while the object is still active, then the object is deactivated.
    /// </summary>
    public static void Hide ()
    {
		if (mInstance)
		{
			mInstance.DoHide ();
			mInstance.gameObject.SetActive (false);
		}
    }
    private void DoShow (bool inForceSync, float inOffsetX = 0.0f)
    {
        Scroller.transform.position = ScrollerInitPos;

        BoxMiUp.Instance.StartNewGame (null);
		
        // Animate in if necessary
		if (inOffsetX != 0.0f)
		{
            Vector3 theStartPos = Anim.transform.position;
            theStartPos.x = inOffsetX;
            // MoveFrom animates Anim from the offset x back to its current position over 0.5 s,
            // then sends CleanupMemory to this object.
            iTween.MoveFrom (Anim, iTween.Hash ("position", theStartPos, "time", 0.5f, "oncomplete", "CleanupMemory", "oncompletetarget", gameObject));
		}

        TimeSpan theLastSyncDelta = DateTime.Now.Subtract(mDateLastGamesSync);
        // For example, with the last fetch 40 s ago (more than 30) the list is rebuilt and
        // fetched; at 10 s ago with no force or flag, the else branch only reshows.
        if (inForceSync || mForceResyncFlag || theLastSyncDelta.TotalSeconds > REFRESH_MIN_DELAY)
        {
			// Clean up any leftover game items
			foreach (GameItem theItem in mGamesItems)
			{
                // DestroyImmediate removes the old items before the new layout is measured and
                // built.
                GameObject.DestroyImmediate(theItem.gameObject);
			}

            mGamesItems.Clear();
            mGamesMyTurn.Clear();
            mGamesTheirTurn.Clear();
            mGamesCompleted.Clear();
            mGamesItems.Clear();

            mRefreshMyTurn.Clear();
            mRefreshTheirTurn.Clear();
            mRefreshCompleted.Clear();
			
            // Show the UI now
            SetupListItems ();
			
			// Get the game list
            if (BoxMiUp.Instance.CurrentGame.CurrentUserID != GameBox.UNASSIGNED_ID)
            {
    			FormPopupThinking.Show ("Getting Games...");
                mRefreshingGames = true;
    			// Success goes to CbMaltGamesList. Failure goes to CbMaltError, which shows the
    			// message and offers a forced reshow.
    			MaltApi.Instance.Get<ResourceList<Game>>(
                    "games",
				    new GameListRequest(GAMES_REQUEST_AMOUNT, null, null, null, "INVITED,TAKEN"),
				    CbMaltGamesList,
				    CbMaltError);
                mForceResyncFlag = false;
            }
		}
		else
		{
			// Without a fetch, local saves are still recounted because files can change between
			// shows, so header visibility stays correct while existing items are only reshown.
			string[] theLocalSaves = GameBox.GetLocalSaveFiles();
			int theLocalCompleteCount = 0;
			
			for (int i = 0; i < theLocalSaves.Length; ++i)
			{
				if (GameBox.IsLocalGameComplete(theLocalSaves[i]))
				{
					++theLocalCompleteCount;
				}
			}
			
            // For example, 2 server my-turn games plus 3 local saves with 1 complete gives 4
            // my-turn entries, and the completed count gains 1.
            int theGameCountMyTurn = mGamesMyTurn.Count + (theLocalSaves.Length - theLocalCompleteCount);
            int theGameCountCompleted = mGamesCompleted.Count + theLocalCompleteCount;
         
			MyMoveRoot.SetActive(theGameCountMyTurn > 0);
			TheirMoveRoot.SetActive(mGamesTheirTurn.Count > 0);
			CompletedRoot.SetActive(theGameCountCompleted > 0);
			
			for (int i = 0; i < mGamesItems.Count; ++i)
			{
				mGamesItems[i].Reshow();
			}
		}

        // Clearing all subscriptions before subscribing keeps repeated shows from stacking
        // duplicate notification handlers.
        MaltPlugins.Notifications.UnsubscribeAll();
		MaltPlugins.Notifications.Subscribe(CbMaltRemoteNotificationEvent);
		
		// Show ad banner
        if (PlayerPrefs.GetInt("AdsDisabled", 0) == 0)
        {
			AdBanner.Show (this);
        }
        
		// For performance reasons, delay this memory cleanup if we're already animating. 
		if (inOffsetX == 0.0f)
			Resources.UnloadUnusedAssets ();
		
        UserData.SaveWonGameCount();
    }

    private void DoHide ()
    {
        // For safety
        Scroller.DestroyTouchTransform();

        AdBanner.Hide ();
    }
            
	// Private Methods ============================================================

    private void CleanupMemory ()
    {
        // This clean up really helps with frame rate spikes
        Resources.UnloadUnusedAssets ();
    }
    public void SetResyncFlag()
    {
        // Deferred: the next DoShow will fetch even inside REFRESH_MIN_DELAY.
        mForceResyncFlag = true;
    }


	/// <summary>
	/// Rebuilds every item in layout order: server my-turn games, then incomplete local saves, then
	/// their-turn games, then server completed games followed by complete local saves. A y cursor
	/// moves down from ListPivot past headers, items and padding. The final cursor sizes the
	/// scroller; afterwards the method sets the alert count, starts picture loads and pays pending
	/// coins.
	/// </summary>
	private void SetupListItems ()
	{
        // Show activates the object before DoShow, so this guard only skips builds triggered while
        // the menu is hidden, such as a callback arriving after Hide.
        if (!gameObject.active)
            return;
			
		// Clean up any leftover game items
		foreach (GameItem theItem in mGamesItems)
		{
            GameObject.DestroyImmediate(theItem.gameObject);
		}
        mGamesItems.Clear();

		
        string[] theFiles = GameBox.GetLocalSaveFiles();
        // Completion flags are read once per file so that both sections below can pick incomplete
        // or complete files without rereading them.
        bool[] theFilesCompleted = new bool[theFiles.Length];
		int theFilesCompletedCount = 0;
        for (int i = 0; i < theFiles.Length; ++i)
        {
            theFilesCompleted[i] = GameBox.IsLocalGameComplete(theFiles[i]);
			
			if (theFilesCompleted[i])
			{
				++theFilesCompletedCount;
			}
        }

		int theMyTurnCount = mGamesMyTurn.Count + (theFiles.Length - theFilesCompletedCount);
		int theCompletedCount = mGamesCompleted.Count + theFilesCompletedCount;
			
        // Now we setup the list items
        mGamesMyTurn.Sort(delegate(GameNode n1, GameNode n2) { return n1.LastTurn.CompareTo(n2.LastTurn); });
        mGamesTheirTurn.Sort(delegate(GameNode n1, GameNode n2) { return -n1.LastTurn.CompareTo(n2.LastTurn); });
        mGamesCompleted.Sort(delegate(GameNode n1, GameNode n2) { return -n1.LastTurn.CompareTo(n2.LastTurn); });
		
		MyMoveRoot.SetActive(theMyTurnCount > 0);
		TheirMoveRoot.SetActive(mGamesTheirTurn.Count > 0);
		CompletedRoot.SetActive(theCompletedCount > 0);
		
        Vector3 thePos = ListPivot.position;
        thePos.y -= LIST_PADDING_TOP;
        
        if (theMyTurnCount > 0)
        {
            thePos.y -= LIST_PADDING_SECTION;
            MyMoveRoot.transform.position = thePos;
            // The header's height, measured from its meshes, moves the cursor below it before the
            // first item is placed.
            thePos.y -= GetHierarchySizeY(MyMoveRoot);
            
			int theCurrentFilesLocal = 0;
            for (int i = 0; i < theMyTurnCount; ++i)
            {
                GameObject inst = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/FormMainMenu/GameItem"), thePos, Quaternion.identity);
                GameItem item = inst.GetComponent<GameItem>();
				
				// Indices below the server count take server games; the remaining indices take
				// local saves.
				if (i < mGamesMyTurn.Count)
				{
                    item.Setup(mGamesMyTurn[i], i, theMyTurnCount);
				}
				else
				{
					// Find the next local save with an incomplete file
					for (int j = theCurrentFilesLocal; j < theFilesCompleted.Length; ++j)
					{
						if (!theFilesCompleted[j])
						{
							theCurrentFilesLocal = j;
							break;
						}
					}

					item.Setup(theFiles[theCurrentFilesLocal], i, theMyTurnCount);
					++theCurrentFilesLocal;
				}
				
				// Parenting under the section header lets deactivating that header hide its items
				// too.
				inst.transform.parent = MyMoveRoot.transform;
				thePos.y -= GetHierarchySizeY(inst);
                
				mGamesItems.Add(item);
				thePos.y -= LIST_PADDING_ITEM;
            }
        }

        if (mGamesTheirTurn.Count > 0)
        {
            thePos.y -= LIST_PADDING_SECTION;
            TheirMoveRoot.transform.position = thePos;
            thePos.y -= GetHierarchySizeY(TheirMoveRoot);
            
            for (int i = 0; i < mGamesTheirTurn.Count; ++i)
            {
                GameObject inst = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/FormMainMenu/GameItem"), thePos, Quaternion.identity);
                GameItem item = inst.GetComponent<GameItem>();
                item.Setup(mGamesTheirTurn[i], i, mGamesTheirTurn.Count);
                inst.transform.parent = TheirMoveRoot.transform;
                thePos.y -= GetHierarchySizeY(inst);
                
				mGamesItems.Add(item);
				thePos.y -= LIST_PADDING_ITEM;
            }
        }
        
        if (theCompletedCount > 0)
        {
            thePos.y -= LIST_PADDING_SECTION;
            CompletedRoot.transform.position = thePos;
            thePos.y -= GetHierarchySizeY(CompletedRoot);

			int theCurrentFilesLocal = 0;
            for (int i = 0; i < theCompletedCount; ++i)
            {
                GameObject inst = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/FormMainMenu/GameItem"), thePos, Quaternion.identity);
                GameItem item = inst.GetComponent<GameItem>();
				
				if (i < mGamesCompleted.Count)
				{
                    item.Setup(mGamesCompleted[i], i, mGamesCompleted.Count);
				}
				else
				{
					// Find the next local save with a complete file
					for (int j = theCurrentFilesLocal; j < theFilesCompleted.Length; ++j)
					{
						// Same scan as the my-turn section, but this one picks only complete
						// files.
						if (theFilesCompleted[j])
						{
							theCurrentFilesLocal = j;
							break;
						}
					}

					item.Setup(theFiles[theCurrentFilesLocal], i, theCompletedCount);
					++theCurrentFilesLocal;
				}
				
                inst.transform.parent = CompletedRoot.transform;
                thePos.y -= GetHierarchySizeY(inst);
                
                // Only completed entries show the delete button.
                item.BnDeleteMobile.SetActive(true);
                
				mGamesItems.Add(item);
				thePos.y -= LIST_PADDING_ITEM;
            }
        }

        // The collider spans from ListPivot down to the final cursor. With the pivot at y 0 and
        // the cursor at -10, the size is 10 and the center is the midpoint -5, offset by the
        // scroller's own y.
        BoxCollider theCollider = (BoxCollider)Scroller.collider;
        Vector3 theSize = theCollider.size;
        theSize.y = ListPivot.position.y - thePos.y;
        theCollider.size = theSize;
        Vector3 theCenter = theCollider.center;
        theCenter.y = (ListPivot.position.y + thePos.y)*0.5f - Scroller.transform.position.y;
        theCollider.center = theCenter;
		
		// Scroll range is the list height beyond LIST_SCROLL_MAX_OFFSET, 0.75 more while ads show,
		// floored just above zero. Without ads, a 10-unit list scrolls 3.75, and a list shorter
		// than 6.25 cannot scroll.
		float theMaxPos = theSize.y - LIST_SCROLL_MAX_OFFSET;
        if (PlayerPrefs.GetInt("AdsDisabled", 0) == 0)
        {
            theMaxPos += 0.75f;
        }
		Scroller.BoundPosMax.y = Mathf.Max (theMaxPos, 0.0001f);
		Scroller.Reset ();

        // The alert badge counts server my-turn games only, not local saves.
        Notifications.SetAlertCount(mGamesMyTurn.Count);
		
		// Set game pictures:
		List<string> theSkipList = new List<string>();
		for (int i = 0; i < mGamesItems.Count; ++i)
		{
			// Local-save items carry no Game and get no picture.
			if (mGamesItems[i].Game == null)
				continue;
			
			Seat theMySeat = mGamesItems[i].Game.MaltGame.seats[0];
			Seat theOpponentSeat = mGamesItems[i].Game.MaltGame.seats[1];
            // A seat still OPEN has no opponent yet, so there is no picture to fetch.
            if (theOpponentSeat.state == "OPEN")
                continue;
			string theFbID = theMySeat.user.user_id != MaltApi.Instance.me.user_id ? theMySeat.user.user_id : theOpponentSeat.user.user_id;
			string theGameID = mGamesItems[i].Game.MaltGame.game_id;
			// The chosen user is whichever of the first two seats is not the signed-in user:
			// seats[0] unless that is me, else seats[1].
			User theFbUser = theMySeat.user.user_id != MaltApi.Instance.me.user_id ? theMySeat.user : theOpponentSeat.user;
            DownloadUserPic (theFbUser, mGamesItems [i].Icon);
		}

        // Coins that AddGame collected during the fetch are paid out only after the list is built.
        RewardCoins();
    }

	/// <summary>
	/// After the download, the item is found again by game ID because mGamesItems may have been
	/// rebuilt meanwhile. If no item matches, index ends equal to Count and nothing is set.
	/// </summary>
	private IEnumerator DownloadAndSet (string url, string gameid)
	{
		WWW www = new WWW (url);
		yield return www;
		
		int index = 0;
		while (index < mGamesItems.Count)
		{
			if (mGamesItems[index].Game != null && mGamesItems[index].Game.MaltGame.game_id == gameid)
				break;
			++index;
		}
		if (mGamesItems.Count > index)
			mGamesItems[index].SetPic (www.textureNonReadable);
	}
	
	/// <summary>
	/// For each server item not in skip, this uses the cached picture of the opponent's Facebook ID
	/// when present. Otherwise it downloads the picture, applies it if the item index still exists
	/// after the yield, and caches it.
	/// </summary>
	private IEnumerator DownloadFacebookPics (List<string> skip)
	{
		for (int i = 0; i < mGamesItems.Count; ++i)
		{
			if (mGamesItems[i].Game == null || skip.Contains (mGamesItems[i].Game.MaltGame.game_id))
				continue;
			
			string theFacebookID = FormGameHud.GetOpponentFacebookID(mGamesItems[i].Game.MaltGame);
			if (theFacebookID.Length > 0)
			{
				
				Texture theFacebookPic = FacebookCache.GetPic (theFacebookID);
				if (theFacebookPic)
				{
					mGamesItems[i].SetPic (theFacebookPic);
				}
				else
				{
					string thePicURL = "https://graph.facebook.com/" + theFacebookID + "/picture?width=128&height=128";
					WWW theWWW = new WWW (thePicURL);
					yield return theWWW;
					
					if (i < mGamesItems.Count)
					{
						mGamesItems[i].SetPic (theWWW.texture);
					}
					
					FacebookCache.AddPic (theFacebookID, theWWW.texture);
				}
			}
		}
	}

	/// <summary>
	/// First tries the account photo. Only on that call's error does it fall back to the Facebook
	/// coroutine, which runs on mInstance, so a menu instance must exist at that point.
	/// </summary>
	public static void DownloadUserPic (User user, Renderer r)
    {
        string id = user.user_id;
        FormAccManagement.TryGetUserPhoto (id, r, null, (HttpError e) =>
        {
            mInstance.StartCoroutine(mInstance.IDownloadUserPic(user, r));
            return;
        });
	}

    /// <summary>
    /// Checks the cache by facebook_id first. Otherwise it downloads a 128-pixel square Graph
    /// picture and applies and caches it only when the download reports no error.
    /// </summary>
    private IEnumerator IDownloadUserPic(User user, Renderer r)
    {
        Texture theFacebookPic = FacebookCache.GetPic(user.facebook_id);
        if (theFacebookPic)
        {
            Helper.SquareScaleMaterial(r.material, (Texture2D)theFacebookPic);
        }
        else
        {
            string thePicURL = "https://graph.facebook.com/" + user.facebook_id + "/picture?width=128&height=128";
            WWW theWWW = new WWW(thePicURL);
            yield return theWWW;

            if (string.IsNullOrEmpty(theWWW.error))
            {
                Helper.SquareScaleMaterial(r.material, theWWW.texture);
                FacebookCache.AddPic(user.facebook_id, theWWW.texture);
            }
        }
    }

    /// <summary>
    /// Returns the vertical extent of the union of all active child MeshRenderer bounds in world
    /// space. With no meshes, the result is negative infinity.
    /// </summary>
    private float GetHierarchySizeY (GameObject inGO)
    {
        float theMax = float.NegativeInfinity, theMin = float.PositiveInfinity;
        MeshRenderer[] theMeshes = inGO.GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer theMesh in theMeshes)
        {
            theMin = Mathf.Min(theMesh.bounds.min.y, theMin);
            theMax = Mathf.Max(theMesh.renderer.bounds.max.y, theMax);
        }
        return theMax - theMin;
    }

	/// <summary>
	/// Files a PLAYING game under my turn or their turn, and a COMPLETED game under completed, into
	/// either the shown lists or the refresh lists. Games in any other state are not listed, but
	/// their seat rewards are still processed below.
	/// </summary>
	private void AddGame (Game inGame, bool inRefresh = false)
	{
		if (inGame.state == "PLAYING")
		{
			if (FormGameHud.GetIsMyTurn (inGame))
			{
				if (inRefresh)
				{
					mRefreshMyTurn.Add (new GameNode (GameNode.eTurn.MyTurn, inGame));
				}
				else
				{
					mGamesMyTurn.Add (new GameNode (GameNode.eTurn.MyTurn, inGame));
				}
			}
			else
			{
				if (inRefresh)
				{
					mRefreshTheirTurn.Add (new GameNode (GameNode.eTurn.TheirTurn, inGame));
				}
				else
				{
					mGamesTheirTurn.Add (new GameNode (GameNode.eTurn.TheirTurn, inGame));
				}
			}
		}
        else if (inGame.state == "COMPLETED")
		{
			if (inRefresh)
			{
				mRefreshCompleted.Add (new GameNode (GameNode.eTurn.Completed, inGame));
			}
			else
			{
				mGamesCompleted.Add (new GameNode (GameNode.eTurn.Completed, inGame));
			}
		}

        // My seat is 0 when seats[0] holds the signed-in user, otherwise 1.
        int theMySeat = (inGame == null || inGame.seats[0].user.user_id == MaltApi.Instance.me.user_id) ? 0 : 1;
        if (theMySeat < inGame.seats.Count)
        {
            // The seat's data string is parsed as JSON. Points go into PlayerPrefs at once, while
            // coins wait for RewardCoins. The seat data is then overwritten with "{}" on the
            // server, so a later fetch finds no reward to credit again.
            HashtableObject theSeatData = new HashtableObject(Json.Deserialize(inGame.seats[theMySeat].data));
            int thePoints = theSeatData.GetInt("points", 0);
            int theCoins = theSeatData.GetInt("coins", 0);

            if(thePoints > 0 || theCoins > 0)
            {
                if (thePoints > 0)
                {
                    PlayerPrefs.SetInt("Points", PlayerPrefs.GetInt("Points", 0) + thePoints);
                }
                if (theCoins > 0)
                {
                    mCoinsToReward += theCoins;
                }

                SeatUpdateRequest theReq = new SeatUpdateRequest();
                theReq.data = "{}";
                MaltApi.Instance.Put("seats", inGame.seats[theMySeat].seat_id, theReq, CbMaltSuccessNothing, CbMaltError);
            }
        }

	}

    /// <summary>
    /// Moves the node to their turn only if it was in my turn. It does not relayout; the next build
    /// reflects the change.
    /// </summary>
    public void TakeTurn (GameNode inGameNode)
    {
        if (mGamesMyTurn.Remove(inGameNode))
        {
            mGamesTheirTurn.Add(inGameNode);
        }
    }
    /// <summary>
    /// Returns the uppercase first character, or 'X' for null, empty or anything outside A to Z.
    /// For example, "bob" gives 'B' and "7up" gives 'X'.
    /// </summary>
    public static char GetUsernameChar (string inString)
    {
		// Username
		char theFirstChar = 'X';
		if (inString != null && inString.Length > 0)
		{
			theFirstChar = inString[0].ToString().ToUpper()[0];
			if (theFirstChar < 'A' || theFirstChar > 'Z')
			{
				theFirstChar = 'X';
			}
		}
        return theFirstChar;
    }

    // GUI Callbacks ========================================================

	private void GuiPlus ()
	{
		Hide ();
		FormGameShapeSelect.Show (6.0f);
	}
	private void GuiSettings ()
    {
        Hide ();
        FormAccManagement.Show (6.0f);
    }

    private void GuiRank ()
    {
        // Rankings need a signed-in user; otherwise the player is offered the login form.
        if (MaltApi.Instance.me == null)
        {
            FormPopupYesNo.Show("You must be logged in to view player rankings. Would you like to log in?", "Yes", "No", GuiLoginPopupCallback);
            return;
        }        

        FormPopupThinking.Show("Cacluating Rank...");
        HttpRequest theRankRequest = HttpRequest.Create("http://game-ranks.example/PHP/RANK.php"); 
        if (theRankRequest != null)
        {
            Debug.Log("Request Not Null");
            theRankRequest.method = HttpRequest.HttpMethod.GET;
            // A GET with the user ID and app ID. The response goes to CbMaltFacebookRank, and
            // errors close the popup and this menu.
            theRankRequest.data.Add("IDuser", MaltApi.Instance.me.user_id);
            theRankRequest.data.Add("IDapp", UserData.ID_APP);

            theRankRequest.Send(CbMaltFacebookRank, CbMaltRankedUserError);
        }
        else
        {
            Debug.Log("Request is NULL!!");
        }
        
    }

    private void GuiLoginPopupCallback(string response)
    {
        if (response == "Yes")
        {
            Hide();
            FormAccType.Show(0);
        }
        else
        {
            FormPopupYesNo.Hide();
        }
    }

    /// <summary>
    /// Parses a JSON array of objects with username, rank and private_data. private_data becomes
    /// the level, or 0 when empty. The method then opens the rank form with the result, including
    /// an empty list if parsing fails.
    /// </summary>
    private void CbMaltFacebookRank(string sResponse)
    {
        if (mRankedUsers == null)
        {
            Debug.Log("Ranked User Null");
            mRankedUsers = new List<RankedUser>();
        }
        if (mRankedUsers != null)
        {
            mRankedUsers.Clear();
        }
        

        List<object> ranks = Json.Deserialize(sResponse) as List<object>;
        if (ranks != null)
        {
            foreach (object entry in ranks)
            {
                Dictionary<string, object> userdata = (Dictionary<string, object>)entry;
                if (userdata != null)
                {
                    string sName    = userdata["username"].ToString();
                    int    rank     = Convert.ToInt32(userdata["rank"].ToString());
                    int    level    = 0;
                    if (!string.IsNullOrEmpty(Convert.ToString(userdata["private_data"])))
                    {
                        level = Convert.ToInt32(userdata["private_data"].ToString());
                    }
                    mRankedUsers.Add(new RankedUser(sName, level, rank));
                }
            }
            PutMeAtTop(ref mRankedUsers);
        }
        CbMaltShowRanks();
    }

    /// <summary>
    /// Treats the last entry as the current user, renames it "YOU" and moves it to the front; for
    /// example [A,B,me] becomes [YOU,A,B]. Through ref, the caller's field receives the new list.
    /// </summary>
    private void PutMeAtTop(ref List<RankedUser> list)
    {
        List<RankedUser> temp = new List<RankedUser>();
        temp.Add(list[list.Count - 1]);
        temp[0].sUsername = "YOU";
        list.RemoveAt(list.Count - 1);
        temp.AddRange(list);
        list = temp;
    }

    public void CbMaltRankedUserError(HttpError error)
    {
        FormPopupThinking.Hide();
        Hide();
    }

    private void CbMaltShowRanks()
    {
        FormPopupThinking.Hide();
        Hide();
        FormFacebookMyRank.Show(mRankedUsers, 6.0f);
    }

    private void GuiStore ()
    {
        Hide ();
        FormStore.Show (6.0f);
    }
    private void GuiHelp ()
	{
		Analytics.TrackEvent (Analytics.EVENT_TUTORIAL_MAINMENU, true, true, true);
        Hide ();
        FormSwipeTutorial.Show (6.0f);
		Handheld.PlayFullScreenMovie (string.Empty, Color.black, FullScreenMovieControlMode.CancelOnInput);
    }

    
    /// <summary>
    /// A tap counts as a click only when no touch transform is active or the scroll momentum is at
    /// most 0.01.
    /// </summary>
    private void GuiScrollDown ()
    {
        // If we're scrolling, we don't want to let people click on a game item
        mAllowGameClick = Scroller.GetTouchTransform() == null ||
						  Scroller.GetMomentumPos().magnitude <= 0.01f;
    }
    /// <summary>
    /// A local-save item loads from disk and opens the HUD at once. A server item with a filled
    /// second seat fetches the game with up to 1500 completed turns in ascending order, and
    /// PullDownTurnsDataSuccess opens the HUD. Anything else gets the no-opponent popup.
    /// </summary>
    private void GuiGameUp ()
    {
        if (mAllowGameClick == true)
        {
            GameItem item = Gui.Gui.FocusControl.GetComponent<GameItem>();
            if (item != null && item.SaveFile != null && item.SaveFile.Length > 0)
            {
                Debug.Log("Selected save file is: " + item.SaveFile);
                BoxMiUp.Instance.CurrentGame.LoadGameLocal(item.SaveFile);
				
                FormMainMenu.Hide();
                FormGameHud.Show(false,6.0f);
            }
            else if (item != null && item.Game.MaltGame.seats[1].state != "OPEN")
            {
                string theGameID = item.Game.MaltGame.game_id;
                // Set before the request so that PullDownTurnsDataSuccess can replace this node's
                // MaltGame with the fetched one.
                FormGameHud.mActiveGame = item.Game;

                //If clicked, pull down the game data and see if it has been completed
                Debug.Log(theGameID);

                // Just get the completed turns
                TurnListRequest theListRequest = new TurnListRequest(theGameID, "COMPLETED", null, 1500, null, "ASC", null);
                GameGetRequest theGameRequest = new GameGetRequest(theListRequest, null);
                MaltApi.Instance.Get<Game>("games/" + theGameID, theGameRequest, PullDownTurnsDataSuccess, CbMaltRefreshError);
                FormPopupThinking.Show("starting game");

            }
            else 
            {
                FormPopupOK.Show("Game does not have opponent yet","Okay", null);
            }
        }
    }
    private void GuiDeleteUp ()
    {
        // The delete button is a child of the item, so its parent carries the GameItem.
        GameItem item = Gui.Gui.FocusControl.parent.GetComponent<GameItem>();
        if (item)
        {
            GuiDeleteItem (item);
        }
    }
    private void GuiDeleteItem (GameItem inGameItem)
    {
        if (inGameItem)
        {
            float theItemSize = GetHierarchySizeY(inGameItem.gameObject);
            float theItemYPos = inGameItem.transform.position.y;
            Vector3 thePulledUpPos = ListPivot.position;
            thePulledUpPos.y = inGameItem.transform.position.y - theItemSize;
            
            // If this isn't a local game, move all lower items up
            bool theIsMaltGame = inGameItem.SaveFile == null || inGameItem.SaveFile.Length == 0;
            // For a server game, every item below the deleted one slides up by its height over
            // 0.12 s. Local-save items leave the others in place.
            if (theIsMaltGame)
            {
                for (int i = 0; i < mGamesItems.Count; ++i)
                {
                    if (mGamesItems[i].transform.position.y < theItemYPos)
                    {
                        iTween.MoveAdd (mGamesItems[i].gameObject, iTween.Hash ("y", theItemSize, "time", 0.12f, "easetype", iTween.EaseType.linear));
                        thePulledUpPos.y = Mathf.Min (thePulledUpPos.y, mGamesItems[i].transform.position.y - theItemSize);
                    }
                }
            }
            
            // Shrink away the doomed item
            iTween.ScaleTo (inGameItem.gameObject, iTween.Hash ("y", 0.0f, "time", 0.12f, "easetype", iTween.EaseType.linear, "oncomplete", "GuiDeleteDone", "oncompletetarget", gameObject, "oncompleteparams", inGameItem));
            
            // Remove the item from our list
            mGamesItems.Remove (inGameItem);

            // The amount the scroll area shrinks: the item's height, or the completed header's
            // height plus section padding when that header is hidden below.
            float theScrollSize = theItemSize;
            
            // If it's local, delete the file
            if (!theIsMaltGame)
            {
                if (inGameItem.SaveFile != null && inGameItem.SaveFile.Length > 0)
                    System.IO.File.Delete(inGameItem.SaveFile);
						
				string[] theLocalSaves = GameBox.GetLocalSaveFiles();
				
				int theGameCount = mGamesMyTurn.Count + (theLocalSaves != null ? theLocalSaves.Length : 0);
				
				if (theGameCount == 0)
				{
					MyMoveRoot.SetActive(false);
				}
            }
            else
            {
                mGamesCompleted.Remove(inGameItem.Game);
				
				// Complete local saves stay listed under the completed header too
				int theLocalCompleted = 0;
				// Complete local saves also sit under the completed header, so the header hides
				// only when both counts are zero.
				foreach (string theFile in GameBox.GetLocalSaveFiles())
				{
					if (GameBox.IsLocalGameComplete(theFile))
						++theLocalCompleted;
				}
				
                // If completed, hide the header if necessary
                if (mGamesCompleted.Count + theLocalCompleted == 0)
                {
                    theScrollSize = GetHierarchySizeY(CompletedRoot) + LIST_PADDING_SECTION;
                    CompletedRoot.SetActive(false);
                }
            }
            
            // Update the the scroller size
            BoxCollider theCollider = (BoxCollider)Scroller.collider;
            Vector3 theSize = theCollider.size;
            theSize.y -= theScrollSize;
            theCollider.size = theSize;
            Vector3 theCenter = theCollider.center;
            theCenter.y += theScrollSize*0.5f;
            theCollider.center = theCenter;
            Scroller.BoundPosMax.y = Mathf.Max (Scroller.BoundPosMax.y - theScrollSize, 0.0001f);

            // If the game is a malt game, add it to the hidden list
            // so it doesn't reshow next time we refresh
            if (inGameItem.Game != null)
            {
                Game theGame = inGameItem.Game.MaltGame;
                mHiddenGames.Add(theGame.game_id);
                                
                // Convert String list to single string and resave
                string theAllHiddenGames = mHiddenGames[0];
                for (int i = 1; i < mHiddenGames.Count; ++i)
                {
                    theAllHiddenGames += (" " + mHiddenGames[i]);
                }
                PlayerPrefs.SetString(PLAYER_PREFS_HIDDEN, theAllHiddenGames);
            }
        }
    }
	 
    private void GuiNudge ()
    {
        GameItem item = Gui.Gui.FocusControl.parent.GetComponent<GameItem>();
        if (item)
        {
            GuiNudge (item);
        }
    }
    /// <summary>
    /// The opponent is the seat that does not hold the signed-in user; the request posts a nudge
    /// notification to that user.
    /// </summary>
    private void GuiNudge (GameItem inGameItem)
    {
        if (inGameItem)
        {
			Analytics.TrackEvent (Analytics.EVENT_NUDGE, true, true, true);
			FormPopupThinking.Show ("Nudging...");
			
            Game theGame = inGameItem.Game.MaltGame;
            string theUsername = FormGameHud.GetUsername (MaltApi.Instance.me);
			int theOpponentSeat = theGame.seats[0].user.user_id == MaltApi.Instance.me.user_id ? 1 : 0;

            NotificationCreateRequest theRequest = new NotificationCreateRequest(theGame.game_id, theGame.seats[theOpponentSeat].user.user_id, "You were nudged!", theUsername + " nudged you to make your turn");
            MaltApi.Instance.Post ("notifications", theRequest, CbMaltNudgeSuccess, CbMaltError);
        }
    }

    private void CbMaltNudgeSuccess ()
    {
        FormPopupThinking.Hide ();
        FormPopupOK.Show ("Nudge Sent Successfully", "OK", null);
    }

    /// <summary>
    /// A forced Show after the error popup refetches the whole list.
    /// </summary>
    private void GuiReshowAfterMaltError (string inResponse)
    {
		Debug.Log ("GuiReshowAfterMaltError");
		Hide ();

		Show (true, 0.0f);
    }

    /// <summary>
    /// Matches by reference between each item's Game and the node, returning null when none
    /// matches.
    /// </summary>
    private GameItem GetGameItem (GameNode inGameNode)
    {
        for (int i = 0; i < mGamesItems.Count; ++i)
        {
            if (mGamesItems[i].Game == inGameNode)
            {
                return mGamesItems[i];
            }
        }
        return null;
    }
	
    // Callbacks ===============================================================

	private void GuiDeleteDone (GameItem inGameItem)
    {
        Destroy (inGameItem.gameObject);
    }

    // details
    public void CbMaltError(HttpError error)
    {
        FormPopupThinking.Hide();
        FormPopupOK.Show(error.message, "OK", GuiReshowAfterMaltError);
        mRefreshingGames = false;
    }

    private void CbMaltSuccessNothing ()
    {
    }

    /// <summary>
    /// A silent refresh starts only while the menu is visible and the notification type is one of
    /// the three listed. The flag is set in every case, so the next show refetches.
    /// </summary>
    private void CbMaltRemoteNotificationEvent (NotificationData inData)
    {
        if (FormMainMenu.GetVisible () && inData != null)
        {
            if (inData.type == "i" || inData.type == "at" || inData.type == "gc")
            {
                Refresh ();
            }
        }
        mForceResyncFlag = true;
    }

    /// <summary>
    /// Adds every game not in the hidden list to the shown lists and rebuilds. The sync time is
    /// recorded only here, so after a failed fetch the delay check keeps allowing a refetch.
    /// </summary>
    private void CbMaltGamesList (ResourceList<Game> inGameList)
	{
        foreach (Game theGame in inGameList)
        {
            if (mHiddenGames.IndexOf(theGame.game_id) == -1)
            {
                AddGame(theGame);
            }
        }

        FormPopupThinking.Hide ();
        mRefreshingGames = false;
        SetupListItems ();
		
		mDateLastGamesSync = DateTime.Now;
	}
	
    /// <summary>
    /// Unlike DoShow, this shows no popup and leaves the shown lists untouched; results land in the
    /// shadow lists.
    /// </summary>
    private void Refresh ()
    {
		if (mRefreshingGames)
			return;
        Debug.Log ("Refreshing silently...");
		
        mRefreshMyTurn.Clear ();
        mRefreshTheirTurn.Clear ();
        mRefreshCompleted.Clear ();
        
		if (!mRefreshingGames)
		{
			mRefreshingGames = true;
			MaltApi.Instance.Get<ResourceList<Game>>(
				"games",
                new GameListRequest(GAMES_REQUEST_AMOUNT, null, null, null, "INVITED,TAKEN"),
				CbMaltRefreshGamesList,
				CbMaltRefreshError);
		}
    }

    /// <summary>
    /// mRefreshingGames is cleared so a later notification or show can try again.
    /// </summary>
    private void CbMaltRefreshError (HttpError error)
    {
        // will just not refresh until next game browser open
        mRefreshingGames = false;
    }

    private void CbMaltRefreshGamesList (ResourceList<Game> inGameList)
    {
        foreach (Game theGame in inGameList)
        {
            if (mHiddenGames.IndexOf(theGame.game_id) == -1)
            {
                AddGame(theGame, true);
            }
        }

        mRefreshingGames = false;

        // Sorted as the shown lists are, so the games are compared position by position
        mRefreshMyTurn.Sort(delegate(GameNode n1, GameNode n2) { return n1.LastTurn.CompareTo(n2.LastTurn); });
        mRefreshTheirTurn.Sort(delegate(GameNode n1, GameNode n2) { return -n1.LastTurn.CompareTo(n2.LastTurn); });
        mRefreshCompleted.Sort(delegate(GameNode n1, GameNode n2) { return -n1.LastTurn.CompareTo(n2.LastTurn); });

        // Now compare !!!
        bool apply = false;
        if (!apply)
        {
            // Any change in section sizes means the lists differ and must be applied.
            if       (mRefreshMyTurn.Count    != mGamesMyTurn.Count
            	   || mRefreshTheirTurn.Count != mGamesTheirTurn.Count
            	   || mRefreshCompleted.Count != mGamesCompleted.Count)
            {
                apply = true;
            }
        }
        if (!apply)
        {
            // With equal counts and identical sorting, games are compared by position. For
            // example, if the refreshed game at index 1 has 5 chat entries and the shown one has
            // 4, the refresh is applied.
            for (int i = 0; i < mRefreshMyTurn.Count; ++i)
            {
                if (FormGameHud.GetChatLength(mRefreshMyTurn[i].MaltGame) > FormGameHud.GetChatLength(mGamesMyTurn[i].MaltGame))
                {
                    apply = true;
                    break;
                }
            }
        }
        if (!apply)
        {
            for (int i = 0; i < mRefreshTheirTurn.Count; ++i)
            {
                if (FormGameHud.GetChatLength(mRefreshTheirTurn[i].MaltGame) > FormGameHud.GetChatLength(mGamesTheirTurn[i].MaltGame))
                {
                    apply = true;
                    break;
                }
            }
        }
        if (!apply)
        {
            for (int i = 0; i < mRefreshCompleted.Count; ++i)
            {
                if (FormGameHud.GetChatLength(mRefreshCompleted[i].MaltGame) > FormGameHud.GetChatLength(mGamesCompleted[i].MaltGame))
                {
                    apply = true;
                    break;
                }
            }
        }

        if (apply)
        {
            Debug.Log("A game has been updated... refreshing...");
            
            // Copies are taken so that clearing the shadow lists below does not empty the shown
            // lists.
            mGamesMyTurn = new List<GameNode>(mRefreshMyTurn);
            mGamesTheirTurn = new List<GameNode>(mRefreshTheirTurn);
            mGamesCompleted = new List<GameNode>(mRefreshCompleted);
            
            mRefreshMyTurn.Clear();
            mRefreshTheirTurn.Clear();
            mRefreshCompleted.Clear();
            
            SetupListItems();
            Handheld.Vibrate();
        }
		
		// When the list was rebuilt, SetupListItems has already paid the coins and this finds
		// zero; otherwise it pays coins found during the refresh.
		RewardCoins ();
	}

	/// <summary>
	/// Adds pending coins to the stored Coins total, shows a singular or plural message depending
	/// on whether the amount is 1, then zeroes the pending amount.
	/// </summary>
	private void RewardCoins ()
	{
		if (mCoinsToReward > 0)
		{
			int theCoins = PlayerPrefs.GetInt ("Coins", 0);
			theCoins += mCoinsToReward;
			PlayerPrefs.SetInt ("Coins", theCoins);
			if (mCoinsToReward == 1)
				FormPopupOK.Show ("You've been rewarded " + mCoinsToReward + " Golden Ghost Coin!", "OK", null);
			else
				FormPopupOK.Show ("You've been rewarded " + mCoinsToReward + " Golden Ghost Coins!", "OK", null);
			mCoinsToReward = 0;
		}
	}
	

    private void PullDownTurnsDataSuccess(Game theGame)
    {
        // The node chosen in GuiGameUp receives the fetched game, including its completed turns,
        // before the HUD opens.
        FormGameHud.mActiveGame.MaltGame = theGame;
        FormPopupThinking.Hide();

        FormMainMenu.Hide();
        FormGameHud.Show(false, 6.0f);
    }

}
