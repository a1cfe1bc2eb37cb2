using UnityEngine;

public class BoxMiUpGO : MonoBehaviour
{
	public static BoxMiUpGO mInstance
	{
		get;
		private set;
	}

	void Start()
	{
		// Only the first instance to start is kept, and any later one leaves mInstance unchanged.
		if( !mInstance )
		{
			mInstance = this;
		}
	}
}
