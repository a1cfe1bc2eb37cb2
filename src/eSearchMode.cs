/// <summary>
/// Search scope: FirstLevel, the default, or AllChildren.
/// </summary>
public enum eSearchMode
{
	FirstLevel,
	AllChildren
};
