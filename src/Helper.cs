using UnityEngine;

/// <summary>
/// Small helpers shared by the forms.
/// </summary>
public class Helper
{
	/// <summary>
	/// Puts the picture on the material so that it fills a square: the longer side is scaled down
	/// to the shorter one and centred. A 200x100 picture gives scale (0.5, 1) and offset (0.25, 0).
	/// </summary>
	public static void SquareScaleMaterial(Material inMaterial, Texture2D inTexture)
	{
		inMaterial.mainTexture = inTexture;

		Vector2 theScale = Vector2.one;
		if (inTexture.width > inTexture.height)
		{
			theScale.x = (float)inTexture.height / inTexture.width;
		}
		else if (inTexture.height > inTexture.width)
		{
			theScale.y = (float)inTexture.width / inTexture.height;
		}
		inMaterial.mainTextureScale = theScale;
		inMaterial.mainTextureOffset = new Vector2((1.0f - theScale.x) * 0.5f, (1.0f - theScale.y) * 0.5f);
	}

	/// <summary>
	/// Slides a form's Anim in from inOffsetX to where it stands; an offset of zero shows it in place.
	/// </summary>
	public static void SlideIn(GameObject inAnim, float inOffsetX)
	{
		if (inOffsetX != 0.0f)
		{
			Vector3 theStartPos = inAnim.transform.position;
			theStartPos.x = inOffsetX;
			iTween.MoveFrom(inAnim, iTween.Hash("position", theStartPos, "time", 0.5f));
		}
	}
}
