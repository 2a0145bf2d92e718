/// <summary>
/// Companion. The number indexes GeneralData.RakyanStatus (4 entries) and the name builds the
/// resource names (e.g. Prefabs/GamePlay/Rakyan/Reta).
/// </summary>
public enum RakyanType
{
	Reta = 0,
	Wisana = 1,
	Rawaja = 2,
	Aruna = 3
}
