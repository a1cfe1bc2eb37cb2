/*
 * Exposes entry points that relay a message name to ParentForm, if assigned, or play the one-shot
 * sound Sound1.
 */
using UnityEngine;

public class AnimEventListener : MonoBehaviour
{
	public GameObject ParentForm;
	public Sound.eSoundID Sound1;
	
	public void DoSendMessage(string inMessage)
	{
		if (ParentForm)
		{
			ParentForm.SendMessage(inMessage);
		}
	}
	public void DoPlaySound1()
	{
		Sound.PlayOneShot(Sound1);
	}
}
