using UnityEngine;

/// <summary>
/// Measures text for Wordwrap with a TextMesh of its own, in that text's units (about one unit a
/// character), which the labels that show the wrapped text scale to their size. TS is the one in
/// the scene.
/// </summary>
public class TextHandler : MonoBehaviour
{
	public static TextHandler TS;

	public TextMesh Measure;

	/// <summary>
	/// The width the main camera sees, in world units.
	/// </summary>
	public static float ScreenWidthWorld
	{
		get
		{
			Camera theCamera = Camera.main;
			return theCamera.orthographicSize * 2.0f * theCamera.aspect;
		}
	}

	private void Awake()
	{
		TS = this;
	}

	public float GetTextWidth(string inText)
	{
		Measure.text = inText;
		float theWidth = Measure.renderer.bounds.size.x;
		// Cleared again, so the measuring text never shows.
		Measure.text = string.Empty;
		return theWidth;
	}
}
