/// <summary>
/// Holds the player's level for one weapon, linked to its static WeaponData.
/// </summary>
public class MyWeaponData
{
    public int Level;
    public WeaponData baseData;
}
