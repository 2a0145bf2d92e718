/// <summary>
/// Shot pattern of the player launcher: 0 is Focus and 1 is Spread (the spell screen indexes by the number).
/// </summary>
public enum SpellType
{
	Focus = 0,
	Spread = 1
}
