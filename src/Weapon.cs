/// <summary>
/// The player's current weapon, wrapping its owned level data.
/// </summary>
public class Weapon
{
    public MyWeaponData weaponData;
}
