/// <summary>
/// Size of the play field in world units (one unit per screen pixel at the design resolution).
/// </summary>
public static class GameConstants
{
	public const float GAMEPLAY_WIDTH = 960.0f;
	public const float GAMEPLAY_HEIGHT = 640.0f;
}
