/*
 * Owns a playable shape: the boxes and pegs among its children, the count of lines still to draw,
 * and the rotations it can turn to. Awake wires the UITouch callbacks, applies the first surface
 * rotation and links each box back to the shape. Update turns peg colliders off when the rotation
 * changes and back on once dragging stops, but only on the local player's turn. The class also
 * scatters silver and gold multiplier boxes, resets line colours and, for the editor, counts lines
 * by walking peg connections.
 */
using UnityEngine;
using System.Collections.Generic;

public class Shape : MonoBehaviour
{
	public string displayName = "the shape";
	public BoxIAP.eShape ShapeType;
	public int numberSilverBoxes;
	public int numberGoldBoxes;
	public int totalLines;
	public Vector3[] surfaceRotations;

	public Vector3 positionOffset = Vector3.zero;
	public Vector3 scaleOffset = Vector3.one;
	
	bool enablePegsQueued = false;
	int numLines;
	bool dragging = false;
	UITouch touch;
	int linesRemaining;
	GameObject lineContainer;
	Box[] boxes;
	Peg[] pegs;
	public Box[] Boxes { get { return boxes; } }

	public int LinesRemaining { get { return linesRemaining; } }

	public Ray		gizmoRay;
	public Vector3	rayHitPoint;
	private Quaternion prevRotation;


	void Awake()
	{
		// The count starts at totalLines and is lowered as lines are drawn.
		linesRemaining = totalLines;
		touch = GetComponent<UITouch>();
		// These strings name the OnTouchDown and OnTouchUp methods below.
		touch.TouchDown = "OnTouchDown";
		touch.TouchUp = "OnTouchUp";
		touch.MsgReceiver = transform;
		if (surfaceRotations.Length > 0)
		{
			transform.rotation = Quaternion.Euler(surfaceRotations[0]);
		}
		else
		{
			transform.rotation = Quaternion.identity;
		}

		boxes = GetComponentsInChildren<Box>();
		pegs = GetComponentsInChildren<Peg>();
		for (int i = 0; i < boxes.Length; i++)
		{
			boxes[i].MyShape = this;
			boxes[i].CalculateNormal();
		}
		prevRotation = Quaternion.identity;
		// LineStay.Setup looks up an object with this name to parent new lines, and ClearLineColor
		// searches this container.
		lineContainer = new GameObject("LineContainer");
		lineContainer.transform.parent = transform;
	}

    void Start()
    {

    }

	void Update()
    {
        // The shape's collider is off during multi-touch.
        collider.enabled = Input.touchCount < 2 ;

		if (BoxMiUp.Instance.CurrentGame.MyTurn())
		{
			// Pegs are disabled on the first frame the rotation differs from prevRotation. They
			// are enabled again on the first later frame without a drag, and prevRotation is
			// updated both times.
			if (prevRotation != transform.rotation && !enablePegsQueued)
			{
				EnablePegColliders(false);
				prevRotation = transform.rotation;
				enablePegsQueued = true;
			}
			else if (enablePegsQueued && !dragging)
			{
				EnablePegColliders(true);
				enablePegsQueued = false;
				prevRotation = transform.rotation;
			}
		}
	}

    public void EnablePegColliders(bool enable)
    {
        if (enable)
        {
            for (int i = 0; i < pegs.Length; i++)
            {
                pegs[i].EnableCollider();
            }
        }
        else
        {
            for (int i = 0; i < pegs.Length; i++)
            {
                pegs[i].DisableCollider();
            }
        }
    }

	public void ModifyLinesRemaining(int change)
	{
		linesRemaining += change;
		// Only logged, not clamped.
		if (linesRemaining < 0)
		{
			Debug.LogError("Lines remaining on playfield is " + linesRemaining + ". Should be 0 at minimum.");
		}
    }

    public void MoveToRotation(int index)
    {
        // Tweens to surfaceRotations[index] over 0.7 seconds.
        iTween.RotateTo(gameObject, surfaceRotations[index], 0.7f);
    }

    /// <summary>
    /// Picks random boxes with multiplier 1: silver boxes get ×2 first, then gold boxes ×3. There
    /// must be enough such boxes for both counts, because each loop repeats until its count is met.
    /// </summary>
    public void AssignBonusBoxes()
    {
        int CurrentSilverBoxes = 0; // current amount of silver boxes added
        while (CurrentSilverBoxes < numberSilverBoxes)
        {
            int chosenBox = Random.Range(0, boxes.Length);
            if (boxes[chosenBox].pointsMultiplier == 1)
            {
                boxes[chosenBox].SetMultiplier(2);
                CurrentSilverBoxes++;
            }
        }

        int CurrentGoldBoxes = 0; // current amount of gold boxes added
        while (CurrentGoldBoxes < numberGoldBoxes)
        {
            int chosenBox = Random.Range(0, boxes.Length);
            if (boxes[chosenBox].pointsMultiplier == 1)
            {
                boxes[chosenBox].SetMultiplier(3);
                CurrentGoldBoxes++;
            }
        }
    }

	void OnTouchDown()
	{
		dragging = true;

	}
	void OnTouchUp()
	{
		dragging = false;
	}

	public void ClearLineColor()
    {
        // Every line under this shape's container goes back to the default colour.
        LineStay[] lines = lineContainer.GetComponentsInChildren<LineStay>();
        foreach (LineStay line in lines)
        {
            line.SetColor(GameBox.COLOR_DEFAULT_LINE);
        }
    }
	
	/// <summary>
	/// Draws the last ray and hit point that Peg.OnMouseDown stored.
	/// </summary>
	void OnDrawGizmos()
	{
		Gizmos.color = Color.white;
		Gizmos.DrawLine(gizmoRay.origin, gizmoRay.origin+gizmoRay.direction * 100);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(rayHitPoint, 0.005f);
	}
	
	/// <summary>
	/// Counts the lines reachable from pegs[0] and logs the total, then clears every connection
	/// status again, which also re-enables the pegs' colliders.
	/// </summary>
	void CountLines() // ONLY TO BE USED FOR EDITOR
	{
		List<Peg> usedPegs = new List<Peg>();
		numLines = 0;
			
		//new loop to loop through each box and each line to determine how many lines on each shape
		//start at pegs[0], and iterate though it's connectionPegs.
		CountLinesHelper (pegs[0], usedPegs);

		Debug.Log("Total number of lines for the shape is: " + numLines);


		//clean up.
		for (int j = 0; j < pegs.Length; j++) {
				for (int k = 0; k < pegs[j].ConnectionPegs.Length; k++) {
						pegs[j].SetConnectionStatus (pegs[j].ConnectionPegs[k], false);
				}
		}
	}
	
	/// <summary>
	/// Each unjoined link is counted once, because SetConnectionStatus marks both ends. Example,
	/// triangle A-B-C: A→B gives 1, B→C gives 2, C→A gives 3, and every later check finds the links
	/// already marked.
	/// </summary>
	void CountLinesHelper(Peg curPeg, List<Peg>  usedPegs)
	{
			
			//add current peg to the list of pegs that way we dont infinite loop
			usedPegs.Add (curPeg); 
			//go through the current pegs connection status if its false call helper
			for (int i = 0; i < curPeg.ConnectionPegs.Length; i++) {
					if (curPeg.GetConnectionStatus (curPeg.ConnectionPegs [i]) == false) {
							numLines++;
							curPeg.SetConnectionStatus (curPeg.ConnectionPegs [i], true);
							CountLinesHelper (curPeg.ConnectionPegs [i], usedPegs);

					}
			}
	}	
}
