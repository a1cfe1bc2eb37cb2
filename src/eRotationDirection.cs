/// <summary>
/// Rotation sense; Clockwise is member zero and so the default value.
/// </summary>
public enum eRotationDirection
{
	Clockwise,
	CounterClockwise
}
