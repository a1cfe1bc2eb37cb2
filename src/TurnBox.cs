using UnityEngine;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


/// <summary>
/// Holds the moves of one player's turn. The list always ends with an open Move that the next line
/// and boxes are written into.
/// </summary>
public class TurnBox
{
    public delegate void EndTurn();
    public delegate void ContinueTurn();

    List<Move> theMoves;
    int pointsThisTurn;
    bool movePlayed;
    bool movesAvailable;
    EndTurn CallBackEndTurn;
    ContinueTurn CallBackContinueTurn;

    /// <summary>
    /// Synchronized accessors lock on this instance while a handler is added or removed.
    /// </summary>
    private event EndTurn evnt_TurnEnd
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { CallBackEndTurn += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { CallBackEndTurn -= value; }
    }

    private event ContinueTurn evnt_TurnContinue
    {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add { CallBackContinueTurn += value; }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove { CallBackContinueTurn -= value; }
    }

    private TurnBox()
    {

    }

    public TurnBox(EndTurn theTurnEndCallback, ContinueTurn theTurnContinueCallback)
    {	
		theMoves = new List<Move>();
		CallBackEndTurn = theTurnEndCallback;	
		CallBackContinueTurn = theTurnContinueCallback;

        movesAvailable = true;

		pointsThisTurn = 0;
        movePlayed = false;

        // Seed the first open move so the theMoves.Count-1 lookups below have an entry from the
        // start.
        theMoves.Add( new Move() );
    }

    public List<Move> TheMoves  { get { return theMoves; } set { theMoves = value; } }
    public bool MovePlayed { get { return movePlayed; } }
    public bool MovesAvailable { get { return movesAvailable; } }

    public void PlayedMove()
    {          
        // Only the newest move is checked, so an extra move is granted only when the line just
        // drawn closed a box.
        if (theMoves[theMoves.Count-1].BoxCompleted)
        {
            //if the move was completed a box, therefore we add extra buffer to allow the mover to make another move.
            theMoves.Add( new Move() );
            // The new open move is added before the callback, so the callback already sees a fresh
            // move to fill.
            CallBackContinueTurn();  //call-back our turn-continue-delegate

            // With no lines left on the shape, the extra move is granted but nothing more can be
            // played.
            movesAvailable = FormGameHud.TheShape.LinesRemaining > 0;
        }
        else
        {
            //no moves available again if we happen to have another move available. (we should never have a boxcompleted-move that is not followed up with a new move. so we never have to worry about if endturn-button should be visible here.)
            movesAvailable = false;
        }

        // Set on both paths, so the HUD sees a move as played even when it earned an extra move.
        movePlayed = true;

        //make sure our buttons are updated accordingly
        FormGameHud.mInstance.UpdateButtons();
    }

    //The player ends his turn itself instead of it being forced by a retracting move-
    public void EndTurnPressed()
    {
        CallBackEndTurn();
    }

    public void RetractTurn()
    {        
        // Walks backwards so the newest move is undone first, mirroring the order they were
        // played.
        for (int i = theMoves.Count - 1; i >= 0; --i)
        {
            RetractMove(theMoves[i]);
        }

        // After undoing, the list is reset to a single open move, the same state the constructor
        // leaves.
        theMoves.Clear();
        theMoves.Add(new Move());

        //retract our points from the manager
        if (BoxMiUp.Instance.CurrentGame.MyTurn())
        {
            // pointsThisTurn holds every point awarded this turn, so one subtraction removes them
            // all.
            BoxMiUp.Instance.CurrentGame.TheManager.Player1.nScore -= pointsThisTurn;
            FormGameHud.mInstance.UpdatePointLabel(BoxMiUp.Instance.CurrentGame.TheManager.Player1.nScore, true);
        }
        else
        {
            BoxMiUp.Instance.CurrentGame.TheManager.Player2.nScore -= pointsThisTurn;
            FormGameHud.mInstance.UpdatePointLabel(BoxMiUp.Instance.CurrentGame.TheManager.Player2.nScore, false);
        }

        // Cleared only after the score is reduced; clearing first would leave the score unchanged.
        pointsThisTurn = 0;
        movePlayed = false;
  
        //make sure our buttons are updated accordingly
        FormGameHud.mInstance.UpdateButtons();
    }

    public void RetractMove(Move m)
    {   
        //if the move had an affect on modifying number of lines remaining, wouldve been boxcount>0- then give back +1
        if (m.GetBoxCount > 0)
        {
            // A move with boxes is counted as having used a line, so undoing it returns one line
            // to the shape.
            FormGameHud.TheShape.ModifyLinesRemaining(1);
            FormGameHud.UpdateLinesRemaining();
        }

        m.RetractMove();     

        //do not allow opposite player to retract our last move, if indeed move was the last move available OR potential endturn fuckup. 
        if (theMoves.Count <= 0 && theMoves[0].GetBoxCount>0)
        {
            movePlayed = false;
        }
   
        // Any undo leaves at least one line to play again, so moves become available.
        movesAvailable = true;        

        //make sure our buttons are updated accordingly
        FormGameHud.mInstance.UpdateButtons();
    }

    
    public void RetractMove()
    { 
        // Undoes the newest move only; the Move object stays in the list, emptied.
        RetractMove(theMoves[theMoves.Count-1]);
    }

    public void AddBoxToMove(Box theBox, Peg Peg1, Peg Peg2)
    {
        theMoves[theMoves.Count-1].AddBox(theBox);
        theMoves[theMoves.Count - 1].AddLine(Peg1, Peg2);
    }

    /// <summary>
    /// True while the newest move has no boxes yet, meaning its line has not been drawn.
    /// </summary>
    public bool HasLineBeenPlayed { get { if (theMoves[theMoves.Count - 1].GetBoxCount > 0) { return false; } else { return true; } } }

        /// <summary>
        /// Example: a box with pointsMultiplier 3 and pointsPerBox 10 adds 30 points to the player
        /// whose turn it is.
        /// </summary>
        public void BoxCaptured(Box theBox, bool playEffect = true)
    {
        //determine points worth for this capture
        int pointsRecieved = theBox.pointsMultiplier * BoxMiUp.Instance.CurrentGame.pointsPerBox;

        //update points for number-display and to know exactly how many points to withdraw if this move should get retracted.
        pointsThisTurn += pointsRecieved;

        //does it fall to us or to our opponent?
        if (BoxMiUp.Instance.CurrentGame.MyTurn())
        {
            // Player1 is the local player; the capture sound plays only on the local player's
            // turn.
            BoxMiUp.Instance.CurrentGame.TheManager.Player1.nScore += pointsRecieved;
            FormGameHud.mInstance.UpdatePointLabel(BoxMiUp.Instance.CurrentGame.TheManager.Player1.nScore, true);
            
            //play box captured sound.
            if (playEffect)
            {
                switch (theBox.pointsMultiplier)
                {
                    case 2:
                        Sound.PlayOneShot(Sound.eSoundID.box_two);
                    break;

                    case 3:
                        Sound.PlayOneShot(Sound.eSoundID.box_three);
                    break;
                       
                    // Every multiplier other than 2 or 3 uses the single-box sound.
                    default:
                        Sound.PlayOneShot(Sound.eSoundID.box_one);
                    break;
                }                
            }                        
        }
        else
        {
            BoxMiUp.Instance.CurrentGame.TheManager.Player2.nScore += pointsRecieved;
            FormGameHud.mInstance.UpdatePointLabel(BoxMiUp.Instance.CurrentGame.TheManager.Player2.nScore, false);
        } 
       
        //play captured effect-emittor, pop!
        if (playEffect)
        {
            // Effect plays for either player's capture, unlike the sound.
            GameObject aCompletionEffect = UnityEngine.Object.Instantiate(FormGameHud.mInstance.boxCompletionEffect) as GameObject;
            BoxCompletionEffect effect = aCompletionEffect.GetComponent<BoxCompletionEffect>();
            effect.StartEffect(theBox); //play effect at the captured box's position
        }                
    }

    public List<BoxData.Line> Lines
    {
        get
        {
            List<BoxData.Line> lines = new List<BoxData.Line>();

            foreach (Move m in theMoves)
            {
                lines.Add(m.Line);
            }

            return lines;
        }
    }

    public Dictionary<string, object> GenerateDict()
    {
        Dictionary<string, object> dict = new Dictionary<string, object>();

        int length = theMoves.Count;

        // Slots stay null for moves without a line, so the array length always equals the move
        // count.
        Dictionary<string, object>[] theMovesArray = new Dictionary<string, object>[length];

        for (int i = 0; i < theMovesArray.Length; i++)
        {
            if (theMoves[i] != null && theMoves[i].Line != null)
            {
                theMovesArray[i] = new Dictionary<string, object>();

                theMovesArray[i]["peg1"] = theMoves[i].Line.sName1;
                theMovesArray[i]["peg2"] = theMoves[i].Line.sName2;
            }
        }

        dict["moves"] = theMovesArray;

        return dict;
    }
}
