/// <summary>
/// Three-way choice: no axis alignment, or alignment along X or Y.
/// </summary>
public enum AlignToAxis
{
	None,
	X,
	Y
}
