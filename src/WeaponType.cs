/// <summary>
/// Special weapon. The number indexes GeneralData.WeaponStatus (5 entries) and the name builds the
/// resource names (e.g. Equip/Weapon/Laser).
/// </summary>
public enum WeaponType
{
	Laser = 0,
	ArcLaser = 1,
	Bomb = 2,
	Melee = 3,
	Vortex = 4
}
