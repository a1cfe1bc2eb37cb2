/*
 * Animates a ghost that slides in from off-screen to one of the VisPts markers, shows a chosen
 * face, and slides out again. Show places the Pivot at x = ±4 on the same side as the target,
 * tweens it in while straightening the tilted Body, then schedules Hide after 2 to 5 seconds.
 * Touch makes the ghost flee quickly and reappear at the next marker, with bIsFleeing blocking
 * overlapping flights. The S and H keys trigger Show and Hide by hand.
 */
using UnityEngine;
using System.Collections;

public class GhostAnims : MonoBehaviour 
{
	public Transform Pivot;
	public Transform Body;
	public Transform[] VisPts;
	public GameObject[] Faces;
	
	private int nVisPtIndex = 0;
	private bool bIsFleeing = false;
	
	public enum eFace
	{
		Normal,
		Happy,
		Sad,
		Surprised,
		Wink,
		
		Unset,
	}
	
	void Start()
	{
		ChangeFace(eFace.Normal);
	}
	
	void Update()
	{
		if(Input.GetKeyUp(KeyCode.S))
		{
			// Integer Random.Range excludes its maximum, so Wink + 1 allows every face up to Wink
			// and never Unset.
			Show((eFace)Random.Range(0, (int)eFace.Wink + 1));
		}
		if(Input.GetKeyUp(KeyCode.H))
		{
			Hide();
		}
	}
	
	private void ChangeFace(eFace inFace)
	{
		for(int i=0; i<Faces.Length; ++i)
		{
			Faces[i].SetActive(false);
		}
		// Faces must follow the order of eFace, since the enum value is the index.
		Faces[(int)inFace].SetActive(true);
	}
	
	public void Show(eFace inFace, int inVisPtIndex = -1)
	{
		ChangeFace(inFace);
		
		nVisPtIndex = inVisPtIndex < 0 ? Random.Range(0, VisPts.Length) : inVisPtIndex;
		
		Vector3 thePos = VisPts[nVisPtIndex].position;
		Vector3 thePivotPos = thePos;
		Vector3 theRot = Vector3.zero;
		Vector3 theRotPivot = theRot;
		
		// Example: a marker at x = 1.5 starts the ghost at x = 4, tilted 20 degrees on z.
		if(thePivotPos.x > 0.0f)
		{
			thePivotPos.x = 4.0f;
			theRotPivot.z = 20.0f;
		}
		else
		{
			thePivotPos.x = -4.0f;
			theRotPivot.z = -20.0f;
		}
		// Stopping running tweens keeps an earlier Hide or flight from fighting the new entrance.
		iTween.Stop(Pivot.gameObject);
		iTween.Stop(Body.gameObject);
		Pivot.position = thePivotPos;
		Body.rotation = Quaternion.Euler(theRotPivot);
		
		// bring ghost in
		iTween.MoveTo(Pivot.gameObject, iTween.Hash(
			"position", thePos,
			"time", 2.0f,
			"easetype", iTween.EaseType.easeOutSine));
		iTween.RotateTo(Body.gameObject, iTween.Hash(
			"rotation", theRot,
			"time", 1.0f,
			"easetype", iTween.EaseType.easeOutSine,
			"delay", 1.0f));
		
		// Cancelling first leaves only one pending Hide.
		CancelInvoke("Hide");
		Invoke("Hide", Random.Range(2.0f, 5.0f));
	}
	
	public void Hide()
	{
		Vector3 thePos = Pivot.position;
		Vector3 theRot = Vector3.zero;
		
		// The ghost leaves toward whichever side it is already on, tilting the opposite way from
		// its entrance.
		if(thePos.x > 0.0f)
		{
			thePos.x = 4.0f;
			theRot.z = -20.0f;
		}
		else
		{
			thePos.x = -4.0f;
			theRot.z = 20.0f;
		}
		
		// send ghost out
		iTween.MoveTo(Pivot.gameObject, iTween.Hash(
			"position", thePos,
			"time", 2.0f,
			"easetype", iTween.EaseType.easeInSine,
			"delay", 0.5f));
		iTween.RotateTo(Body.gameObject, iTween.Hash(
			"rotation", theRot,
			"time", 1.5f,
			"easetype", iTween.EaseType.easeInSine));
	}
	
	public void Touch()
	{
		if(!bIsFleeing)
		{
			StartCoroutine(Flee());
		}
	}
	
	private IEnumerator Flee()
	{
		bIsFleeing = true;
		
		CancelInvoke("Hide");
		
		iTween.Stop(Pivot.gameObject);
		iTween.Stop(Body.gameObject);
		
		Vector3 thePos = Pivot.position;
		Vector3 theRot = Vector3.zero;
		
		if(thePos.x > 0.0f)
		{
			thePos.x = 4.0f;
			theRot.z = -20.0f;
		}
		else
		{
			thePos.x = -4.0f;
			theRot.z = 20.0f;
		}
		
		// send ghost out
		iTween.MoveTo(Pivot.gameObject, iTween.Hash(
			"position", thePos,
			"time", 0.75f,
			"easetype", iTween.EaseType.linear));
		iTween.RotateTo(Body.gameObject, iTween.Hash(
			"rotation", theRot,
			"time", 0.5f,
			"easetype", iTween.EaseType.linear));
		
		// The next appearance uses the following marker, wrapping to 0 after the last.
		nVisPtIndex++;
		if(nVisPtIndex >= VisPts.Length)
		{
			nVisPtIndex = 0;
		}
		
		// Matches the 0.75 second exit so the ghost is off-screen before Show moves it.
		yield return new WaitForSeconds(0.75f);

		Show(eFace.Normal, nVisPtIndex);
		
		bIsFleeing = false;
	}
}
