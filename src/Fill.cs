/// <summary>
/// Fill modes: none, width, height, target sizes, or camera size minus target size.
/// </summary>
public enum Fill
{
    None,
    Width,
    Height,
    TargetWidth,
    TargetHeight,
    CamMinusTargetWidth,
    CamMinusTargetHeight
}
