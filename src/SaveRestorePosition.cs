/*
 * Puts the object back at the local position it had when Start first ran, each time the object is
 * re-enabled.
 */
using UnityEngine;

public class SaveRestorePosition : MonoBehaviour
{
	private Transform mTransform;
	private bool mRestoreSavedFlag = false;
	private Vector3 mRestoreSavedPos;
	
	private void Start()
	{
		mTransform = transform;
		mRestoreSavedPos = mTransform.localPosition;
		// The flag stops the first OnEnable, which runs before Start, from writing an unset
		// position.
		mRestoreSavedFlag = true; 
	}
	
	private void OnEnable()
	{
		if(mRestoreSavedFlag)
		{
			mTransform.localPosition = mRestoreSavedPos;
		}
	}
}
