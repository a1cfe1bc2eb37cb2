/*
 * Fills a list entry with a shape's name, description and optional texture, and gives its
 * ObderexUIListButton the shape number as both of its index fields.
 */
using UnityEngine;

public class ItemShape : MonoBehaviour
{
    public MeshRenderer theImage;
    public TextMesh theName;
    public TextMesh theDescription;
    public int nShapeNumber;

    public void Setup(string sName, string sDescription, int nShapeNumber, Texture2D theTex = null)
    {
        // Without a texture, the material keeps its current one.
        if (theTex != null)
        {
            theImage.renderer.material.SetTexture("_MainTex", theTex);
        }
        theName.text = sName;
        theDescription.text = sDescription;
        this.nShapeNumber = nShapeNumber;
        ObderexUIListButton theListButton = GetComponent<ObderexUIListButton>();
        theListButton.nIndex = theListButton.nIndexInList = nShapeNumber;
    }
}
