/// <summary>
/// Sound menu types; MAX has value 2, placed after None and Click.
/// </summary>
public enum MenuTypeForSounds
{
	None,
	Click,
	MAX
}
