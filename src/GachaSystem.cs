using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gacha reveal: shows which box was opened, then each won weapon as UI_Store.ShowNext hands it on.
/// </summary>
public class GachaSystem : MonoBehaviour
{
    [SerializeField] Text boxText;
    [SerializeField] Text weaponText;

    public void SetWoodBox()
    {
        SetBox("Wood Box");
    }

    public void SetSilverBox()
    {
        SetBox("Silver Box");
    }

    public void SetGoldBox()
    {
        SetBox("Gold Box");
    }

    void SetBox(string box)
    {
        gameObject.SetActive(true);
        boxText.text = box;
        weaponText.text = string.Empty;
    }

    public void ShowNextWeapon(EWeapon weapon)
    {
        WeaponData data = DataManager.Instance.GetWeaponData(weapon);
        weaponText.font = LanguageManager.instance.getLanguageFont();
        weaponText.text = LanguageManager.instance.translate(data.name) + " (" + data.weaponClass + ")";
    }
}
