/*
 * Handles mouse or touch input that draws a line from this peg to a neighbouring peg, and tracks
 * which neighbours are already joined. A press checks the turn and the raycast, shows the preview
 * LineRenderer and lights the unjoined neighbours. A drag stretches the preview, capped at the
 * farthest neighbour's distance. A release raycasts for a peg and, if that peg is lit, creates a
 * LineStay between the two spawn points. Each new line raises evnt_CheckBoxCompleteness and counts
 * against the shape's remaining lines and the current turn. ConnectionStatus runs parallel to
 * ConnectionPegs.
 */
using System;
using UnityEngine;

public class Peg : MonoBehaviour
{
    /// <summary>
    /// The pegs this one may join; index i matches ConnectionStatus[i].
    /// </summary>
    public Peg[] ConnectionPegs;
    /// <summary>
    /// True where a line to ConnectionPegs[i] exists.
    /// </summary>
    bool[] ConnectionStatus;
    LineRenderer theLineToBeDraw;
    Transform theSpawnPointOfLine;
    Camera theCamera;
    /// <summary>
    /// Set while a pressed neighbour has lit this peg; RayHitOnMouseUp connects only to pegs with
    /// this set.
    /// </summary>
    bool bCanBeConnected;
    Shape myShape;
	/// <summary>
	/// Set only by a press that passed every check, so a release without such a press does nothing.
	/// </summary>
	bool pegPressed = false;

	Color defaultColor;
	
	void Awake()
	{
		// The drag cap is computed in Awake, so ConnectionPegs must already be assigned.
		GetLongestDistanceFromPegs();

        ConnectionStatus = new bool[ConnectionPegs.Length];
        for (int i = 0; i < ConnectionStatus.Length; i++)
        {
            ConnectionStatus[i] = false;
        }
		// Kept so ConnectionOff can restore the colour.
		defaultColor = renderer.material.color;
    }

    void Start()
    {
        myShape = FormGameHud.TheShape;
        theLineToBeDraw = GetComponent<LineRenderer>();
        // Reuses a child named SpawnPoint or creates one.
        theSpawnPointOfLine = transform.FindChild("SpawnPoint");
        if (theSpawnPointOfLine == null)
        {
            theSpawnPointOfLine = new GameObject("SpawnPoint").transform;
            theSpawnPointOfLine.parent = transform;

        }
		Vector3 direction = transform.position - myShape.transform.position;
		// Pushes the spawn point 0.001 units outward from the shape's centre. Example: a peg at
		// (0,1,0) on a shape at the origin gets a spawn point at (0,1.001,0).
		theSpawnPointOfLine.position = transform.position + (direction.normalized*0.001f);
		// Every raycast in this class uses the camera from the shape's UITouch.
		theCamera = myShape.gameObject.GetComponent<UITouch>().RayCamera;
		
		theLineToBeDraw.SetPosition(0,theSpawnPointOfLine.position);
		theLineToBeDraw.SetPosition(1,theSpawnPointOfLine.position);
		// Each peg gets its own new material for the preview line.
		theLineToBeDraw.material = new Material(Shader.Find("GUI/Text Shader"));
	}

	public Transform GetSpawnPoint {get {return theSpawnPointOfLine;}}
    public bool CanBeConnected { get { return bCanBeConnected; } }

	public delegate void Check(Peg Dot1, Peg Dot2, LineStay theLine);
	public event Check evnt_CheckBoxCompleteness;

	/// <summary>
	/// Starts at MinValue, so the first neighbour's distance always replaces it.
	/// </summary>
	float fDistanceMax = float.MinValue;

	public void RegisterBox(Check theBoxCheck)
	{
		evnt_CheckBoxCompleteness += theBoxCheck;
    }

    public void ConnectionOn()
    {
        bCanBeConnected = true;
        renderer.material.SetColor("_Color", BoxMiUp.Instance.CurrentGame.CurrentColor);
    }

    public void ConnectionOff()
    {
        bCanBeConnected = false;
        renderer.material.SetColor("_Color", defaultColor);
    }

    public void OnMouseDown()
    {
        // Ignored when the turn has no moves left or it is not the local player's turn.
        if (!BoxMiUp.Instance.CurrentTurn().MovesAvailable || !BoxMiUp.Instance.CurrentGame.MyTurn()) return;
		
		// A press with two or more touches starts no line.
		if(Input.touchCount >= 2)//cancel current peg, and return;
			return;

        //Check mouse location between shape.
        Vector3 mousePos = Input.mousePosition;
        if (Input.touchCount > 0)
        {
            mousePos = (Vector3)Input.GetTouch(0).position;
        }
        Ray ray = theCamera.ScreenPointToRay(mousePos);
        RaycastHit hit;
        // The press counts only when the first hit within 100 units is this peg. The ray and hit
        // point are stored on the shape for its gizmo.
        if (Physics.Raycast(ray, out hit, 100))
        {
            if(hit.collider.gameObject != gameObject)return;
            myShape.gizmoRay = ray;
            myShape.rayHitPoint = hit.point;
        }
        else
        {
            return;
        }
		
		Color lc = BoxMiUp.Instance.CurrentGame.CurrentColor;
        theLineToBeDraw.SetColors(lc, lc);
        theLineToBeDraw.SetPosition(0, theSpawnPointOfLine.position);
        theLineToBeDraw.SetPosition(1, theSpawnPointOfLine.position);
        theLineToBeDraw.enabled = true;
        // Lights only the neighbours not yet joined, and these become the valid targets.
        foreach (Peg Dot in ConnectionPegs)
        {
            
            if (!GetConnectionStatus(Dot))
            {
                Dot.ConnectionOn();
            }
        }
		pegPressed = true;
		
		Sound.PlayOneShot(Sound.eSoundID.move_press);
		
		GameObject pegEffect = (GameObject)Instantiate(FormGameHud.mInstance.pegSelectedEffect);
		PegSelectionEffect peg = pegEffect.GetComponent<PegSelectionEffect>();
		
		peg.StartEffect(this);
    }

    public void OnMouseDrag()
    {
        // Hits on "shape" or "peg" objects both move the preview end.
        if (!BoxMiUp.Instance.CurrentTurn().MovesAvailable || !BoxMiUp.Instance.CurrentGame.MyTurn()) return;
        string[] sObjectNames = new string[] { "shape", "peg" };
        RayHitDetect(sObjectNames, RayHitOnMouseDrag);
    }

    public void OnMouseUp()
    {
        // The turn check is skipped here because pegPressed can only be set by a press that passed
        // it.
        if (!BoxMiUp.Instance.CurrentTurn().MovesAvailable) return;

        if (pegPressed)
        {
            theLineToBeDraw.SetPosition(0, theSpawnPointOfLine.position);
            theLineToBeDraw.SetPosition(1, theSpawnPointOfLine.position);
            theLineToBeDraw.enabled = false;
            string[] sObjectNames = new string[] { "peg" };
            RayHitDetect(sObjectNames, RayHitOnMouseUp);
            // Every neighbour is unlit after a release, whether or not a line was made.
            foreach (Peg Dot in ConnectionPegs)
            {
                Dot.ConnectionOff();
            }
			Sound.PlayOneShot(Sound.eSoundID.move_release);
			pegPressed = false;
		}
    }


    public delegate void RayHitCallback(RaycastHit theRayHit);

    /// <summary>
    /// Uses the first touch's position when there is one. The callback runs only when the first hit
    /// within 100 units has a tag in the list.
    /// </summary>
    private void RayHitDetect(string[] sObjectNames, RayHitCallback theCallback)
    {
        Vector3 mousePos = Input.mousePosition;
        if(Input.touchCount > 0)
        {
            mousePos = (Vector3)Input.GetTouch(0).position;
        }
        Ray ray = theCamera.ScreenPointToRay(mousePos);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit, 100)) // check all geometry, dragged on
        {
            if (Array.Exists(sObjectNames, thename => thename == hit.collider.gameObject.tag))
            {
                theCallback(hit);
            }
        }
    }

    /// <summary>
    /// Caps the preview length. Example: with fDistanceMax 2 and a hit 3 units away, the end is
    /// drawn 2 units along the same direction.
    /// </summary>
    private void RayHitOnMouseDrag(RaycastHit theRayHit)
    {
        Peg theOtherPeg = theRayHit.collider.gameObject.GetComponent<Peg>();
        Vector3 hitpos = theRayHit.point;
        Vector3 moveVector = hitpos - transform.position;
        if ((fDistanceMax * fDistanceMax) > moveVector.sqrMagnitude)
        {
            theLineToBeDraw.SetPosition(1, hitpos);
        }
        else
        {
            Vector3 moveHalfVector = fDistanceMax * moveVector.normalized;
            Vector3 hitposFromOrigin = moveHalfVector + transform.position;
            theLineToBeDraw.SetPosition(1, hitposFromOrigin);
        }
    }

    private void RayHitOnMouseUp(RaycastHit theRayHit)
    {
        Peg theOtherPeg = theRayHit.collider.GetComponent<Peg>();
        if (theOtherPeg.CanBeConnected)
        {
            AttemptConnection(theOtherPeg);
        }
    }

    public bool AttemptConnection(Peg theOtherPeg)
    {
		return AttemptConnection(theOtherPeg, BoxMiUp.Instance.CurrentGame.CurrentColor);
    }

    /// <summary>
    /// Always creates the line and raises the event. The move is counted, and true returned, only
    /// when the current turn has not had its line yet.
    /// </summary>
    public bool AttemptConnection(Peg theOtherPeg, Color lineColor)
    {
        GameObject lineObj = new GameObject();
        LineStay line = lineObj.AddComponent<LineStay>();
        line.Setup();

        line.Begin = theSpawnPointOfLine;
        line.End = theOtherPeg.GetSpawnPoint;
        line.SetColor(lineColor);

        // Needs at least one handler registered through RegisterBox, because the event is raised
        // without a null check.
        evnt_CheckBoxCompleteness(this, theOtherPeg, line);

        if (BoxMiUp.Instance.CurrentTurn() != null && !BoxMiUp.Instance.CurrentTurn().HasLineBeenPlayed)
        {
            // Lowers the remaining lines, refreshes the HUD, marks the turn as played and plays
            // the effect on the target peg.
            myShape.ModifyLinesRemaining(-1);
            FormGameHud.UpdateLinesRemaining();
            BoxMiUp.Instance.CurrentTurn().PlayedMove();
			GameObject pegEffect = (GameObject)Instantiate(FormGameHud.mInstance.pegSelectedEffect);
			
			PegSelectionEffect peg = pegEffect.GetComponent<PegSelectionEffect>();
	
			peg.StartEffect(theOtherPeg);
            return true;
        }
        return false;
    }

    public void SetupOldLine(Peg theOtherPeg)
    {
        SetupOldLine(theOtherPeg, GameBox.COLOR_DEFAULT_LINE);
    }

    /// <summary>
    /// Redraws a saved line at full alpha with no sound or effect, and does not mark the turn as
    /// played. It still lowers the remaining lines when the current turn has no line yet.
    /// </summary>
    public void SetupOldLine(Peg theOtherPeg, Color color)
    {
        color.a = 1;
        GameObject lineObj = new GameObject();
        LineStay line = lineObj.AddComponent<LineStay>();
        line.Setup();

        line.Begin = theSpawnPointOfLine;
        line.End = theOtherPeg.GetSpawnPoint;
        line.SetColor(color);

        evnt_CheckBoxCompleteness(this, theOtherPeg, line);
        
        if (BoxMiUp.Instance.CurrentTurn() != null && !BoxMiUp.Instance.CurrentTurn().HasLineBeenPlayed)
        {
            myShape.ModifyLinesRemaining(-1);
            FormGameHud.UpdateLinesRemaining();
        }
    }

    /// <summary>
    /// The farthest neighbour's distance becomes the drag cap used in RayHitOnMouseDrag.
    /// </summary>
    void GetLongestDistanceFromPegs()
    {
        for (int i = 0; i < ConnectionPegs.Length; i++)
        {
            float distance = Vector3.Distance(ConnectionPegs[i].transform.position, transform.position);
            if (distance > fDistanceMax)
            {
                fDistanceMax = distance;
            }
        }
    }

    /// <summary>
    /// True when any neighbour is still unjoined; a peg with no neighbours gives false.
    /// </summary>
    public bool ConnectionsLeft()
    {
        for (var i = 0; i < ConnectionStatus.Length; i++)
        {
            if (!ConnectionStatus[i]) return true;
        }
        return false;
    }

    /// <summary>
    /// Updates both ends: this peg's entry for p and p's entry for this peg. Both colliders are
    /// then recomputed, so fully joined pegs stop taking input.
    /// </summary>
    public void SetConnectionStatus(Peg p, bool status)
    {
        for (int i = 0; i < ConnectionStatus.Length; i++)
        {
            if (ConnectionPegs[i] == p)
            {
                ConnectionStatus[i] = status;
                break;
            }
        }
        for (int i = 0; i < p.ConnectionStatus.Length; i++)
        {
            if (p.ConnectionPegs[i] == this)
            {
                p.ConnectionStatus[i] = status;
                break;
            }
        }
		EnableCollider();
		p.EnableCollider();
    }

    public bool ConnectionsContain(Peg p)
    {
        for (int i = 0; i < ConnectionPegs.Length; i++)
        {
            if (ConnectionPegs[i] == p)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The collider stays on only while connections are left.
    /// </summary>
    public void EnableCollider()
    {
        collider.enabled = ConnectionsLeft();
    }

    /// <summary>
    /// Also hides the preview line.
    /// </summary>
    public void DisableCollider()
    {
        collider.enabled = false;
        theLineToBeDraw.enabled = false;
    }

    /// <summary>
    /// Also returns false when other is not a neighbour.
    /// </summary>
    public bool GetConnectionStatus(Peg other)
    {
        for (int i = 0; i < ConnectionPegs.Length; i++)
        {
            if (ConnectionPegs[i] == other)
            {
                return ConnectionStatus[i];
            }
        }
        return false;
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        foreach (Peg Dot in ConnectionPegs)
        {
            Gizmos.DrawLine(transform.position, Dot.transform.position);
        }

    }
}
