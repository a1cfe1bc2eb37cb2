using UnityEngine;

public class FormEula : MonoBehaviour {
	// Instance of this script for others to refer to
	public static FormEula mInstance;
	
	public TextMesh eulaLabel;
	
	private float SCROLL_OFFSET = 4f;
	
	void Awake() {
		mInstance = this;
	}

	// Use this for initialization
	void Start () {
		eulaLabel.text = Wordwrap.Wrap( eulaLabel.text, 50f );
		
		BoxCollider bc = eulaLabel.GetComponent<BoxCollider>();
		bc.size = eulaLabel.renderer.bounds.size;
		// Bounds are in world space, so the centre is taken into the label's own space.
		bc.center = eulaLabel.transform.InverseTransformPoint( eulaLabel.renderer.bounds.center );
		
		UITouch uit = eulaLabel.GetComponent<UITouch>();
		uit.BoundPosMin.y = eulaLabel.transform.position.y;
		// The top limit is the label's start height plus its wrapped text height, less
		// SCROLL_OFFSET, so scrolling stops 4 units before the last line leaves view.
		uit.BoundPosMax.y = uit.BoundPosMin.y + bc.size.y - SCROLL_OFFSET;
		
		// Hidden only after sizing, since the bounds are measured while it is still active.
		Hide();
	}
		
	// Hides the form.
	static public void Hide() {
		if( mInstance )
			mInstance.gameObject.SetActive( false );
	}
	
	// Shows the form.
	static public void Show() {
		if( mInstance )
			mInstance.gameObject.SetActive( true );
	}
	
	void GuiBack() {
		Hide();
		
		FormAccType.Show( 0f );
	}
}
