/*
 * A persistent singleton holding each weapon's level, where level 0 means not owned, plus the
 * equipped weapon. Awake reads a JSON record from ObscuredPrefs, and any read or parse failure
 * leaves the defaults. AddNewWeapon raises a level and then saves the whole record. Each entry
 * links to DataManager's static WeaponData, so DataManager's Awake must run first.
 */
using System;
using System.Text.Json;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{
    public static InventoryManager Instance;

    const string SAVEKEY = "InventoryData";
    /// <summary>
    /// IncludeFields is needed because SaveFormat uses public fields, which System.Text.Json skips
    /// by default.
    /// </summary>
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

    public EWeapon equipWeapon;
    MyWeaponData[] weapons;

    class SaveFormat
    {
        public int[] levels;
        public EWeapon equipWeapon;
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        SaveFormat save = null;
        try
        {
            save = JsonSerializer.Deserialize<SaveFormat>(ObscuredPrefs.GetString(SAVEKEY), jsonOptions);
        }
        catch (Exception)
        {
        }
        weapons = new MyWeaponData[Enum.GetValues(typeof(EWeapon)).Length];
        for (int i = 0; i < weapons.Length; i++)
        {
            // A missing or shorter saved array gives level 0 to the extra weapons, so adding enum
            // members keeps old saves loadable.
            int level = save != null && save.levels != null && i < save.levels.Length ? save.levels[i] : 0;
            weapons[i] = new MyWeaponData { Level = level, baseData = DataManager.Instance.GetWeaponData((EWeapon)i) };
        }
        if (save != null)
            equipWeapon = save.equipWeapon;
    }

    public MyWeaponData GetWeaponData(EWeapon weapon)
    {
        return weapons[(int)weapon];
    }

    public void AddNewWeapon(EWeapon weapon, int count)
    {
        // Each copy adds one level, so a weapon at 0 becomes owned at level count.
        weapons[(int)weapon].Level += count;
        SaveData();
    }

    public void SaveData()
    {
        SaveFormat save = new SaveFormat { levels = new int[weapons.Length], equipWeapon = equipWeapon };
        for (int i = 0; i < weapons.Length; i++)
            save.levels[i] = weapons[i].Level;
        ObscuredPrefs.SetString(SAVEKEY, JsonSerializer.Serialize(save, jsonOptions));
    }
}
