/// <summary>
/// One axis or an axis pair: X, Y, Z, XZ, XY or ZY.
/// </summary>
public enum eAxisCheck
{
	X,
	Y,
	Z,
	XZ,
	XY,
	ZY
}
