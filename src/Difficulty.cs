/// <summary>
/// Game difficulty. The number picks the block of five high scores ((int)difficulty * 5) and the
/// name is part of the data file names (e.g. Data/Waves/1-1Normal), so Easy, Normal and Hard must
/// keep these values and names.
/// </summary>
public enum Difficulty
{
	Easy = 0,
	Normal = 1,
	Hard = 2
}
