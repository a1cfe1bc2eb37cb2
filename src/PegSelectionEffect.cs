/*
 * Plays an animation on a copy of a peg's mesh placed at the peg's origin, then destroys itself
 * after lifeTime seconds. StartEffect must be called once after the effect is instantiated.
 */
using UnityEngine;
using System.Collections;

public class PegSelectionEffect : MonoBehaviour 
{
	Peg myPeg;
	public float lifeTime = 1f;
	
	void Start()
	{
		
	}
	
	public void StartEffect(Peg peg)
	{
		
		myPeg = peg;

        transform.parent = myPeg.transform;
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;

		GetComponent<MeshFilter>().mesh = myPeg.GetComponent<MeshFilter>().mesh;
		animation.Play();
		StartCoroutine( LifeTimer() );
	}
	
	IEnumerator LifeTimer()
	{
		yield return new WaitForSeconds( lifeTime );
		Destroy( gameObject );
	}
}
