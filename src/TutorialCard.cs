using UnityEngine;

public class TutorialCard : MonoBehaviour
{
	private const float WORDWRAP_DESC_LEN = 52.5f;
	
	public TextMesh TextDescription;
	
	public void Setup(string inText)
	{
		// Wraps the text at 52.5, in Wordwrap's units.
		TextDescription.text = Wordwrap.Wrap(inText, WORDWRAP_DESC_LEN);
		
		// ensure that it's displayed on top of card
		TextDescription.renderer.material.renderQueue += 2;
	}
}
