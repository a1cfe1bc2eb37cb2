/*
 * Plays the computer's turn in the line-drawing game. TakeTurn switches the current game to the
 * AI's user ID and colour. A coroutine then keeps choosing and placing lines while the current
 * turn still reports moves available, waits thinkingDelay and ends the turn, restoring the
 * player's ID and colour. Each choice rates the faces by how many sides they still lack and
 * narrows the candidates before GetRandomMove picks an undrawn edge among them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class BoxAI : MonoBehaviour 
{
	#region Variables
	private List<Box> boxesCopy;
	private List<Peg[]> currentTurnLines;
	
	public float thinkingDelay = 0.5F;
	#endregion
	
	#region MonoBehaviour
	
	void Start() 
	{
		currentTurnLines = new List<Peg[]>();
	}
	
	void Update() 
	{
		
	}
	#endregion
	
	public void TakeTurn()
	{
		BoxMiUp.Instance.CurrentGame.CurrentUserID = "-1";
		BoxMiUp.Instance.CurrentGame.CurrentColor = GameBox.COLOR_DEFAULT_AI;
		
		StartCoroutine(DetermineBestTurn());
	}

	private System.Collections.IEnumerator DetermineBestTurn()
	{
		// All of the AI's lines are chosen within one frame; the delay only comes after the last
		// one.
		while(BoxMiUp.Instance.CurrentTurn().MovesAvailable == true)
		{
			DetermineNextMove();
		}
		
		yield return new WaitForSeconds(thinkingDelay);
		
		EndTurn();
	}
	
	void EndTurn()
	{
		FormPopupThinking.Hide();
		BoxMiUp.Instance.CurrentTurn().EndTurnPressed();
		BoxMiUp.Instance.CurrentGame.SaveGameLocal();
		
		if(Malt.MaltApi.Instance.me != null)
			BoxMiUp.Instance.CurrentGame.CurrentUserID = Malt.MaltApi.Instance.me.user_id;
		else
			BoxMiUp.Instance.CurrentGame.CurrentUserID = GameBox.UNASSIGNED_ID;
		
		BoxMiUp.Instance.CurrentGame.CurrentColor = BoxMiUp.Instance.ColorPreference;
	}
	
	void PlaceLines()
	{
		for(int i = 0; i < currentTurnLines.Count; ++i)
		{
			if(currentTurnLines[i] != null)
			{
				currentTurnLines[i][0].AttemptConnection(currentTurnLines[i][1], GameBox.COLOR_DEFAULT_AI);
			}
			else
			{
				Debug.Log("AI's line is null!");
			}
		}
	}
	
	void DetermineNextMove()
	{
		currentTurnLines.Clear();
		
		//Make a copy of all available boxes
		Box[] boxArray = new Box[FormGameHud.TheShape.Boxes.Length];
		FormGameHud.TheShape.Boxes.CopyTo(boxArray, 0);
		
		boxesCopy = new List<Box>(boxArray);
		
		//Evaluate all the remaining boxes
		int leastConnectedBoxLines = 100; //pegs - numLines
		int mostConnectedBoxLines = 0;
		List<Box> boxesWithNoChoice = new List<Box>();
		
		for(int i = 0; i < boxesCopy.Count; ++i)
		{
			// Sides still missing: a square with 4 pegs and 1 line drawn gives 3.
			int pegDiffs = (boxesCopy[i].Pegs.Length - boxesCopy[i].NumLines);
			
			if(boxesCopy[i].BoxComplete == false && pegDiffs < leastConnectedBoxLines)
				leastConnectedBoxLines = pegDiffs;
			
			if(pegDiffs > mostConnectedBoxLines)
				mostConnectedBoxLines = pegDiffs;
			
			if(pegDiffs == 1)
				boxesWithNoChoice.Add(boxesCopy[i]);
		}
		
		switch(leastConnectedBoxLines)
		{
			// Some face lacks just one side, so the move is chosen among those faces to capture
			// it.
			case 1:
				Debug.Log("AI: Scoring squares available, get some points!");
				boxesCopy = boxesWithNoChoice;
				currentTurnLines.Add(GetRandomMove());
				break;
			case 2:
				// Drawing on a face that lacks two sides would leave it one short for the
				// opponent, so when faces lacking three or more exist only they remain as
				// candidates.
				if(mostConnectedBoxLines > 2)
				{
					Debug.Log("AI: Some squares closed, choose safe move.");

					for(int i = boxesCopy.Count - 1; i >= 0; --i)
					{
						if(boxesCopy[i].Pegs.Length - boxesCopy[i].NumLines < 3)
							boxesCopy.RemoveAt(i);
					}
				}
				else
				{
					Debug.Log("AI: All squares closed, no choice but setting up the player.");
				}
				
				currentTurnLines.Add(GetRandomMove());
				
				break;
			default:
				Debug.Log("AI: All squares open, choose random move.");
				currentTurnLines.Add(GetRandomMove());
				break;
		}
		
		PlaceLines();
	}
	
	Peg[] GetRandomMove()
	{
		// The scan below starts at a random face and wraps around through all candidate faces.
		int startingBox = UnityEngine.Random.Range(0, boxesCopy.Count);
		int startingPeg = UnityEngine.Random.Range(0, boxesCopy[startingBox].Pegs.Length);
		
		Peg[] connections = new Peg[2];
		
		for(int i = 0; i < boxesCopy.Count; ++i)
		{
			for(int j = 0; j < boxesCopy[startingBox].Pegs.Length; ++j)
			{
				Peg checkPeg = boxesCopy[startingBox].Pegs[j];
				
				for(int peg = 1; peg < boxesCopy[startingBox].Pegs.Length; ++peg)
				{
					Peg secondPeg = boxesCopy[startingBox].Pegs[peg];
					
					// An edge qualifies when the two pegs are neighbours but no line joins them
					// yet; the first such pair found is returned.
					if(checkPeg.ConnectionsContain(secondPeg) && checkPeg.GetConnectionStatus(secondPeg) == false)
					{
						connections[0] = checkPeg;
						connections[1] = secondPeg;
						
						return connections;
					}
				}
			}
			
			startingBox++;
			
			if(startingBox >= boxesCopy.Count)
			{
				startingBox = 0;
			}
		}
		
		// Reached when no candidate face has an open edge; PlaceLines logs the null entry and
		// places nothing for it.
		return null;
	}
}
