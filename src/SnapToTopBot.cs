/// <summary>
/// Vertical snapping choice: none, top or bottom; None is the default.
/// </summary>
public enum SnapToTopBot
{
	None,
	Top,
	Bottom
}
