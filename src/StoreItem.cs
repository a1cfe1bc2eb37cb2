/*
 * Fills one store entry from a StoreItemData record: it hides the sale and new badges when they do
 * not apply, then sets title, subtitle, cost and icon from the item type.
 */
using UnityEngine;

public class StoreItem : MonoBehaviour
{
	public Renderer		Icon;
    public TextMesh		TextTitle;
    public TextMesh		TextSubtitle;
    public TextMesh		TextCost;
    public GameObject	SaleGO;
    public GameObject	NewGO;

    private StoreItemData mData = null;
    public StoreItemData Data
    {
        get { return mData; }
    }

    public void Setup(StoreItemData inData, int inListIndex, int inListRange)
    {
        mData = inData;

        if(!inData.is_sale) {
            SaleGO.SetActive(false);
        }

        if(!inData.is_new)
        {
            NewGO.SetActive(false);
        }

        // "lookup" and "bomb" put the quantity in the subtitle, so a quantity of 5 gives "5
        // Bombs"; "ultimate" has a fixed subtitle.
        switch(inData.type) {
            case "lookup":
                TextTitle.text = "Lookups";
                TextSubtitle.text = string.Format("{0} Dictionary lookups", inData.quantity);
				TextCost.text = inData.cost.ToString();
				Icon.material.mainTexture = Resources.Load("Prefabs/FormStore/Icon_Lookups_IAP") as Texture;
				break;
			case "bomb":
                TextTitle.text = "Bomb";
                TextSubtitle.text = string.Format("{0} Bombs", inData.quantity);
                TextCost.text = inData.cost.ToString();
				Icon.material.mainTexture = Resources.Load("Prefabs/FormStore/Icon_Bomb_IAP") as Texture;
				break;
			case "ultimate":
                TextTitle.text = "Ultimate Ghost";
                TextSubtitle.text = string.Format("Unlock Ultimate Ghost");
                TextCost.text = inData.cost.ToString();
				Icon.material.mainTexture = Resources.Load("Prefabs/FormStore/Icon_Premium_IAP") as Texture;
				break;
			// Unknown types show placeholder text and leave the icon texture unchanged.
			default:
                TextTitle.text = "Unknown";
                TextSubtitle.text = "Unknown Store Item";
				TextCost.text = "???";
                break;
        }
    }
}
