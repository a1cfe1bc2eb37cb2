/*
 * Fills one store entry from an AndroidIapData record. Setup hides the sale and new badges when
 * they do not apply and maps iap_string to a title and icon texture. Colour-set products instead
 * show swatches coloured from the matching BoxIAP set. SetupItem picks between the icon layout
 * (TypeGeneric) and the swatch layout (TypeColor) by disabling the other one.
 */
using UnityEngine;

public class IAPItem : MonoBehaviour
{
    public Renderer		Icon;
    public TextMesh		TextTitle;
    public TextMesh		TextCost;
    public GameObject	SaleGO;
    public GameObject	NewGO;
	
	public GameObject 	TypeGeneric;
	public GameObject 	TypeColor;
	
    private AndroidIapData 	mData = null;
    public AndroidIapData Data
    {
        get { return mData; }
    }
	
	public MeshRenderer[]	Colors;
	
    public void Setup(AndroidIapData inData, int inListIndex, int inListRange)
    {
        mData = inData;

        // Badges are only turned off here, never on.
        if(!inData.is_sale) {
            SaleGO.SetActive(false);
        }

        if(!inData.is_new)
        {
            NewGO.SetActive(false);
        }

        switch(mData.iap_string)
        {
            case "noads":
                SetupItem("No Ads", "Icon_Ads");
				break;
			case "shaperectangle":
                SetupItem("Rectangle", "Rectangle_Icon");
				break;
			case "shapediamond":
                SetupItem("Diamond", "Diamond_Icon");
				break;
			case "shapepyramid":
                SetupItem("Pyramid", "Pyramid_Icon");
				break;
			case "shapedodecahedron":
                SetupItem("Dodecahedron", "Dodecahedron_Icon");
				break;
			case "shapeicosaedron":
                SetupItem("Gem", "Icosahedron_Icon");
				break;
			case "shapepentagonprism":
                SetupItem("Prism", "PentagonalPrism_Icon");
				break;
			case "shapesphere":
                SetupItem("Globe", "Globe_Icon");
				break;
				
			case "colorset1":
			case "colorset2":
			case "colorset3":
			case "colorset4":
			case "colorset5":
			case "colorset6":
                // Both arguments stay null, which selects the colour branch and leaves the title
                // text null.
                SetupItem();
				break;
			
			default:
                // Unrecognised products still show their cost under the title "Unknown", and the
                // single-space texture name still takes the icon branch.
                SetupItem("Unknown", " ");
                break;
        }
    }
	
    private void SetupItem(string sItemName = null, string sNameTexture = null)
    {
        TextCost.text = mData.cost;
		TextTitle.text = sItemName;
		
		// A non-null texture name marks an icon product, so the swatch layout is hidden.
		if(sNameTexture != null) // texture item
		{
			TypeColor.SetActive(false);
			
			// switch icon
			Icon.material.mainTexture = Resources.Load("Prefabs/FormStore/" + sNameTexture) as Texture;
		}
		else // box color item
		{
			// set color
			TypeGeneric.SetActive(false);
			// Set1 is kept if iap_string matches none of the cases.
			BoxIAP.eColors theColor = BoxIAP.eColors.Set1;
			switch(mData.iap_string)
			{
	            case "colorset1": 		theColor = BoxIAP.eColors.Set1;
					break;
				case "colorset2":		theColor = BoxIAP.eColors.Set2;
					break;
				case "colorset3": 		theColor = BoxIAP.eColors.Set3;
					break;
	            case "colorset4": 		theColor = BoxIAP.eColors.Set4;
					break;
	            case "colorset5": 		theColor = BoxIAP.eColors.Set5;
					break;
	            case "colorset6": 		theColor = BoxIAP.eColors.Set6;
					break;
	        }
			
			Color[] theColorSet = BoxIAP.Instance.ReturnColorSet(theColor);
			// Swatch i takes colour i, so the returned set must hold at least as many colours as
			// Colors has renderers.
			for(int i=0; i<Colors.Length; ++i)
			{
				Colors[i].material.SetColor("_Color", theColorSet[i]);
			}
		}
    }
}
