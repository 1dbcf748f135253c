/*
 * A persistent singleton that builds the static game tables in Awake: one WeaponData per EWeapon,
 * derived from a rank string, and four costumes for each of the five costume types. A later copy
 * destroys itself, so the first instance and its tables survive scene loads. Weapon lookups index
 * the table by enum value, while price lookups walk every costume array by key.
 */
using System;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    public static DataManager Instance;

    public CostumeClothesData[] clothesDatas;
    public CostumeHeadData[] headDatas;
    public CostumePantsData[] pantsDatas;
    public CostumeHatData[] hatDatas;
    public CostumeShieldData[] shieldDatas;

    // Rank of each EWeapon in enum order.
    const string WEAPONRANKS = "CCBASCCBACCBACBBS";
    /// <summary>
    /// This is indexed by (int)EWeapon, and its length comes from WEAPONRANKS, so the string keeps
    /// one letter for each of the 17 enum members.
    /// </summary>
    WeaponData[] weaponDatas;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        weaponDatas = new WeaponData[WEAPONRANKS.Length];
        for (int i = 0; i < weaponDatas.Length; i++)
        {
            // A rank letter becomes a class by its position in "CBAS". For example, SWORD_04
            // (index 3) has 'A', which is position 2, so class A. The skill cycles through the
            // four ESkill values by index, so SWORD_05 (index 4) gets CRITICAL_BUFF.
            weaponDatas[i] = new WeaponData
            {
                weaponClass = (EObjectClass)"CBAS".IndexOf(WEAPONRANKS[i]),
                weaponSkill = (ESkill)(i % 4),
                name = ((EWeapon)i).ToString()
            };
        }

        // These arrays are filled here, so PlayerInfo's costume price checks depend on this Awake
        // having run.
        clothesDatas = MakeCostumes<CostumeClothesData>("clothes");
        headDatas = MakeCostumes<CostumeHeadData>("head");
        pantsDatas = MakeCostumes<CostumePantsData>("pants");
        hatDatas = MakeCostumes<CostumeHatData>("hat");
        shieldDatas = MakeCostumes<CostumeShieldData>("shield");
    }

    // _01 is the free default, then one costume for coins, one for diamonds and one for ad views.
    static T[] MakeCostumes<T>(string prefix) where T : CostumeData, new()
    {
        int[] prices = { 0, 3000, 100, 3 };
        EGetCostumeType[] types = { EGetCostumeType.GOLD, EGetCostumeType.GOLD, EGetCostumeType.DIAMOND, EGetCostumeType.ADVERTISEMENT };
        T[] result = new T[prices.Length];
        for (int i = 0; i < result.Length; i++)
        {
            // This yields keys "clothes_01" through "clothes_04". The single "_0" prefix keeps two
            // digits only while there are nine or fewer entries.
            string key = prefix + "_0" + (i + 1);
            // The key doubles as the name, which LanguageManager translates. The icon loads from
            // the Resources path "Costume/<key>".
            result[i] = new T { key = key, name = key, price = prices[i], type = types[i], icon = Resources.Load<Sprite>("Costume/" + key) };
        }
        return result;
    }

    public WeaponData GetWeaponData(EWeapon weapon)
    {
        // A value outside the 17 enum members throws IndexOutOfRangeException.
        return weaponDatas[(int)weapon];
    }

    public CostumeData[] GetCostumeDatas(ECostumeType type)
    {
        switch (type)
        {
            case ECostumeType.Clothes: return clothesDatas;
            case ECostumeType.Head: return headDatas;
            case ECostumeType.Pants: return pantsDatas;
            case ECostumeType.HAT: return hatDatas;
            default: return shieldDatas;
        }
    }

    /// <summary>
    /// This checks every type's array in ECostumeType order and returns the first match. An
    /// unmatched key yields 0, the same price as the free defaults.
    /// </summary>
    public int GetCostumePrice(string key)
    {
        foreach (ECostumeType type in Enum.GetValues(typeof(ECostumeType)))
        {
            foreach (CostumeData data in GetCostumeDatas(type))
            {
                if (data.key == key)
                    return data.price;
            }
        }
        return 0;
    }
}
