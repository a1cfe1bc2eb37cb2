/*
 * Tracks the lines drawn along one face of a shape and decides when that face is captured. Each
 * peg reports a new line through the callback registered in Start. IsBoxComplete stores the line
 * in the next free slot of theConnectedLines and in theLinesThatStay, and once every slot is
 * filled it colours the face and tells the current turn. RetractMove undoes the newest line using
 * the same slot order. CalculateNormal must run before SetMultiplier, which uses the normal to
 * place the star.
 */
using UnityEngine;
using System.Collections.Generic;

public class Box : MonoBehaviour 
{
	#region Variables
	
	private Shape myShape;
	
	public Peg[] Pegs;
	public Vector3 normal;
	private Vector3 average;
	
	/// <summary>
	/// Two rows and one column per peg: row 0 and row 1 hold the two end pegs of each recorded
	/// line, filled from index 0 upward, so a face with n pegs is captured after n lines.
	/// </summary>
	private Peg[,] theConnectedLines;
	private Color defaultColor;
	private List<LineStay> theLinesThatStay = new List<LineStay>();
	private int numLines;
	
	// Display multipliers
	public int pointsMultiplier = 1;
	private GameObject multiStar;
	
	private bool bBoxIsComplete = false;
	
	#endregion
	
	#region Accessors
	
	public Shape MyShape{ get{ return myShape; } set{ myShape = value; } }
	public Peg[,] TheConnectedLines{ get{ return theConnectedLines; } }
	public int NumLines{ get{ return numLines; } set{ numLines = value; } }
	public bool BoxComplete{ get{ return bBoxIsComplete; } }
	
	#endregion
	
	#region MonoBehaviour
	
	public void Start() 
	{
		theConnectedLines = new Peg[2, Pegs.Length];
		
		for(int i = 0; i < Pegs.Length; ++i)
		{
			Pegs[i].RegisterBox(IsBoxComplete);
			theConnectedLines[0, i] = null;
			theConnectedLines[1, i] = null;
		}
		
		// Kept so RetractMove can restore the face's colour after a capture is undone.
		defaultColor = renderer.material.color;
	}
	#endregion
	
	public void IsBoxComplete(Peg Dot1, Peg Dot2, LineStay theLine)
	{
		// The face acts only when both ends of the line are its own pegs.
		if(System.Array.Exists(Pegs, thepeg => thepeg.Equals(Dot1)) && System.Array.Exists(Pegs, thepeg => thepeg.Equals(Dot2)))
		{
			for(int i = 0; i < Pegs.Length; ++i)
			{
				// The scan stops at the first empty slot, so the duplicate check below only
				// compares against lines already recorded; slots stay contiguous because
				// RetractMove only clears the last one.
				if(theConnectedLines[0, i] == null)
				{
					theConnectedLines[0, i] = Dot1;
					theConnectedLines[1, i] = Dot2;
					theLinesThatStay.Add(theLine);
					
					// Filling the last slot means every side is drawn: for a square with four pegs
					// the fourth line lands at i = 3 and captures it.
					if(i == Pegs.Length - 1 && theConnectedLines[0, i] != null)
					{
						bBoxIsComplete = true;
						
						if(renderer)
						{
							Color desiredColor = BoxMiUp.Instance.CurrentGame.CurrentColor;
							desiredColor.a = 1.5f;
							
							renderer.material.SetColor("_Color", desiredColor);
						}
						
						if(BoxMiUp.Instance.CurrentTurn() != null)
							BoxMiUp.Instance.CurrentTurn().BoxCaptured(this, GameBox.initialLocalSetup == false);
						
						if(multiStar != null && GameBox.initialLocalSetup == false)
						{
							multiStar.GetComponentInChildren<Animation>().Play();
						}
					}
					
					if(BoxMiUp.Instance.CurrentTurn() != null)
						BoxMiUp.Instance.CurrentTurn().AddBoxToMove(this, Dot1, Dot2);
					
					Dot1.SetConnectionStatus(Dot2, true);
					++numLines;
					break;
				}
				else
				{
					//check if duplicate line
					if((theConnectedLines[0, i] == Dot1 && theConnectedLines[1, i] == Dot2) || (theConnectedLines[0, i] == Dot2 && theConnectedLines[1, i] == Dot1))
					{
						// The same pair in either order is already recorded, so the new line
						// object is removed and no state changes.
						Destroy(theLine.gameObject);
						break;
					}
				}
			}
		}
	}
	
	public void RetractMove()
	{
		Destroy(theLinesThatStay[theLinesThatStay.Count - 1].gameObject);
		
		if(theLinesThatStay.Count > 0)
		{
			// The newest line sits at index Count - 1 in both theLinesThatStay and
			// theConnectedLines because IsBoxComplete appends to both in the same step; its pegs
			// are marked unconnected and its slot emptied.
			theConnectedLines[0, theLinesThatStay.Count - 1].SetConnectionStatus(theConnectedLines[1, theLinesThatStay.Count - 1], false);
			theConnectedLines[0, theLinesThatStay.Count - 1] = null;
			theConnectedLines[1, theLinesThatStay.Count - 1] = null;
		}
		
		if(renderer)
		{
			renderer.material.SetColor("_Color", defaultColor);
		}
		
		theLinesThatStay.RemoveAt(theLinesThatStay.Count - 1);
		
		for(int i = 0; i < theLinesThatStay.Count; ++i)
		{
			// Remaining lines go back to the default line colour, and the face loses its capture
			// colour and completed state.
			theLinesThatStay[i].SetColor(GameBox.COLOR_DEFAULT_LINE);
		}
		
		bBoxIsComplete = false;
		--numLines;
		
	}
	
	public void SetMultiplier(int multi)
	{
		pointsMultiplier = multi;
		// A multiplier of 1 keeps the plain face with no star.
		if(multi == 1)
			return;
		
		CalculateAveragePoint();
		
		// The star is created only while the face has no children, so later calls change
		// pointsMultiplier but not the star.
		if(transform.childCount < 1)
		{
			multiStar = null;
			// The star sits at the centroid, pushed 0.005 along the outward normal and turned to
			// face back toward it.
			if(multi == 2)
				multiStar = Instantiate(FormGameHud.mInstance.doubleStar, average + (normal * 0.005f), Quaternion.LookRotation(-normal)) as GameObject;
			else if(multi == 3)
				multiStar = Instantiate(FormGameHud.mInstance.tripleStar, average + (normal * 0.005f), Quaternion.LookRotation(-normal)) as GameObject;
			
			multiStar.transform.parent = transform;
			
			Vector3 tempPos = multiStar.transform.position;
			// A further nudge along the star's forward axis, divided by the shape's x scale
			// offset: with scaleOffset.x = 2 the step is 0.0005.
			tempPos += multiStar.transform.forward * 0.001f * (1.0f / myShape.scaleOffset.x);
			multiStar.transform.position = tempPos;
			
			// Three-peg faces are triangles, so the star is halved to fit.
			if(Pegs.Length == 3)
				multiStar.transform.localScale *= 0.5f;
		}
	}
	
	//Debug
	void OnDrawGizmos()
	{
		Gizmos.color = Color.green;
		
		foreach(Peg peg in Pegs)
		{
			Gizmos.DrawLine(transform.position, peg.transform.position);
		}
		
		Gizmos.color = Color.blue;
	}
	
	/// <summary>
	/// Builds the face normal from the first peg and the first two later pegs it connects to, then
	/// orients it away from the shape's centre.
	/// </summary>
	public void CalculateNormal()
	{
		//Vector1 = target - origin
		//Vector2 = target - origin
		//Cross product of Vector1 x Vector2
		
		Peg firstPeg = Pegs[0];
		Peg connectPeg1 = null;
		Peg connectPeg2 = null;
		
		for(int i = 1; i < Pegs.Length; ++i)
		{
			if(firstPeg.ConnectionsContain(Pegs[i]))
			{
				if(connectPeg1 == null)
				{
					connectPeg1 = Pegs[i];
				}
				else if (connectPeg2 == null)
				{
					connectPeg2 = Pegs[i];
					break;
				}
			}
		}
		
		// Pegs[0] has to connect to at least two other pegs of this face, otherwise connectPeg1 or
		// connectPeg2 is still null here.
		Vector3 Vector1 = connectPeg1.transform.position - firstPeg.transform.position;
		
		Vector3 Vector2 = connectPeg2.transform.position - firstPeg.transform.position;
		
		Vector1.Normalize();
		Vector2.Normalize();
		
		normal = Vector3.Cross(Vector1, Vector2);
		
		Vector3 diff = myShape.transform.position - transform.position;
		
		// diff points from the face toward the shape's centre; a positive dot product means the
		// normal points inward, so it is flipped to point outward.
		if(Vector3.Dot(diff, normal) > 0)
			normal *= -1;
	}
	
	void CalculateAveragePoint()
	{
		Vector3 temp = Vector3.zero;
		for(int i = 0; i < Pegs.Length; ++i)
		{
			temp += Pegs[i].transform.position;
		}
		// Example: pegs at (0,0,0), (2,0,0), (2,2,0) and (0,2,0) sum to (4,4,0) and average to
		// (1,1,0).
		temp /= Pegs.Length;
		average = temp;
	}
}
