/// <summary>
/// Boss laser colour. The number is the base sprite id of the colour in the laser collection: the
/// orb uses id + 1 and the beam id + 2, so the colours are spaced 3 apart.
/// </summary>
public enum LaserColors
{
	Red = 0,
	Blue = 3,
	Purple = 6,
	Green = 9
}
