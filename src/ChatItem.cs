/*
 * Fills one chat row. For message rows it word-wraps the text, swaps certain characters for inline
 * quad images, and builds a stretchable speech-bubble mesh around the rendered text; date rows
 * only get their text. The bubble is a 4x4 vertex grid whose corner cells keep a fixed world size
 * while the middle cells stretch, and Them rows mirror it to the left. Setup sets the text before
 * BuildBubbleForText because the bubble is sized from the text renderer's current world bounds.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class ChatItem : MonoBehaviour
{
	public enum eType
	{
		Me,
		Them,
		Date,
	}
	
	public eType Type;
	public TextMesh TextMsg;
	public MeshFilter MeshBg;
	public Renderer Icon;
	public GameObject[] Backs;
	public int WordWrapLen = 26;
	/// <summary>
	/// When false, ReplaceWithEmoji leaves the text untouched and cuts the renderer down to its
	/// first material.
	/// </summary>
	public bool EmojiOverWrite = false;
	
	private System.DateTime mChatTime;
		
	public System.DateTime Time
	{
		get { return mChatTime; }
		set { mChatTime = value; }
	}

	//--------------------------------------------------
	public void Setup(string inChatText, Texture inPic, bool inShowPic)
	{
		if(Type == eType.Me || Type == eType.Them)
		{
			string sWordWrapedText = Wordwrap.Wrap(inChatText, WordWrapLen);
			
			TextMsg.text = ReplaceWithEmoji(sWordWrapedText);
			BuildBubbleForText(TextMsg);
		}
		else if(Type == eType.Date)
		{
			TextMsg.text = inChatText;
		}
		
		// The icon is hidden only when not shown; when shown with a null texture, the icon keeps
		// whatever texture it already had.
		if (!inShowPic)
		{
			if (Icon)
			{
				Icon.gameObject.SetActive(false);
			}
		}
		else if (inPic != null)
		{
			SetPic(inPic);
		}
	}
	
	//-------------------------------------------------------
	private string ReplaceWithEmoji(string sInputString)
	{
		if(EmojiOverWrite) 
		{
			// Each of three characters becomes a rich-text quad tag drawing from material index 1,
			// the text renderer's second material, with x offsets 0, 0.25 and 0.5 selecting
			// quarter-wide strips of its texture.
			string sReplacedText = Regex.Replace(sInputString, @"[\u00E7]", " <quad material=1 size=100 x=0 y=0 width=0.25 height=1/> ");
			sReplacedText = Regex.Replace(sReplacedText, @"[\u0107]", " <quad material=1 size=100 x=0.25 y=0 width=0.25 height=1/> ");
			sReplacedText = Regex.Replace(sReplacedText, @"[\u010D]", " <quad material=1 size=100 x=0.5 y=0 width=0.25 height=1/> ");
			
			// Unchanged text means no quad was added, so the renderer is cut to its first
			// material; otherwise the second material is kept for the quad tags to reference.
			if(sInputString == sReplacedText)
			{
				Material[] aTempMaterial = new Material[1];
				aTempMaterial[0] = TextMsg.gameObject.GetComponent<MeshRenderer>().materials[0];
				TextMsg.gameObject.GetComponent<MeshRenderer>().materials = aTempMaterial;
			}
			
			return sReplacedText;
		}
		else
		{
			Material[] aTempMaterial = new Material[1];
			aTempMaterial[0] = TextMsg.gameObject.GetComponent<MeshRenderer>().materials[0];
			TextMsg.gameObject.GetComponent<MeshRenderer>().materials = aTempMaterial;
			
			return sInputString;
		}
	}
	//--------------------------------------------------
	void BuildBubbleForText(TextMesh inText)
	{
	float		BUBBLE_MARGIN_X				= 0.1f;
	float		BUBBLE_MARGIN_Y				= 0.15f;
	float		BUBBLE_CORNER_SIZE			= 0.4f;
	float		BUBBLE_CORNER_X				= 0.06f;
	float		BUBBLE_TXT_MARGIN_Y			= -0.05f;
	
		// get the extents of the text
	Bounds ChatBubbleBounds					= inText.renderer.bounds;
	
	Vector3 		Size					= ChatBubbleBounds.size;
	// Adds both corners minus a margin: for text bounds of 2 x 0.5, Size becomes 2+0.8-0.1 = 2.7
	// by 0.5+0.8-0.15 = 1.15.
	Size.x									+= BUBBLE_CORNER_SIZE*2-BUBBLE_MARGIN_X;
	Size.y									+= BUBBLE_CORNER_SIZE*2-BUBBLE_MARGIN_Y;
	
	float		ScaleX						= 0.5f;
	float		ScaleY						= -0.5f;
	float		Width						= Size.x;
	float		Height						= Size.y;
	float		OffX						= -BUBBLE_CORNER_SIZE+BUBBLE_CORNER_X;
	float		OffY						= BUBBLE_CORNER_SIZE+BUBBLE_TXT_MARGIN_Y;
	// Corner size as a fraction of the bubble: 0.4/2.7 ≈ 0.148, so after scaling by Width the
	// corner columns come back to exactly 0.4 units whatever the text length.
	float		RelCornerSizeX				= BUBBLE_CORNER_SIZE/Size.x;
	float		RelCornerSizeY				= BUBBLE_CORNER_SIZE/Size.y;
		
	// For Them, the x mapping flips so the bubble grows leftward from the origin, and the text is
	// moved left by its own width to sit inside it.
	if (Type == eType.Them) 
			{
		ScaleX							= -ScaleX;
		OffX							= -OffX;
		Vector3 UpdatedTextPos			= inText.transform.position;
		UpdatedTextPos.x				-= inText.renderer.bounds.size.x;
		inText.transform.position			= UpdatedTextPos;
		}
	// 4x4 grid of points
	Vector3[] Points					= new Vector3[16];
	Vector3[] Normals					= new Vector3[16];
	Vector2[] UVs						= new Vector2[16];
				
	// A unit square grid from -0.5 to 0.5, with the inner rows and columns inset by the relative
	// corner size.
	Points[0]						= new Vector3(-0.5f, 0.5f);
	Points[1]						= new Vector3(-0.5f + RelCornerSizeX, 0.5f);
	Points[2]						= new Vector3(+0.5f - RelCornerSizeX, 0.5f);
	Points[3]						= new Vector3(0.5f, 0.5f);

	Points[4]						= new Vector3(-0.5f, 0.5f - RelCornerSizeY);
	Points[5]						= new Vector3(-0.5f + RelCornerSizeX, 0.5f - RelCornerSizeY);
	Points[6]						= new Vector3(+0.5f - RelCornerSizeX, 0.5f - RelCornerSizeY);
	Points[7]						= new Vector3(0.5f, 0.5f - RelCornerSizeY);

	Points[8]						= new Vector3(-0.5f, -0.5f + RelCornerSizeY);
	Points[9]						= new Vector3(-0.5f + RelCornerSizeX, -0.5f + RelCornerSizeY);
	Points[10]						= new Vector3(+0.5f - RelCornerSizeX, -0.5f + RelCornerSizeY);
	Points[11]						= new Vector3(0.5f, -0.5f + RelCornerSizeY);

	Points[12]						= new Vector3(-0.5f, -0.5f);
	Points[13]						= new Vector3(-0.5f + RelCornerSizeX, -0.5f);
	Points[14]						= new Vector3(+0.5f - RelCornerSizeX, -0.5f);
	Points[15]						= new Vector3(0.5f, -0.5f);
				
		// UVs pin the outer ring to the texture edges and collapse both inner rows and columns
		// onto 0.5, so the corners show the texture's quarters unstretched while the middle cells
		// stretch its centre line.
		UVs[0]						= new Vector2(0, 1);
		UVs[1]						= new Vector2(0.5f, 1);
		UVs[2]						= new Vector2(0.5f, 1);
		UVs[3]						= new Vector2(1, 1);
			
		UVs[4]						= new Vector2(0, 0.5f);
		UVs[5]						= new Vector2(0.5f, 0.5f);		
		UVs[6]						= new Vector2(0.5f, 0.5f);
		UVs[7]						= new Vector2(1, 0.5f);
				
		UVs[8]						= new Vector2(0, 0.5f);
		UVs[9]						= new Vector2(0.5f, 0.5f);
		UVs[10]						= new Vector2(0.5f, 0.5f);
		UVs[11]						= new Vector2(1, 0.5f);
				
		UVs[12]						= new Vector2(0, 0);
		UVs[13]						= new Vector2(0.5f, 0);
		UVs[14]						= new Vector2(0.5f, 0);
		UVs[15]						= new Vector2(1, 0);
		
		for (int i = 0; i < Points.Length; i++) 
		{
		// Maps x from -0.5..0.5 to 0..Width (or -Width..0 for Them) plus OffX, and y to -Height..0
		// plus OffY, so the bubble hangs below and beside the origin.
		Points[i].x					= (Points[i].x+ScaleX)*Width+OffX;
		Points[i].y					= (Points[i].y+ScaleY)*Height+OffY;
		}
		for (int i = 0; i < Normals.Length; ++i) 
		{
		Normals[i]					= transform.forward;
		}

		// Two triangles for each of the 3x3 cells, 54 indices in all; the cell at row r, column c
		// uses vertices 4r+c, 4r+c+1, 4r+c+5 and 4r+c+4.
		int[] Triangles  				= new int[]
		{
		0,	1,	5,	5,	4,	0,
		1,	2,	6,	6,	5,	1,
		2,	3,	7,	7,	6,	2,
		
		4,	5,	9,	9,	8,	4,
		5,	6,	10,	10,	9,	5,
		6,	7,	11,	11,	10, 6,
		
		8,	9,	13,	13,	12,	 8,
		9,	10,	14,	14,	13,	 9,
		10, 11,	15, 15,	14, 10
		};
		
		// A new Mesh is built on every call and assigned to MeshBg, so each Setup replaces the
		// previous bubble.
		Mesh Mesh					= new Mesh();
		Mesh.name					= gameObject.name;

		Mesh.vertices				= Points;
		Mesh.normals				= Normals;
		Mesh.uv						= UVs;
		Mesh.triangles				= Triangles;
		Mesh.RecalculateBounds();
		Mesh.Optimize();
		
		MeshBg.mesh					= Mesh;
	}
	//--------------------------------------------------
	public void SetPic(Texture inTexture)
	{
	// Reading .material gives this renderer its own material instance, so other items sharing the
	// material keep their texture.
	Icon.renderer.material.mainTexture	= inTexture;
	}
}
