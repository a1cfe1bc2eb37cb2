/*
 * Records one line placed between two pegs and the boxes it touched, noting whether any box was
 * complete when added. RetractMove undoes each stored box and resets the line so the record can be
 * reused.
 */
using UnityEngine;
using System.Collections.Generic;

public class Move 
{
	List<Box> theBoxes;
    bool bBoxCompleted;

    BoxData.Line theLine;

	public Move()
	{
		theBoxes = new List<Box>();
	}

    public void RetractMove()
    {
		for (int i = 0; i < theBoxes.Count; i++)
        {
            theBoxes[i].RetractMove();
        }
        
		theBoxes.Clear();
        theLine = new BoxData.Line();
    }

	public void AddLine( Peg Peg1, Peg Peg2 )
	{
		theLine = new BoxData.Line( Peg1, Peg2 );
	}

    public BoxData.Line TheLine { get { return theLine; } set { theLine = value; } }
	public int GetBoxCount { get { return theBoxes.Count; } }
    public bool BoxCompleted { get { return bBoxCompleted; } }

	public void AddBox( Box theBox )
	{
		theBoxes.Add( theBox );

        // Any single complete box sets the flag, and a later incomplete box does not clear it.
        if (theBox.BoxComplete)
           { bBoxCompleted = true; }
	}

    public BoxData.Line Line { get { return theLine; } }
}
