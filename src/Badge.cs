/*
 * Shows a count on the badge, or "+" for zero or less, and picks the one- or two-digit backing by
 * value.
 */
using UnityEngine;

public class Badge : MonoBehaviour
{
	public TextMesh Text;
	public GameObject Digit1Back;
	public GameObject Digit2Back;
	
	public void SetCount(int inCount)
	{
	Text.text				= inCount > 0 ? inCount.ToString() : "+";
	Text.gameObject.active	= true;
		Digit1Back.SetActive(inCount < 10);
		Digit2Back.SetActive(inCount >= 10);
	}
}
