using System;
using UnityEngine;
using UnityEngine.UI;

public class WeaponSlotManager : MonoBehaviour
{
    [SerializeField] Text weaponListText;

    private void OnEnable()
    {
        Refresh();
    }

    /// <summary>
    /// Lists every owned weapon (Level above 0) with its level, one a line.
    /// </summary>
    public void Refresh()
    {
        string list = string.Empty;
        foreach (EWeapon weapon in Enum.GetValues(typeof(EWeapon)))
        {
            MyWeaponData data = InventoryManager.Instance.GetWeaponData(weapon);
            if (data.Level > 0)
            {
                list += LanguageManager.instance.translate(data.baseData.name) + " Lv." + data.Level + "\n";
            }
        }
        weaponListText.text = list;
    }
}
