/*
 * The button starts a coroutine that downloads a page with WWW, shows the body or the error in a
 * label, and blanks it three seconds later.
 */
using UnityEngine;
using System.Collections;

public class TestWWW : MonoBehaviour
{
 
	string sStatus = string.Empty;
 
	void OnGUI()
	{
		if (GUI.Button(new Rect(20, 20, 140, 20), "Test WWW"))
		{
			StartCoroutine(DoWWW());
		}

		GUI.Label(new Rect(20, 50, 140, 20), sStatus);
	}

	void ClearStatus()
	{
		sStatus = string.Empty;
	}
    
	IEnumerator DoWWW()
	{
		sStatus = "downloading...";
		WWW theWWW = new WWW("http://studio.example/");
		// The coroutine resumes only after the download has finished.
		yield return theWWW;

		// An empty body is treated as a failure, so the error string is shown instead.
		if (theWWW.text.Length > 0)
		{
			sStatus = theWWW.text;
		}
		else
		{
			sStatus = theWWW.error;
		}

		// Invoke finds the method by its string name, so renaming ClearStatus would stop the
		// reset.
		Invoke("ClearStatus", 3f);
 
		yield return null;
	}
}
