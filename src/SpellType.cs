/// <summary>
/// Shot pattern of the player launcher: 0 is Focus and 1 is Spread. None lies outside that range so
/// the spell screen, which indexes by the number, never shows it.
/// </summary>
public enum SpellType
{
	None = -1,
	Focus = 0,
	Spread = 1
}
