/*
 * Defines a serializable record pairing a game with its turn state, and the menu row that displays
 * it. A row is set up either for a local game against the AI, known only by its save file with a
 * null game node, or for an online game whose seats, result, last action and last-turn time become
 * labels, a chat badge and an opponent letter icon. Holding a completed game's row for one second
 * reveals its delete button. A static field tracks the single row showing it, so pressing any row
 * hides the previous one. Reshow refreshes badge, nudge and button state later.
 */
using UnityEngine;
using System;
using MiniJSON;

[Serializable]
public class GameNode
{
	public enum eMaltType
	{
		Invite,
		Game,
	}
	
	public enum eTurn
	{
		MyTurn,
		TheirTurn,
		Completed,
	}
	
	//-------------------------------------------------------------
	public eTurn	Turn;
	public DateTime LastTurn;
	public Malt.Game MaltGame;
	
	public GameNode(eTurn inTurn, Malt.Game inGame)
	{
		Turn		= inTurn;
		LastTurn	= (DateTime)inGame.last_turn;
		MaltGame	= inGame;
	}
}

public class GameItem : MonoBehaviour
{
	private const float DELTA_TO_DELETE_IOS = 0.06f;
		
	public Renderer Icon;
	public TextMesh TextName;
	public TextMesh TextStarted;
	public TextMesh TextLastMove;
	public Badge ChatBadge;
	public GameObject BnDeleteMobile;
	public GameObject BnNudge;
	
	private string saveFile;
	
	private GameNode mGameNode;
	/// <summary>
	/// The one row whose delete button is currently shown by a long press; it is shared by all rows
	/// and cleared when any row is pressed or this row is destroyed.
	/// </summary>
	private static GameItem mGameItemToDelete;

	//--------------------------------------------------
	public GameNode Game
	{
		get { return mGameNode; }
	}
	
	public string SaveFile
	{
		get { return saveFile; }
	}
	
	public void OnDestroy()
	{
		// Clears the shared reference so that ButtonDown never touches a destroyed row.
		if (mGameItemToDelete && mGameItemToDelete == this)
		{
			mGameItemToDelete = null;
		}
	}
	//--------------
	public void Setup(string localFilename, int inListIndex, int inListRange)
	{
		TextName.text		= "Against AI";
		TextLastMove.text	= string.Empty;
		TextStarted.text	= string.Empty;
		
		// mGameNode stays null for these rows, which is how Reshow and the button handlers tell
		// them apart from online games.
		saveFile			= localFilename;
		
		BnDeleteMobile.SetActive(true);
		ChatBadge.gameObject.SetActive(false);
		BnNudge.gameObject.SetActive(false);
	}
		
	//--------------
	public void Setup(GameNode inGameNode, int inListIndex, int inListRange)
	{
		mGameNode			= inGameNode;
		
		BnDeleteMobile.SetActive(false);
				
		// The nudge is only hidden here, never re-enabled; it stays visible only when it is their
		// turn and seat 1 exists and is TAKEN.
		if (inGameNode.Turn != GameNode.eTurn.TheirTurn || mGameNode.MaltGame.seats.Count < 2 || mGameNode.MaltGame.seats[1].state != "TAKEN")
		{
			BnNudge.SetActive(false);
		}
				
		string sOpponent					= "Unknown";
		int myIndex							= 0;
		int opponentIndex					= 1;
		
		Malt.Game game						= mGameNode.MaltGame;
		
		if (mGameNode.MaltGame.seats.Count > 1 && mGameNode.MaltGame.seats[1].user != null && mGameNode.MaltGame.seats[1].user.user_id == Malt.MaltApi.Instance.me.user_id)
		{
			myIndex							= 1;
			opponentIndex					= 0;
		}
	if (FormGameHud.GetSeatState(inGameNode.MaltGame, 1) == "APP_INVITED")
	{
			TextName.text					= "Against Invited Friend";
			TextStarted.text				= "Started "+inGameNode.MaltGame.created.Value.ToString("MMMM d, h:mm tt");
			TextLastMove.text				= "New game";
		}
		else if (FormGameHud.GetSeatState(inGameNode.MaltGame, 1) == "INVITED")
		{
			sOpponent						= game.seats[opponentIndex].user.username;
			TextName.text					= "Against " + sOpponent;
			TextStarted.text				= "Started "+inGameNode.MaltGame.created.Value.ToString("MMMM d, h:mm tt");
			TextLastMove.text				= "New game";
		}
		else
		{
			// The move data is a JSON string; its action and lastChar keys drive the last-move
			// text for games still running.
			Obderex.HashtableObject theGameData	= new Obderex.HashtableObject(MiniJSON.Json.Deserialize(game.data));
			string sNameOfOpponent			= "Against random player";
			string sLastMoveText				= "...";
		
			if(game.state == "COMPLETED")
			{
				sOpponent					= FormGameHud.GetUsername(game.seats[opponentIndex].user);
				if (game.seats[myIndex].result == "LOST")
				{
					sNameOfOpponent			= "Lost to " + sOpponent;
				}
				else if (game.seats[myIndex].result == "WON")
				{
					sNameOfOpponent			= "Won against " + sOpponent;
				}
				else if (game.seats[myIndex].result == "EXPIRED")
				{
					sNameOfOpponent			= "Expired with " + sOpponent;
				}
				else
				{
					sNameOfOpponent			= "Against " + sOpponent;
				}

				string lastMoveMessage		= "moments ago";
				// Elapsed time is local now minus the last turn, corrected by the server time
				// offset; a zero or negative result keeps "moments ago".
				TimeSpan last_move			= DateTime.Now.Subtract((DateTime)game.last_turn);
				last_move					= last_move.Subtract(Malt.MaltApi.Instance.server_time_offset);
				if (last_move > TimeSpan.Zero)
				{
					// Picks the largest unit: 3 days 5 hours gives "3 days ago", 1 day 20 hours
					// gives "yesterday", 1 hour 40 minutes gives "1 hour ago", 45 seconds gives
					// "45 seconds ago", and 1 second gives "moments ago".
					if(last_move.Days > 1)
					{
						lastMoveMessage		= last_move.Days + " days ago";
					}
					else if(last_move.Days == 1)
					{
						lastMoveMessage		= "yesterday";
					}
					else if(last_move.Hours > 1)
					{
						lastMoveMessage		= last_move.Hours + " hours ago";
					}
					else if(last_move.Hours == 1)
					{
						lastMoveMessage		= last_move.Hours + " hour ago";
					}
					else if(last_move.Minutes > 1)
					{
						lastMoveMessage		= last_move.Minutes + " minutes ago";
					}
					else if(last_move.Minutes == 1)
					{
						lastMoveMessage		= last_move.Minutes + " minute ago";
					}
					else if(last_move.Seconds > 1)
					{
						lastMoveMessage		= last_move.Seconds + " seconds ago";
					}
					else
					{
						lastMoveMessage		= "moments ago";
					}
				}
				
				sLastMoveText				= "Game finished " + lastMoveMessage;
			}
			else
			{
				// For running games the opponent is whichever of seats 0 and 1 is not me; when
				// that seat has no user, the label stays "Against random player".
				if (game.seats[0].user.user_id == Malt.MaltApi.Instance.me.user_id)
				{
					if(game.seats[1].user != null)
					{
					sOpponent				= game.seats[1].user.username;
					sNameOfOpponent			= "Against " + sOpponent;
					}
				}
				else
				{
					if(game.seats[0].user != null)
					{
					sOpponent				= game.seats[0].user.username;
					sNameOfOpponent			= "Against " + sOpponent;
					}
				}

				string lastMoveMessage		= "moments ago";
				TimeSpan last_move			= DateTime.Now.Subtract((DateTime)game.last_turn);
				last_move					= last_move.Subtract(Malt.MaltApi.Instance.server_time_offset);
				if (last_move > TimeSpan.Zero)
				{
					if(last_move.Days>1)
					{
						lastMoveMessage		= last_move.Days + " days ago";
					}
					else if(last_move.Days == 1)
					{
						lastMoveMessage		= "yesterday";
					}
					else if(last_move.Hours > 1)
					{
						lastMoveMessage		= last_move.Hours + " hours ago";
					}
					else if(last_move.Hours == 1)
					{
						lastMoveMessage		= last_move.Hours + " hour ago";
					}
					else if(last_move.Minutes > 1)
					{
						lastMoveMessage		= last_move.Minutes + " minutes ago";
					}
					else if(last_move.Minutes == 1)
					{
						lastMoveMessage		= last_move.Minutes + " minute ago";
					}
					else if(last_move.Seconds > 1)
					{
						lastMoveMessage		= last_move.Seconds + " seconds ago";
					}
					else
					{
						lastMoveMessage		= "moments ago";
					}
				}
				
				// A missing action key reads as 0 and goes through the same cast. Play and any
				// unlisted value show the last letter played, or "Started" when none is stored.
				FormGameHud.eGameAction action = (FormGameHud.eGameAction)(theGameData.GetInt("action", 0));
				switch(action)
				{
					case FormGameHud.eGameAction.CallWord:
						sLastMoveText		= "Called " + lastMoveMessage;
					break;
					case FormGameHud.eGameAction.Challenge:
						sLastMoveText		= "Challenged " + lastMoveMessage;
					break;
					case FormGameHud.eGameAction.Answer:
						sLastMoveText		= "Answered " + lastMoveMessage;
					break;
					case FormGameHud.eGameAction.Play:
					default:
					{	// play letter
						string lastChar	= theGameData.GetString("lastChar", string.Empty);
						if (lastChar.Length > 0)
						{
							sLastMoveText	= "Played '" + lastChar + "' " + lastMoveMessage;
						}
						else
						{
							sLastMoveText	= "Started " + lastMoveMessage;
						}
					}
					break;
				}
			}

			// Longer labels are cut to 22 characters plus "...", so a 30-character label shows as
			// 25 characters.
			if (sNameOfOpponent.Length > 22)
			{
			   sNameOfOpponent				= sNameOfOpponent.Substring(0, 22) + "...";
			}

			TextName.text					= sNameOfOpponent;
			TextStarted.text				= "Started " + game.created.Value.ToString("MMMM d, h:mm tt");
			TextLastMove.text				= sLastMoveText;
		}
		
		// The unread chat count comes from my own seat, not the opponent's.
		int nChatCount						= game.seats[myIndex].new_chat_messages;
		if (nChatCount > 0)
		{
			ChatBadge.SetCount(nChatCount);
		}
		else
		{
			ChatBadge.gameObject.SetActive(false);
		}

		// sOpponent starts as "Unknown", so the APP_INVITED branch still loads a letter icon
		// derived from that word.
		if (sOpponent.Length > 0)
		{
			char characterIndex					= FormMainMenu.GetUsernameChar(sOpponent);
			Icon.material.mainTexture			= (Texture)Resources.Load("Prefabs/FormMainMenu/Letter_" + characterIndex);
		}
	}
			
	//---------------------
	public void Reshow()
	{
		if(mGameNode != null)
		{
			// Repeats Setup's nudge and seat rules so the row matches changed game data without
			// rebuilding its labels.
			if (mGameNode.Turn != GameNode.eTurn.TheirTurn || mGameNode.MaltGame.seats.Count < 2 || mGameNode.MaltGame.seats[1].state != "TAKEN")
			{
				BnNudge.SetActive(false);
			}
						
			int myIndex						= 0;
			if (mGameNode.MaltGame.seats.Count > 1 && mGameNode.MaltGame.seats[1].user != null && mGameNode.MaltGame.seats[1].user.user_id == Malt.MaltApi.Instance.me.user_id)
			{
				myIndex = 1;
			}
			
			Malt.Game game					= mGameNode.MaltGame;
			int nChatCount					= game.seats[myIndex].new_chat_messages;
			if (nChatCount > 0)
			{
				ChatBadge.SetCount(nChatCount);
			}
			else
			{
				ChatBadge.gameObject.SetActive(false);
			}
		}
		else
		{
			// Local AI rows always show their delete button.
			BnDeleteMobile.SetActive(true);
		}
		
		UIButton theButton = GetComponent<UIButton>();
		if (theButton)
		{
			theButton.SetState(UIButton.eState.Normal);
		}
	}
	//---
	//----------------------------------------
	public void SetPic(Texture inTexture)
	{
		// The cast needs a Texture2D; any other Texture type throws InvalidCastException.
		Texture2D thePicTexture = (Texture2D)inTexture;
		Helper.SquareScaleMaterial(Icon.material, thePicTexture);
	}
		
	//---
	private void ButtonDown()
	{	
		// Any press first hides the delete button left open on any row, including this one.
		if (mGameItemToDelete)
		{
			mGameItemToDelete.BnDeleteMobile.SetActive(false);
			mGameItemToDelete = null;
		}
		
		if (mGameNode != null && mGameNode.Turn == GameNode.eTurn.Completed)
		{
			// Only completed games can be deleted: holding for one second calls ShowDelete, and
			// ButtonUp or ButtonExit cancel it before then.
			Invoke("ShowDelete", 1.0f);
		}
	}
	//---
	private void ButtonUp()
	{
		if (mGameNode != null && mGameNode.Turn == GameNode.eTurn.Completed)
		{
			CancelInvoke("ShowDelete");
		}
		
		// Sent from the parent, so the parent and its ancestors receive GuiGameUp, not this row
		// itself.
		transform.parent.SendMessageUpwards("GuiGameUp");
	}
	//---
	private void ButtonExit()
	{
		if (mGameNode != null && mGameNode.Turn == GameNode.eTurn.Completed)
		{
			CancelInvoke("ShowDelete");
		}
	}
	//---
	private void ShowDelete()
	{	
		// Recorded so that the next press on any row can hide this button.
		mGameItemToDelete				= this;
		BnDeleteMobile.SetActive(true);
		
		// Clears the scroller's touched button and resets this button to Normal, then vibrates to
		// mark the long press.
		FormMainMenu.mInstance.Scroller.SetTouchedButton(null);
		UIButton theButton				= GetComponent<UIButton>();
		if (theButton)
		{
			theButton.SetState(UIButton.eState.Normal);
		}
		Handheld.Vibrate();
	}
}
