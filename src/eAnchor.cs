/// <summary>
/// Anchor choice: none, left or right; None is member zero, the default.
/// </summary>
public enum eAnchor
{
	None,
	Left,
	Right
}
