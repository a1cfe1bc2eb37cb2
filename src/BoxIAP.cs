using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// What the store sells for this game, and what the player owns of it. The cube is free; every
/// other shape is owned only once the billing service reports it bought.
/// </summary>
public class BoxIAP
{
	public enum eShape
	{
		Cube,
		Rectangle,
		Diamond,
		Pyramid,
		Dodecahedron,
		Icosahedron,
		PentagonPrism,
		Sphere,
	}

	public enum eColors
	{
		Set1,
		Set2,
		Set3,
		Set4,
		Set5,
		Set6,
	}

	/// <summary>
	/// The IAP of each shape, in eShape order; the free cube has none.
	/// </summary>
	public static readonly string[] SHAPE_IAPS = { null, "shaperectangle", "shapediamond", "shapepyramid", "shapedodecahedron", "shapeicosaedron", "shapepentagonprism", "shapesphere" };
	public static readonly string[] SHAPE_NAMES = { "Cube", "Rectangle", "Diamond", "Pyramid", "Dodecahedron", "Gem", "Prism", "Globe" };

	private static readonly Color[][] COLOR_SETS =
	{
		new Color[] { Color.blue, Color.cyan, Color.green, Color.white },
		new Color[] { Color.red, Color.magenta, Color.yellow, Color.white },
		new Color[] { new Color(1.0f, 0.5f, 0.0f), new Color(0.5f, 0.25f, 0.0f), Color.yellow, Color.black },
		new Color[] { new Color(0.5f, 0.0f, 1.0f), Color.magenta, Color.blue, Color.gray },
		new Color[] { Color.green, new Color(0.0f, 0.5f, 0.0f), Color.cyan, Color.gray },
		new Color[] { Color.gray, Color.white, Color.black, Color.red },
	};

	private static BoxIAP mInstance;
	public static BoxIAP Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new BoxIAP();
			}
			return mInstance;
		}
	}

	private List<string> mOwnedIAPs = new List<string>();

	private BoxIAP()
	{
		OnePF.OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceeded;
	}

	public bool IsShapeOwned(eShape inShape)
	{
		string theIAP = SHAPE_IAPS[(int)inShape];
		return theIAP == null || mOwnedIAPs.Contains(theIAP);
	}

	public Color[] ReturnColorSet(eColors inColors)
	{
		return COLOR_SETS[(int)inColors];
	}

	private void OnPurchaseSucceeded(OnePF.Purchase inPurchase)
	{
		mOwnedIAPs.Add(inPurchase.Sku);
	}
}
