/*
 * Keeps its object alive across scene loads, opens an analytics session on start, closes it on
 * pause and reopens it on resume.
 */
using UnityEngine;

public class FlurryHelper : MonoBehaviour
{

	//------------------------------------------------------
	// Use this for initialization
	void Start ()
	{
		DontDestroyOnLoad(gameObject);
		FlurryBinding.StartSession();
	}
	//------------------------------------------------------
	void OnApplicationPause(bool inPaused)
	{
		if(inPaused)
		{
		FlurryBinding.EndSession();
		}
		else
		{
		FlurryBinding.StartSession();
		}
	}	
}
