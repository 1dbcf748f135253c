/*
 * A clickable costume entry. Clicking selects the costume when PlayerInfo reports it as owned,
 * meaning bought or priced 0. Otherwise the slot is handed to the dressing room's buy popup.
 * Buying records ownership and then selects the costume, storing its key under the slot's costume
 * type.
 */
using UnityEngine;

/// <summary>
/// One costume in the dressing room; only the data field of mySlotType is read.
/// </summary>
public class CostumeSlot : MonoBehaviour
{
    public ECostumeType mySlotType;
    public CostumeClothesData myClothesData;
    public CostumeHeadData myHeadData;
    public CostumePantsData myPantsData;
    public CostumeHatData myHatData;
    public CostumeShieldData myShieldData;
    /// <summary>
    /// These colours are passed to the buy popup by UI_DressingRoom.OpenBuyPopup.
    /// </summary>
    public SlotColor myColor = new SlotColor();

    /// <summary>
    /// Any type not listed falls to the shield data, and in ECostumeType that is only SHIELD.
    /// </summary>
    CostumeData Data()
    {
        switch (mySlotType)
        {
            case ECostumeType.Clothes: return myClothesData;
            case ECostumeType.Head: return myHeadData;
            case ECostumeType.Pants: return myPantsData;
            case ECostumeType.HAT: return myHatData;
            default: return myShieldData;
        }
    }

    public void OnClick()
    {
        if (PlayerInfo.Instance.IsHaveCostume(Data().key))
        {
            SelectThis();
        }
        else
        {
            UI_DressingRoom.Instance.OpenBuyPopup(this);
        }
    }

    public void BuyThis()
    {
        PlayerInfo.Instance.BuyCostume(Data().key);
        // Selecting right after buying puts the new costume on at once.
        SelectThis();
    }

    public void SelectThis()
    {
        PlayerInfo.Instance.SelectCostume(mySlotType, Data().key);
        Debug.Log("Costume selected: " + mySlotType + " " + Data().key);
    }
}
