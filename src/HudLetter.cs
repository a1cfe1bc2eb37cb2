/*
 * Returns a physics letter to its starting pose whenever it is enabled or disabled, and on
 * re-enable gives it a random sideways impulse.
 */
using UnityEngine;

public class HudLetter : MonoBehaviour
{
	private bool mSaved;
	private Vector3 mInitPos;
	private Quaternion mInitRot;
	
	private void Start()
	{
		// The first OnEnable runs before Start, so the pose is saved here and the first enable
		// gets no impulse.
		if(!mSaved)
		{
			mInitPos = rigidbody.position;
			mInitRot = rigidbody.rotation;
			mSaved = true;
		}
	}
	
	private void OnEnable()
	{
		if(mSaved)
		{
			transform.position = mInitPos;
			transform.rotation = mInitRot;
			
			rigidbody.AddForce(Random.Range(-1.0f, 1.0f), 0.0f, 0.0f, ForceMode.Impulse);
		}
	}
	
	private void OnDisable()
	{
		if(mSaved)
		{
			transform.position = mInitPos;
			transform.rotation = mInitRot;
		}
	}
}
