/// <summary>
/// A static per-weapon record built by DataManager: class, skill and name key.
/// </summary>
public class WeaponData
{
    public EObjectClass weaponClass;
    public ESkill weaponSkill;
    public string name;
}
