/*
 * Popup for acquiring one costume in the dressing room. SetSlot reads the chosen slot's data for
 * its costume type, fills the icon, translated name and price, and caches the price and
 * acquisition type. Buy then branches on that cached type: it pays with diamonds or coins from
 * PlayerInfo, or hands ad-unlocked items to ShowADSuccess. SetSlot must therefore run before Buy.
 * While the popup is open it blocks main-menu scrolling and turns on character movement in the
 * dressing room, and it undoes both when disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CostumeBuyPopup : MonoBehaviour
{
    /// <summary>
    /// Slot the popup currently describes; only SetSlot sets it, and every later method reads
    /// costume data through it.
    /// </summary>
    CostumeSlot selectSlot;

    [SerializeField] Image costumeIconImage;

    [SerializeField] Image mySlotBgImage;
    [SerializeField] Image mySlotInsideBgImage;

    [SerializeField] GameObject diamondObj;
    [SerializeField] GameObject coinObj;
    [SerializeField] GameObject adsObj;

    [SerializeField] Text nameText;
    [SerializeField] Text priceText;

    [SerializeField] Animator charAnim;

    [SerializeField] Transform panelTrans;

    private void OnEnable()
    {
        // The panel starts at 95% and eases to full size over 0.2 seconds; OutBack overshoots
        // slightly past 1 before it settles.
        panelTrans.localScale = new Vector3(0.95f, 0.95f, 0.95f);
        panelTrans.DOScale(1f, 0.2f).SetEase(Ease.OutBack);

        UIMainManager.Instance.OnlyScrollBlockOn();
        UI_DressingRoom.Instance.CharacterMoveOn();
    }

    private void OnDisable()
    {
        // Mirrors OnEnable, so the scroll block and character movement are released however the
        // popup gets closed.
        UIMainManager.Instance.OnlyScrollBlockOff();
        UI_DressingRoom.Instance.CharacterMoveOff();
    }
    SlotColor myColor;
    public void SetColor(SlotColor slotColor)
    {
        this.myColor = slotColor;

        // The outline colour goes on the outer frame, while the inner fill and the name text share
        // the inside colour.
        mySlotBgImage.color = myColor.outlineColor;
        mySlotInsideBgImage.color = myColor.insideHaveColor;

        nameText.color = myColor.insideHaveColor;
    }

    public void SetSlot(CostumeSlot slot)
    {
        selectSlot = slot;


        // Only one data field of the slot is read, chosen by its slot type; any other slot type
        // value leaves the previous price, icon, name and cached values in place.
        switch (selectSlot.mySlotType)
        {
            case ECostumeType.Clothes:
                // N0 formats with group separators and no decimals, e.g. 12500 shows as 12,500 in
                // an English culture.
                priceText.text = selectSlot.myClothesData.price.ToString("N0");
                costumeIconImage.sprite = selectSlot.myClothesData.icon;
                nameText.text = LanguageManager.instance.translate(selectSlot.myClothesData.name);
                nameText.font = LanguageManager.instance.getLanguageFont();

                // Price and acquisition type are cached here because Buy reads them instead of the
                // slot data.
                price = selectSlot.myClothesData.price;
                getType = selectSlot.myClothesData.type;
                break;
            case ECostumeType.Head:
                priceText.text = selectSlot.myHeadData.price.ToString("N0");
                costumeIconImage.sprite = selectSlot.myHeadData.icon;
                nameText.text = LanguageManager.instance.translate(selectSlot.myHeadData.name);
                nameText.font = LanguageManager.instance.getLanguageFont();

                price = selectSlot.myHeadData.price;
                getType = selectSlot.myHeadData.type;
                break;
            case ECostumeType.Pants:
                priceText.text = selectSlot.myPantsData.price.ToString("N0");
                costumeIconImage.sprite = selectSlot.myPantsData.icon;
                nameText.text = LanguageManager.instance.translate(selectSlot.myPantsData.name);
                nameText.font = LanguageManager.instance.getLanguageFont();

                price = selectSlot.myPantsData.price;
                getType = selectSlot.myPantsData.type;
                break;
            case ECostumeType.HAT:
                priceText.text = selectSlot.myHatData.price.ToString("N0");
                costumeIconImage.sprite = selectSlot.myHatData.icon;
                nameText.text = LanguageManager.instance.translate(selectSlot.myHatData.name);
                nameText.font = LanguageManager.instance.getLanguageFont();

                price = selectSlot.myHatData.price;
                getType = selectSlot.myHatData.type;
                break;
            case ECostumeType.SHIELD:
                priceText.text = selectSlot.myShieldData.price.ToString("N0");
                costumeIconImage.sprite = selectSlot.myShieldData.icon;
                nameText.text = LanguageManager.instance.translate(selectSlot.myShieldData.name);
                nameText.font = LanguageManager.instance.getLanguageFont();

                price = selectSlot.myShieldData.price;
                getType = selectSlot.myShieldData.type;
                break;

        }

        // All three currency icons are hidden first, so only the one matching the acquisition type
        // shows, and none shows if the type matches no case.
        adsObj.SetActive(false);
        coinObj.SetActive(false);
        diamondObj.SetActive(false);

        switch (getType)
        {
            case EGetCostumeType.DIAMOND:
                diamondObj.SetActive(true);

                break;
            // For ad-unlocked costumes the price field counts required ad views. The label shows
            // the price minus the views already counted for the key, followed by a fixed suffix:
            // price 5 with 2 views shows 3. This number is not N0-formatted.
            case EGetCostumeType.ADVERTISEMENT:
                adsObj.SetActive(true);

                switch (selectSlot.mySlotType)
                {
                    case ECostumeType.Clothes:
                        priceText.text = (selectSlot.myClothesData.price - PlayerInfo.Instance.GetShowCostumeADCount(selectSlot.myClothesData.key)).ToString();
                        break;
                    case ECostumeType.Head:
                        priceText.text = (selectSlot.myHeadData.price - PlayerInfo.Instance.GetShowCostumeADCount(selectSlot.myHeadData.key)).ToString();
                        break;
                    case ECostumeType.Pants:
                        priceText.text = (selectSlot.myPantsData.price - PlayerInfo.Instance.GetShowCostumeADCount(selectSlot.myPantsData.key)).ToString();
                        break;
                    case ECostumeType.HAT:
                        priceText.text = (selectSlot.myHatData.price - PlayerInfo.Instance.GetShowCostumeADCount(selectSlot.myHatData.key)).ToString();
                        break;
                    case ECostumeType.SHIELD:
                        priceText.text = (selectSlot.myShieldData.price - PlayerInfo.Instance.GetShowCostumeADCount(selectSlot.myShieldData.key)).ToString();
                        break;
                }
                priceText.text += " 剩余";
                break;
            case EGetCostumeType.GOLD:
                coinObj.SetActive(true);

                break;
        }
    }

    EGetCostumeType getType;
    int price;
    /// <summary>
    /// Runs the acquisition for the slot and cached type from the last SetSlot call.
    /// </summary>
    public void Buy()
    {
        Debug.LogError("--T2--");

        string str = string.Empty;
        string tStr = "_";
        switch (selectSlot.mySlotType)
        {
            case ECostumeType.Head:
                tStr += selectSlot.myHeadData.key.ToString();
                break;

            case ECostumeType.Clothes:
                tStr += selectSlot.myClothesData.key.ToString();
                break;

            case ECostumeType.Pants:
                tStr += selectSlot.myPantsData.key.ToString();
                break;
            case ECostumeType.HAT:
                tStr += selectSlot.myHatData.key.ToString();

                break;
            case ECostumeType.SHIELD:
                tStr += selectSlot.myShieldData.key.ToString();

                break;
        }
        switch (getType)
        {
            case EGetCostumeType.DIAMOND://다이아몬드
                // The balance is cast to int before the comparison, and a price equal to the
                // balance is accepted, leaving zero diamonds. The slot is marked bought before the
                // cost is deducted, and then the popup is closed through the dressing room.
                if (price <= (int)PlayerInfo.Instance.myData.crystal)
                {
                    selectSlot.BuyThis();
                    PlayerInfo.Instance.AddDiamond(-1 * price);
                    UI_DressingRoom.Instance.CloseBuyPopup();
                    AudioManager.Instance.PlaySFX("ui_payment_cost");
                }
                else
                {
                    // With too few diamonds nothing is charged or bought; a translated message is
                    // shown and the popup stays open.
                    UIMainManager.Instance.CenterMessage(LanguageManager.instance.translate("notEnoughDiamond"));
                    AudioManager.PlayButtonClick();
                    Debug.Log("노 다이아");
                }
                break;
            // Ad costumes skip any balance check and go straight to ShowADSuccess, which both
            // registers the view and refreshes the label.
            case EGetCostumeType.ADVERTISEMENT://광고
                Debug.LogError("--CostumeBuyPopup_Buy--");
                ShowADSuccess();
                break;             
            case EGetCostumeType.GOLD://돈
                // Same rule as the diamond branch, checked against the coin balance: an equal
                // price passes, and the cost is subtracted by passing a negative amount to
                // AddCoin.
                if (price <= (int)PlayerInfo.Instance.myData.coin)
                {
                    selectSlot.BuyThis();
                    PlayerInfo.Instance.AddCoin(-1 * price);
                    UI_DressingRoom.Instance.CloseBuyPopup();
                    AudioManager.Instance.PlaySFX("ui_payment_cost");
                }
                else
                {
                    UIMainManager.Instance.CenterMessage(LanguageManager.instance.translate("notEnoughMoney"));
                    AudioManager.PlayButtonClick();
                    Debug.Log("노 돈");
                }
                break;


        }

    }

    /// <summary>
    /// Registers an ad view for the selected costume through PlayerInfo.ShowCostumeAD. When that
    /// call returns true the costume is bought outright; otherwise only the remaining-count label
    /// changes.
    /// </summary>
    public void ShowADSuccess()
    {
        int showCount = 0;
        int maxCount = 0;
        bool isSuccess = false;

        string str = string.Empty;
        string tStr = "_";

        switch (selectSlot.mySlotType)
        {
            case ECostumeType.Clothes:
                CostumeClothesData data1 = selectSlot.myClothesData;

                // A true result is the only path that calls BuyCostume and sets isSuccess; the
                // same pattern repeats for each costume type below.
                if (PlayerInfo.Instance.ShowCostumeAD(data1.key))
                {
                    PlayerInfo.Instance.BuyCostume(data1.key);
                    isSuccess = true;
                }

                // The count is read after ShowCostumeAD, so the label includes any change that
                // call made; the label is the price minus that count, formatted with N0.
                showCount = PlayerInfo.Instance.GetShowCostumeADCount(data1.key);
                maxCount = data1.price;
                priceText.text = (data1.price - showCount).ToString("N0");
                priceText.text += " 剩余";
                str = "상의";
                tStr += data1.key.ToString();

                break;
            case ECostumeType.Head:
                CostumeHeadData data2 = selectSlot.myHeadData;

                if (PlayerInfo.Instance.ShowCostumeAD(data2.key))
                {
                    PlayerInfo.Instance.BuyCostume(data2.key);
                    isSuccess = true;
                }

                showCount = PlayerInfo.Instance.GetShowCostumeADCount(data2.key);
                maxCount = data2.price;
                priceText.text = (data2.price - showCount).ToString("N0");
                priceText.text += " 剩余";
                str = "머리";
                tStr += data2.key.ToString();
                break;

            case ECostumeType.Pants:
                CostumePantsData data3 = selectSlot.myPantsData;

                if (PlayerInfo.Instance.ShowCostumeAD(data3.key))
                {
                    PlayerInfo.Instance.BuyCostume(data3.key);
                    isSuccess = true;
                }

                showCount = PlayerInfo.Instance.GetShowCostumeADCount(data3.key);
                maxCount = data3.price;

                priceText.text = (data3.price - showCount).ToString("N0");
                priceText.text += " 剩余";

                str = "바지";
                tStr += data3.key.ToString();

                break;

            case ECostumeType.HAT:
                CostumeHatData data4 = selectSlot.myHatData;

                if (PlayerInfo.Instance.ShowCostumeAD(data4.key))
                {
                    PlayerInfo.Instance.BuyCostume(data4.key);
                    isSuccess = true;
                }

                showCount = PlayerInfo.Instance.GetShowCostumeADCount(data4.key);
                maxCount = data4.price;
                priceText.text = (data4.price - showCount).ToString("N0");
                priceText.text += " 剩余";
                str = "모자";
                tStr += data4.key.ToString();

                break;
            case ECostumeType.SHIELD:
                CostumeShieldData data5 = selectSlot.myShieldData;

                if (PlayerInfo.Instance.ShowCostumeAD(data5.key))
                {
                    PlayerInfo.Instance.BuyCostume(data5.key);
                    isSuccess = true;
                }


                showCount = PlayerInfo.Instance.GetShowCostumeADCount(data5.key);
                maxCount = data5.price;
                priceText.text = (data5.price - showCount).ToString("N0");
                priceText.text += " 剩余";
                str = "방패";
                tStr += data5.key.ToString();

                break;
        }


        // On success the popup closes first and the slot is then selected; otherwise the popup
        // stays open and shows the updated count.
        if (isSuccess)
        {
            UI_DressingRoom.Instance.CloseBuyPopup();

            selectSlot.SelectThis();

        }
    }
}
