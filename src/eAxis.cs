/// <summary>
/// Single-axis choice among X, Y and Z; X is the default value.
/// </summary>
public enum eAxis
{
	X,
	Y,
	Z
}
