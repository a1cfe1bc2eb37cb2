/*
 * Plays a short particle burst over a captured face. StartEffect attaches it to the face with an
 * identity local transform, copies the face's mesh data into myMesh, and tints the particles with
 * the current game colour at 0.7 alpha. The object destroys itself after lifeTime seconds, and
 * Update starts the particles once on its first frame.
 */
using UnityEngine;
using System.Collections;

public class BoxCompletionEffect : MonoBehaviour 
{
	private Box myBox;
	public Mesh myMesh;
	private bool played;
	
	public float lifeTime = 2.0f;
	
	void Start() 
	{
		
	}
	
	void Update() 
	{
		if(!played)
		{
			particleSystem.Play();
			played = true;
		}
	}
	
	public void StartEffect(Box theBox)
	{
		myBox = theBox;
		transform.parent = myBox.transform;
		
		transform.localPosition = Vector3.zero;
		transform.localRotation = Quaternion.identity;
		transform.localScale = Vector3.one;
		
		var originalMesh = myBox.GetComponent<MeshFilter>().mesh;
		
		myMesh.Clear();
		myMesh.vertices	= originalMesh.vertices;
		myMesh.uv 		= originalMesh.uv;
		myMesh.normals 	= originalMesh.normals;
		myMesh.triangles = originalMesh.triangles;
		
		var desiredColor = BoxMiUp.Instance.CurrentGame.CurrentColor;
		desiredColor.a = 0.7f;
		particleSystem.renderer.material.color = desiredColor;
		
		StartCoroutine(LifeTimer());
	}
	
	IEnumerator LifeTimer()
	{
		yield return new WaitForSeconds(lifeTime);
		Destroy(gameObject);
	}
}
