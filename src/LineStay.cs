/*
 * Draws a fixed line between two transforms and rereads both positions in every LateUpdate, so the
 * line follows them as they move.
 */
using UnityEngine;

public class LineStay : MonoBehaviour
{
	private const string LINECONTAINER = "LineContainer";
	public Transform Begin;
	public Transform End;
	private LineRenderer theLine;
	private GameObject theLineContainer;

	/// <summary>
	/// Must run before the first LateUpdate, because it adds the LineRenderer. It reuses any object
	/// named LineContainer as the parent, or creates one.
	/// </summary>
	public void Setup()
	{
		GameObject tempContainer = GameObject.Find(LINECONTAINER);
		
		if(tempContainer)
		{
			theLineContainer = tempContainer;
		}
		else
		{
			theLineContainer = new GameObject(LINECONTAINER);
		}
		
		transform.parent = theLineContainer.transform;
		
		theLine = gameObject.AddComponent<LineRenderer>();
		theLine.SetWidth(0.01f,0.01f);
		renderer.material = (Material)Resources.Load("Materials/Lines");
		gameObject.layer = 8;
		name = "Line";
	}

	private void LateUpdate()
	{
		if(Begin != null && End != null)
		{
			theLine.SetPosition(0,Begin.position);
			theLine.SetPosition(1,End.position);
		}
	}
    public void SetColor(Color theColor)
    {
        renderer.material.SetColor("_Color", theColor);
    }
}
