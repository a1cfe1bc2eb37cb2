using UnityEngine;

/// <summary>
/// Marks a button as an entry of a list; the form reads the indexes from Gui.Gui.FocusControl.
/// </summary>
public class ObderexUIListButton : MonoBehaviour
{
	public int nIndex;
	public int nIndexInList;
}
