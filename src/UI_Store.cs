/*
 * Runs the in-game store screen. It prices weapon draws in coins or diamonds, swaps coins for
 * diamonds, hands real-money purchases to IapManager, and grants their rewards when the matching
 * *Success method runs. Each draw fills the shared getWeaponList queue and adds those weapons to
 * the inventory at once. It then starts WeaponGetDirection, which shows the dark reveal overlay.
 * After that, ShowNext takes weapons off the front of the queue one at a time for gachaSystem to
 * show. Awake sorts the weapons into rank lists that every random draw reads from, so it must run
 * before any draw. OnEnable refreshes the sold-out and free-reward cooldown states each time the
 * screen opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using Facebook.Unity;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.Purchasing.Security;

public class UI_Store : MonoBehaviour
{
    /// <summary>
    /// Root of the reveal overlay. WeaponGetDirection turns it on, and GachaOk and OnEnable turn it
    /// off.
    /// </summary>
    [SerializeField] GameObject gachaDirectionObj;
    [SerializeField] Image blackImage;
    [SerializeField] GachaSystem gachaSystem;
    [SerializeField] GameObject gachaPetObj;
    /// <summary>
    /// Only the pet window object gachaPetObj is used here. The super royal pack coroutine waits
    /// until that window becomes inactive.
    /// </summary>
    [SerializeField] PetGacha gachaPet;
    [SerializeField] GetItemDirection getItemDirectionManager;

    /// <summary>
    /// Starter offer objects. OnEnable hides all of them once PlayerInfo reports the starter pack
    /// as bought.
    /// </summary>
    [SerializeField] GameObject[] starterPacks;
    /// <summary>
    /// Each buy button and its sold-out marker form a pair. SoldOut makes exactly one of the two
    /// visible.
    /// </summary>
    [SerializeField] GameObject noAdsBtn;
    [SerializeField] GameObject noAdsSoldout;
    [SerializeField] GameObject coinDoubleBtn;
    [SerializeField] GameObject coinDoubleSoldout;
    [SerializeField] GameObject packStarterBtn;
    [SerializeField] GameObject packStarterSoldout;
    [SerializeField] GameObject packKnightBtn;
    [SerializeField] GameObject packKnightSoldout;
    [SerializeField] GameObject packRoyalBtn;
    [SerializeField] GameObject packRoyalSoldout;
    [SerializeField] GameObject packSuperRoyalBtn;
    [SerializeField] GameObject packSuperRoyalSoldout;

    /// <summary>
    /// These Button components are enabled and disabled on their own, separate from the button and
    /// cooldown objects listed below.
    /// </summary>
    [SerializeField] Button freeDiaBtn;
    [SerializeField] Button freeGoldBtn;
    [SerializeField] Button freeExpenGoldBtn;

    [SerializeField] GameObject freeDiaBtnObj;
    [SerializeField] GameObject freeDiaCoolObj;
    [SerializeField] GameObject freeGoldBoxBtnObj;
    [SerializeField] GameObject freeGoldBoxCoolObj;
    [SerializeField] GameObject freeExpenGoldBoxBtnObj;
    [SerializeField] GameObject freeExpenGoldBoxCoolObj;

    /// <summary>
    /// One popup is shared by every offer. Each opener passes it a StoreInfo and the handler to run
    /// for that offer.
    /// </summary>
    [SerializeField] StorePopup storePopup;
    [SerializeField] StoreInfo woodBox;
    [SerializeField] StoreInfo wood10Box;
    [SerializeField] StoreInfo sliverBox;
    [SerializeField] StoreInfo sliver10Box;
    [SerializeField] StoreInfo goldBox;
    [SerializeField] StoreInfo gold10Box;
    [SerializeField] StoreInfo goldSmall;
    [SerializeField] StoreInfo goldMiddle;
    [SerializeField] StoreInfo goldLarge;
    [SerializeField] StoreInfo package_starter;
    [SerializeField] StoreInfo package_knight;
    [SerializeField] StoreInfo package_royal;
    [SerializeField] StoreInfo package_superroyal;

    /// <summary>
    /// Rank buckets, filled once in Awake from each weapon's weaponClass. A draw indexes them with
    /// Random.Range(0, Count), so any bucket a draw uses must not be empty.
    /// </summary>
    List<EWeapon> cRankList = new List<EWeapon>();
    List<EWeapon> bRankList = new List<EWeapon>();
    List<EWeapon> aRankList = new List<EWeapon>();
    List<EWeapon> sRankList = new List<EWeapon>();

    /// <summary>
    /// Queue of weapons waiting to be revealed. Draws and pack rewards add to it, and ShowNext
    /// removes entries from index 0.
    /// </summary>
    List<EWeapon> getWeaponList = new List<EWeapon>();

    /// <summary>
    /// Passed as the last two arguments of every animated AddCoin and AddDiamond call in this
    /// class.
    /// </summary>
    float delay = 1.6f;
    float duration = 0.6f;
    private void Awake()
    {
        // Treats enum values 0 through 16 as the weapon set. Any weapon whose class is not C, B, A
        // or S falls through the switch and is never put in a bucket.
        for (int i = 0; i < 17; i++)
        {

            switch (DataManager.Instance.GetWeaponData((EWeapon)i).weaponClass)
            {
                case EObjectClass.C:
                    cRankList.Add((EWeapon)i);
                    break;

                case EObjectClass.B:
                    bRankList.Add((EWeapon)i);
                    break;

                case EObjectClass.A:
                    aRankList.Add((EWeapon)i);
                    break;

                case EObjectClass.S:
                    sRankList.Add((EWeapon)i);
                    break;
            }
        }
        // Keeps the reveal overlay hidden until a draw turns it on.
        gachaDirectionObj.SetActive(false);
    }

    void PaymentSound()
    {
        AudioManager.Instance.PlaySFX("ui_payment_cost");
    }
    public void NoAdsCheck()
    {
        // The remove-ads button is replaced by its sold-out marker once the saved flag is set.
        SoldOut(noAdsBtn, noAdsSoldout, PlayerInfo.Instance.myData.isRemoveADS);
    }
    public void DoubleCoinCheck()
    {
        SoldOut(coinDoubleBtn, coinDoubleSoldout, PlayerInfo.Instance.myData.isDoubleCoin);
    }
    public void PackCheck()
    {
        SoldOut(packStarterBtn, packStarterSoldout, PlayerInfo.Instance.IsBuyPackge(EStorePack.STARTER));
        SoldOut(packKnightBtn, packKnightSoldout, PlayerInfo.Instance.IsBuyPackge(EStorePack.KNIGHT));
        SoldOut(packRoyalBtn, packRoyalSoldout, PlayerInfo.Instance.IsBuyPackge(EStorePack.ROYAL));
        SoldOut(packSuperRoyalBtn, packSuperRoyalSoldout, PlayerInfo.Instance.IsBuyPackge(EStorePack.SUPERROYAL));
    }
    /// <summary>
    /// Sets the two objects to opposite states. For example, sold = true hides the button and shows
    /// the marker.
    /// </summary>
    void SoldOut(GameObject button, GameObject soldout, bool sold)
    {
        button.SetActive(!sold);
        soldout.SetActive(sold);
    }

    public void Restore()
    {
        Debug.LogError("--UI_Store_Restore--");
        // Hands restore entirely to IapManager. Any rewards for restored purchases come from
        // there.
        IapManager.Instance.RestoreCheck();
    }
    public void BuyNoADS()
    {
        IapManager.Instance.BuyNoADS();
    }
    public void BuyCoinDouble()
    {
        IapManager.Instance.BuyCoinDouble();
    }

    private void OnEnable()
    {
        // Sold-out states are recomputed on every open, so purchases made while the screen was
        // closed show up.
        NoAdsCheck();
        DoubleCoinCheck();
        PackCheck();
        // Clears any weapons left unrevealed from the last visit, so ShowNext starts with an empty
        // queue.
        getWeaponList.Clear();
        gachaDirectionObj.SetActive(false);
        //매일 무료 보석 생상
        if (PlayerInfo.Instance.GetRewardVideoLeftCoolTime(ERewardVideo.FREE_DIAMOND) != "00:00")
        {
            // A cooldown string other than "00:00" means the reward is still cooling down. The
            // claim button is swapped for the cooldown view and its Button is disabled. When the
            // string is "00:00", nothing here changes.
            freeDiaBtnObj.SetActive(false);
            freeDiaCoolObj.SetActive(true);
            DiaAdButtonOff();
        }
        //매시간 무료 골드상자
        if (PlayerInfo.Instance.GetRewardVideoLeftCoolTime(ERewardVideo.FREE_GOLDBOX) != "00:00")
        {
            freeGoldBoxBtnObj.SetActive(false);
            freeGoldBoxCoolObj.SetActive(true);
            GoldBoxAdButtonOff();
        }
        //90분마다 무료 고급 상자
        if (PlayerInfo.Instance.GetRewardVideoLeftCoolTime(ERewardVideo.FREE_EXPENSIVEGOLDBOX) != "00:00")
        {
            freeExpenGoldBoxBtnObj.SetActive(false);
            freeExpenGoldBoxCoolObj.SetActive(true);
            ExpenGoldBoxAdButtonOff();
        }

        // Every starter offer object is hidden together, based on one check.
        if (PlayerInfo.Instance.IsBuyStarterPack())
        {
            foreach (GameObject g in starterPacks)
            {
                g.SetActive(false);
            }
        }
    }

    public void WoodBoxTutorial()
    {
        TutoGacha();
    }

    /// <summary>
    /// Tutorial draw at the wood box price. It always gives exactly one SWORD_01 instead of a
    /// random weapon.
    /// </summary>
    public void TutoGacha()
    {
        AudioManager.PlayButtonClick();

        int needCoin = 1000;

        // Checks the balance before taking anything. On a short balance, IsMoreHaveCoin shows the
        // message and nothing is charged.
        if (IsMoreHaveCoin(needCoin) == false)
            return;

        PlayerInfo.Instance.AddCoin(-needCoin);
        getWeaponList.Clear();
        //검 무기 주기
        getWeaponList.Add(EWeapon.SWORD_01);
        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        // Inventory is updated before the reveal starts, so the weapons are owned even if the
        // reveal is dismissed early.
        StartCoroutine(WeaponGetDirection());
        PaymentSound();
        gachaSystem.SetWoodBox();
    }

    //widnow open
    public void WoodBox()
    {
        // Every opener below follows the same pattern. It activates the popup, binds a StoreInfo
        // and a purchase handler, and turns on the star particles. No currency changes until the
        // bound handler runs.
        Debug.LogError("--WoodBox--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(woodBox, GoldGacha1000);
        storePopup.ParticleStarOn();
    }
    public void Wood10Box()
    {
        Debug.LogError("--Wood10Box--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(wood10Box, GoldGacha10000);
        storePopup.ParticleStarOn();
    }

    public void SilverBox()
    {
        Debug.LogError("--SilverBox--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(sliverBox, GoldGacha5000Expensive);
        storePopup.ParticleStarOn();
    }

    public void Silver10Box()
    {
        Debug.LogError("--Silver10Box--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(sliver10Box, GoldGacha50000Expensive);
        storePopup.ParticleStarOn();
    }
    public void GoldBox()
    {
        Debug.LogError("--GoldBox--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(goldBox, DiamondGachaOne);
        storePopup.ParticleStarOn();
    }
    public void Gold10Box()
    {
        Debug.LogError("--Gold10Box--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(gold10Box, DiamondGachaEleven);
        storePopup.ParticleStarOn();
    }
    public void GoldSmall()
    {
        Debug.LogError("--GoldSmall--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(goldSmall, BuyCoinSmall);
        storePopup.ParticleStarOn();
    }
    public void GoldMiddle()
    {
        Debug.LogError("--GoldMiddle--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(goldMiddle, BuyCoinMiddle);
        storePopup.ParticleStarOn();
    }
    public void GoldLarge()
    {
        Debug.LogError("--GoldLarge--");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(goldLarge, BuyCoinLarge);
        storePopup.ParticleStarOn();
    }


    /// <summary>
    /// Wood box single draw. It costs 1000 coins and gives one weapon from the C to A table.
    /// </summary>
    public void GoldGacha1000()
    {
        Debug.LogError("--GoldGacha1000--");
        AudioManager.PlayButtonClick();
        int needCoin = 1000;
        if (IsMoreHaveCoin(needCoin) == false)
            return;

        PlayerInfo.Instance.AddCoin(-needCoin);
        GetWeaponNORMAL_EPIC(1);
        PaymentSound();
        gachaSystem.SetWoodBox();
    }

    /// <summary>
    /// Eleven weapons for 10000 coins, compared with 11000 for eleven single draws.
    /// </summary>
    public void GoldGacha10000()
    {
        Debug.LogError("--GoldGacha10000--");
        AudioManager.PlayButtonClick();
        int needCoin = 10000;
        if (IsMoreHaveCoin(needCoin) == false)
            return;

        PlayerInfo.Instance.AddCoin(-needCoin);
        GetWeaponNORMAL_EPIC(11);
        PaymentSound();
        gachaSystem.SetWoodBox();
    }

    /// <summary>
    /// Clears the queue and fills it with count independent C to A rolls. It adds each weapon to
    /// the inventory once and starts the reveal with no delay.
    /// </summary>
    void GetWeaponNORMAL_EPIC(int count)
    {
        Debug.LogError("--GetWeaponNORMAL_EPIC--");
        getWeaponList.Clear();

        //랜덤 무기 주기
        for (int i = 0; i < count; i++)
        {
            getWeaponList.Add(GetRandomWeapon_C_A());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(WeaponGetDirection());
    }

    /// <summary>
    /// Silver box single draw. It costs 5000 coins and uses the B to S table.
    /// </summary>
    public void GoldGacha5000Expensive()
    {
        Debug.LogError("--GoldGacha5000Expensive--");
        AudioManager.PlayButtonClick();
        int needCoin = 5000;
        if (IsMoreHaveCoin(needCoin) == false)
            return;

        PlayerInfo.Instance.AddCoin(-needCoin);
        GetWeaponEPIC_UNIQUE(1);
        PaymentSound();
        gachaSystem.SetSilverBox();
    }

    /// <summary>
    /// Eleven B to S weapons for 50000 coins. Unlike the single draw, it plays no button click
    /// sound.
    /// </summary>
    public void GoldGacha50000Expensive()
    {
        Debug.LogError("--GoldGacha50000Expensive--");
        int needCoin = 50000;
        if (IsMoreHaveCoin(needCoin) == false)
            return;

        PlayerInfo.Instance.AddCoin(-needCoin);
        GetWeaponEPIC_UNIQUE(11);
        PaymentSound();
        gachaSystem.SetSilverBox();
    }

    /// <summary>
    /// Same flow as GetWeaponNORMAL_EPIC, but each roll uses the B to S table.
    /// </summary>
    void GetWeaponEPIC_UNIQUE(int count)
    {
        Debug.LogError("--GetWeaponEPIC_UNIQUE--");
        getWeaponList.Clear();

        //randdom weapon
        for (int i = 0; i < count; i++)
        {
            getWeaponList.Add(GetRandomWeapon_B_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(WeaponGetDirection());
    }

    /// <summary>
    /// Gold box draw. It costs 100 diamonds, checked against crystal, for one S-rank weapon.
    /// </summary>
    public void DiamondGachaOne()
    {
        Debug.LogError("--DiamondGachaOne--");
        int needCoin = 100;
        if (IsMoreHaveDiamond(needCoin) == false)
            return;

        PlayerInfo.Instance.AddDiamond(-needCoin);
        GetWeaponLEGENDARY(1);
        PaymentSound();
        gachaSystem.SetGoldBox();
    }

    /// <summary>
    /// Eleven S-rank weapons for 1000 diamonds.
    /// </summary>
    public void DiamondGachaEleven()
    {
        Debug.LogError("--DiamondGachaEleven--");
        int needCoin = 1000;
        if (IsMoreHaveDiamond(needCoin) == false)
            return;

        PlayerInfo.Instance.AddDiamond(-needCoin);
        GetWeaponLEGENDARY(11);
        PaymentSound();
        gachaSystem.SetGoldBox();
    }

    /// <summary>
    /// Every roll here is S rank. For this reason it also reports a legendary weapon to
    /// SocialPlatformManager after the reveal starts.
    /// </summary>
    void GetWeaponLEGENDARY(int count)
    {
        Debug.LogError("--GetWeaponLEGENDARY--");
        getWeaponList.Clear();

        //랜덤 무기 주기
        for (int i = 0; i < count; i++)
        {
            getWeaponList.Add(GetRandomWeapon_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(WeaponGetDirection());
        SocialPlatformManager.Instance.GetLegendaryWeapon();
    }

    /// <summary>
    /// The optional wait uses realtime, so Time.timeScale does not affect it.
    /// </summary>
    IEnumerator WeaponGetDirection(float startDelay = 0f)
    {
        Debug.LogError("--WeaponGetDirection--");

        if (startDelay != 0f)
        {
            yield return new WaitForSecondsRealtime(startDelay);
        }

        gachaDirectionObj.SetActive(true);
        // Alpha is reset to 0 first so the DOTween fade always starts from transparent, then rises
        // to 0.7 over 0.2 seconds.
        blackImage.color = new Color(0, 0, 0, 0);
        blackImage.DOColor(new Color(0, 0, 0, 0.7f), 0.2f);
    }

    /// <summary>
    /// Shows one queued weapon for each call. Once the queue is empty, the next call closes the
    /// gacha view instead.
    /// </summary>
    public void ShowNext()
    {
        Debug.LogError("--ShowNext--");
        if (getWeaponList.Count > 0)
        {
            // Shows the weapon at the front, then removes it. Entries come out in the order the
            // draws added them.
            gachaSystem.ShowNextWeapon(getWeaponList[0]);
            getWeaponList.RemoveAt(0);
            AudioManager.Instance.PlaySFX("ui_gacha_next_weapon");
        }
        else
        {
            // Reached when the queue is empty. It hides the gacha view and may start the inventory
            // tutorial prompt.
            gachaSystem.gameObject.SetActive(false);
            AudioManager.Instance.PlaySFX("ui_popup_close");
            //튜토리얼 무기 가챠 뽑기 시작시 무기 인벤토리 튜토리얼 플레이(인벤 화살표 가리키기) 
            if (PlayerInfo.Instance.myData.isShowSecondTutorialsGoInventory == true)
            {
                UIMainManager.Instance.TutorialGoInvenStart();
            }
        }
    }

    //B - S
    EWeapon GetRandomWeapon_B_S()
    {
        Debug.LogError("--GetRandomWeapon_B_S--");
        EWeapon result;
        // Rolls a float in [0, 100]. At most 3 gives S, at most 35 gives A, and anything else
        // gives B. That is about 3%, 32% and 65%. For example, a roll of 20.0 fails the first test
        // and passes the second, so it gives an A weapon.
        float value = UnityEngine.Random.Range(0, 100.0f);
        //3 35 B
        if (value <= 3.0f)
        {
            // Within a rank, each weapon is equally likely, because the int overload of
            // Random.Range excludes its upper bound.
            result = sRankList[UnityEngine.Random.Range(0, sRankList.Count)];
            Debug.Log("s Rank 무기 spawn");
        }
        else if (value <= 35.0f)
        {
            result = aRankList[UnityEngine.Random.Range(0, aRankList.Count)];
            Debug.Log("A Rank 무기 spawn");
        }
        else
        {
            result = bRankList[UnityEngine.Random.Range(0, bRankList.Count)];
            Debug.Log("B Rank 무기 spawn");
        }

        return result;
    }

    //C - A
    EWeapon GetRandomWeapon_C_A()
    {
        Debug.LogError("--GetRandomWeapon_C_A--");
        EWeapon result;
        // At most 4.5 gives A, at most 30 gives B, and anything else gives C. That is about 4.5%,
        // 25.5% and 70%. For example, a roll of 50.0 fails both tests and gives a C weapon.
        float value = UnityEngine.Random.Range(0, 100.0f);
        if (value <= 4.5f)
        {
            result = aRankList[UnityEngine.Random.Range(0, aRankList.Count)];
            Debug.Log("A Rank 무기 spawn");
        }
        else if (value <= 30.0f)
        {
            result = bRankList[UnityEngine.Random.Range(0, bRankList.Count)];
            Debug.Log("B Rank 무기 spawn");
        }
        else
        {
            result = cRankList[UnityEngine.Random.Range(0, cRankList.Count)];
            Debug.Log("C Rank 무기 spawn");
        }

        return result;
    }
    //legendary S
    EWeapon GetRandomWeapon_S()
    {
        Debug.LogError("--GetRandomWeapon_S--");
        EWeapon result;
        float value = UnityEngine.Random.Range(0, 100.0f);
        // Picks uniformly from sRankList. The rolled value is not used in the choice.
        result = sRankList[UnityEngine.Random.Range(0, sRankList.Count)];
        Debug.Log("S Rank 무기 spawn");
        return result;
    }
    public void ScrollBlock(bool block)
    {
        // Writes the shared touch-block flag on UIMainManager.
        UIMainManager.Instance.touchBlockBool = block;
    }
    public void GachaOk()
    {
        // Hides the reveal overlay. It does not clear getWeaponList.
        gachaDirectionObj.SetActive(false);
    }

    public void DiaAdButtonOn()
    {
        // Toggling Button.enabled only changes whether the button responds to clicks. The button
        // and cooldown objects are set separately.
        freeDiaBtn.enabled = true;
    }
    public void DiaAdButtonOff()
    {
        freeDiaBtn.enabled = false;
    }

    public void GoldBoxAdButtonOn()
    {
        freeGoldBtn.enabled = true;
    }
    public void GoldBoxAdButtonOff()
    {
        freeGoldBtn.enabled = false;
    }

    public void ExpenGoldBoxAdButtonOn()
    {
        freeExpenGoldBtn.enabled = true;
    }
    public void ExpenGoldBoxAdButtonOff()
    {
        freeExpenGoldBtn.enabled = false;
    }

    public void ShowADSDiamond()
    {

        //테스트용 
        Debug.LogError("--ShowADSDiamond--");
        // At the moment this only shows a fixed toast message. No ad is shown and no reward is
        // given.
        ToastText("广告暂未准备好！");
    }

    /// <summary>
    /// Ad reward path for free diamonds. It switches to the cooldown view, gives 10 diamonds with
    /// the coin-style animation arguments, and records the reward video with 0 as its second
    /// argument.
    /// </summary>
    void ShowADSDiamondSuccess()
    {
        Debug.LogError("--ShowADSDiamondSuccess--");
        freeDiaBtnObj.SetActive(false);
        freeDiaCoolObj.SetActive(true);
        PlayerInfo.Instance.AddDiamond(10, true, delay, duration);
        getItemDirectionManager.GetDiamond();
        PlayerInfo.Instance.ShowAdsDiamondRewardVideo(ERewardVideo.FREE_DIAMOND, 0);
        DiaAdButtonOff();
    }

    public void ShowADSGoldBox()
    {
        //테스트용 
        Debug.LogError("--ShowADSGoldBox--");
        ToastText("广告暂未准备好！");
    }

    /// <summary>
    /// Free gold box reward. It records the video with 10 as its second argument, then draws 8
    /// weapons from the C to A table through the normal reveal queue.
    /// </summary>
    void ShowADSGoldBoxSuccess()
    {
        Debug.LogError("--ShowADSGoldBoxSuccess--");
        freeGoldBoxBtnObj.SetActive(false);
        freeGoldBoxCoolObj.SetActive(true);
        PlayerInfo.Instance.ShowAdsDiamondRewardVideo(ERewardVideo.FREE_GOLDBOX, 10);
        GetWeaponNORMAL_EPIC(8);
        GoldBoxAdButtonOff();
        gachaSystem.SetWoodBox();
    }

    public void ShowADSExpensiveGoldBox()
    {
        //테스트용
        Debug.LogError("--ShowADSExpensiveGoldBox--");
        ToastText("广告暂未准备好！");
    }

    /// <summary>
    /// Free expensive box reward. It records the video with 30 as its second argument, then draws 2
    /// weapons from the B to S table.
    /// </summary>
    void ShowADSExpensiveGoldBoxSuccess()
    {
        Debug.LogError("--ShowADSExpensiveGoldBoxSuccess--");
        freeExpenGoldBoxBtnObj.SetActive(false);
        freeExpenGoldBoxCoolObj.SetActive(true);
        PlayerInfo.Instance.ShowAdsDiamondRewardVideo(ERewardVideo.FREE_EXPENSIVEGOLDBOX, 30);
        GetWeaponEPIC_UNIQUE(2);
        ExpenGoldBoxAdButtonOff();
        gachaSystem.SetSilverBox();
    }

    /// <summary>
    /// Coin purchase paid in diamonds. The rates are 10 diamonds for 5000 coins (500 each), 100 for
    /// 55000 (550 each) and 1000 for 600000 (600 each).
    /// </summary>
    public void BuyCoinSmall()
    {
        int needDia = 10;
        if (IsMoreHaveDiamond(needDia) == false)
            return;

        // Coins are added before diamonds are taken. The check above has already confirmed the
        // diamonds are there.
        PlayerInfo.Instance.AddCoin(5000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(-needDia);
        BuyCoin();
        PaymentSound();
    }
    public void BuyCoinMiddle()
    {
        int needDia = 100;
        if (IsMoreHaveDiamond(needDia) == false)
            return;

        PlayerInfo.Instance.AddCoin(55000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(-needDia);
        BuyCoin();
        PaymentSound();
    }
    public void BuyCoinLarge()
    {
        int needDia = 1000;
        if (IsMoreHaveDiamond(needDia) == false)
            return;

        PlayerInfo.Instance.AddCoin(600000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(-needDia);
        BuyCoin();
        PaymentSound();
    }

    //내가 가지고있는 코인보다 같거나 더 적게 있어야 true
    bool IsMoreHaveCoin(int needCoin)
    {
        // The comparison is inclusive, so needCoin 1000 with 1000 coins passes. With 999 coins,
        // the message is shown and false is returned.
        if (needCoin <= PlayerInfo.Instance.myData.coin)
            return true;

        else
        {
            UIMainManager.Instance.CenterMessage(LanguageManager.instance.translate("notEnoughMoney"));
            return false;
        }
    }
    //내가 가지고있는 코인보다 같거나 더 적게 있어야 true
    bool IsMoreHaveDiamond(int needCoin)
    {
        // Checks against the crystal field, which this class uses as its diamond balance.
        if (needCoin <= PlayerInfo.Instance.myData.crystal)
            return true;

        else
        {
            UIMainManager.Instance.CenterMessage(LanguageManager.instance.translate("notEnoughDiamond"));
            return false;
        }
    }

    /// <summary>
    /// Starts a real-money diamond purchase through IapManager. The diamonds are only granted when
    /// the matching Success method runs.
    /// </summary>
    public void BuyDiamondSmall()
    {
        Debug.LogError("--BuyDiamondSmall2--");
        IapManager.Instance.BuyDiamondSmall();
    }
    public void BuyDiamondSmallSuccess()
    {
        // Amounts granted per tier: 250, 550, 1200, 2800 and 6000 diamonds, in the order of the
        // Success methods below.
        PlayerInfo.Instance.AddDiamond(250, true, delay, duration);
        getItemDirectionManager.GetDiamond();
    }

    public void BuyDiamondMiddle()
    {
        IapManager.Instance.BuyDiamondMiddle();
    }
    public void BuyDiamondMiddleSuccess()
    {
        PlayerInfo.Instance.AddDiamond(550, true, delay, duration);
        getItemDirectionManager.GetDiamond();
    }

    public void BuyDiamondLarge()
    {
        IapManager.Instance.BuyDiamondLarge();
    }
    public void BuyDiamondLargeSuccess()
    {
        PlayerInfo.Instance.AddDiamond(1200, true, delay, duration);
        getItemDirectionManager.GetDiamond();
    }
    public void BuyDiamondLarge2()
    {
        IapManager.Instance.BuyDiamondLarge2();
    }
    public void BuyDiamondLargeSuccess2()
    {
        PlayerInfo.Instance.AddDiamond(2800, true, delay, duration);
        getItemDirectionManager.GetDiamond();
    }
    public void BuyDiamondLarge3()
    {
        IapManager.Instance.BuyDiamondLarge3();
    }
    public void BuyDiamondLargeSuccess3()
    {
        PlayerInfo.Instance.AddDiamond(6000, true, delay, duration);
        getItemDirectionManager.GetDiamond();
    }

    /// <summary>
    /// Opens the starter pack offer with a purple background. The bound CallPackStarter forwards to
    /// IapManager, which begins the real purchase.
    /// </summary>
    public void BuyStarterPack()
    {
        Debug.LogError("BuyStarterPack1");
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(package_starter, CallPackStarter);
        storePopup.ParticleStarOn();
        storePopup.ParticleBgPurpleOn();
    }

    void CallPackStarter()
    {
        IapManager.Instance.BuyStarterPack();
    }

    /// <summary>
    /// Grants the starter pack contents: 50000 coins, 50 diamonds and three S-rank weapons. Then it
    /// marks STARTER as bought so PackCheck shows it as sold out.
    /// </summary>
    public void BuyStarterPackSuccess()
    {
        PlayerInfo.Instance.AddCoin(50000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(50, true, delay, duration);
        getItemDirectionManager.GetCoin();
        getItemDirectionManager.GetDiamond();
        gachaSystem.SetGoldBox();

        // Adds to the shared reveal queue without clearing it first.
        for (int i = 0; i < 3; i++)
        {
            getWeaponList.Add(GetRandomWeapon_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        // The reveal starts after a 2-second realtime wait.
        StartCoroutine(WeaponGetDirection(2f));
        SocialPlatformManager.Instance.GetLegendaryWeapon();
        PlayerInfo.Instance.BuyPackge(EStorePack.STARTER);
    }

    public void BuyKnightPack()
    {
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(package_knight, CallPackKnight);
        storePopup.ParticleStarOn();
        storePopup.ParticleBgPurpleOn();
    }

    void CallPackKnight()
    {
        IapManager.Instance.BuyKnightPack();
    }

    /// <summary>
    /// Knight pack contents are 75000 coins, 150 diamonds and six S-rank weapons, delivered the
    /// same way as the starter pack.
    /// </summary>
    public void BuyKnightPackSuccess()
    {
        PlayerInfo.Instance.AddCoin(75000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(150, true, delay, duration);
        getItemDirectionManager.GetCoin();
        getItemDirectionManager.GetDiamond();
        gachaSystem.SetGoldBox();

        for (int i = 0; i < 6; i++)
        {
            getWeaponList.Add(GetRandomWeapon_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(WeaponGetDirection(2f));
        SocialPlatformManager.Instance.GetLegendaryWeapon();
        PlayerInfo.Instance.BuyPackge(EStorePack.KNIGHT);
    }

    public void BuyRoyalPack()
    {
        storePopup.gameObject.SetActive(true);
        storePopup.SetPopup(package_royal, CallPackRoyal);
        storePopup.ParticleStarOn();
        storePopup.ParticleBgPurpleOn();
    }

    void CallPackRoyal()
    {
        IapManager.Instance.BuyRoyalPack();
    }

    /// <summary>
    /// Royal pack contents are 100000 coins, 250 diamonds and eight S-rank weapons.
    /// </summary>
    public void BuyRoyalPackSuccess()
    {
        PlayerInfo.Instance.AddCoin(100000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(250, true, delay, duration);
        getItemDirectionManager.GetCoin();
        getItemDirectionManager.GetDiamond();
        gachaSystem.SetGoldBox();

        for (int i = 0; i < 8; i++)
        {
            getWeaponList.Add(GetRandomWeapon_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(WeaponGetDirection(2f));
        SocialPlatformManager.Instance.GetLegendaryWeapon();
        PlayerInfo.Instance.BuyPackge(EStorePack.ROYAL);
    }

    public void BuySuperRoyalPack()
    {
        storePopup.gameObject.SetActive(true);
        Debug.LogError("--BuySuperRoyalPack--");
        storePopup.SetPopup(package_superroyal, CallPackSuperRoyal);
        storePopup.ParticleStarOn();
        storePopup.ParticleBgPurpleOn();
    }

    void CallPackSuperRoyal()
    {
        IapManager.Instance.BuySuperRoyalPack();
    }

    /// <summary>
    /// Super royal pack contents are 250000 coins, 750 diamonds and twenty S-rank weapons. Its
    /// reveal runs through the pet step below instead of starting directly.
    /// </summary>
    public void BuySuperRoyalPackSuccess()
    {
        PlayerInfo.Instance.AddCoin(250000, true, delay, duration);
        PlayerInfo.Instance.AddDiamond(750, true, delay, duration);
        getItemDirectionManager.GetCoin();
        getItemDirectionManager.GetDiamond();
        gachaSystem.SetGoldBox();

        for (int i = 0; i < 20; i++)
        {
            getWeaponList.Add(GetRandomWeapon_S());
        }

        //add item
        for (int i = 0; i < getWeaponList.Count; i++)
        {
            InventoryManager.Instance.AddNewWeapon(getWeaponList[i], 1);
        }
        StartCoroutine(SuperRoyalPackPetGetDirection(2f));
        PlayerInfo.Instance.BuyPackge(EStorePack.SUPERROYAL);
        SocialPlatformManager.Instance.GetLegendaryWeapon();
    }
    /// <summary>
    /// The pet check happens before the wait. After it, either the pet gacha window opens or 300
    /// diamonds are given instead. The weapon reveal starts only once the pet window is inactive.
    /// </summary>
    IEnumerator SuperRoyalPackPetGetDirection(float time)
    {
        bool haveAllPet = true;
        // Checks pet enum values 1 through 10. A single missing pet is enough to open the pet
        // gacha.
        for (int i = 1; i < 11; i++)
        {
            if (PlayerInfo.Instance.IsHavePet((EPet)i) == false)
            {
                haveAllPet = false;
            }
        }

        if (time != 0)
        {
            // This wait uses scaled WaitForSeconds, unlike the realtime wait in
            // WeaponGetDirection.
            yield return new WaitForSeconds(time);
        }

        if (haveAllPet == false)
        {
            gachaPetObj.SetActive(true);
        }
        else
        {
            gachaPetObj.SetActive(false);
            // Every checked pet is already owned, so diamonds are given instead of a pet draw.
            PlayerInfo.Instance.AddDiamond(300, true, 0, 0.2f);
        }

        // When the window was never opened, this condition is already true, so the coroutine
        // continues without waiting for input.
        yield return new WaitUntil(IsGachaPetClosed);

        // Adds another 0.5-second realtime wait before the weapon overlay appears.
        StartCoroutine(WeaponGetDirection(0.5f));


    }

    //슈한팩 추가 미싱 펫 가챠 윈도우가 꺼지면 호출됨
    bool IsGachaPetClosed()
    {
        // Used as the condition for the WaitUntil above.
        return gachaPetObj.activeSelf == false;
    }

    private void BuyDiamondSuccess()
    {
        getItemDirectionManager.GetDiamond();
    }

    public void BuyCoin()
    {
        getItemDirectionManager.GetCoin();
    }

    private void Start()
    {
        Debug.LogError("--UI_Store_Start-");
    }

    void ToastText(string msg)
    {
        // Uses the Android Java bridge to get the current activity and its application context,
        // then builds a short Toast.
        AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        var toastClass = new AndroidJavaClass("android.widget.Toast");
        var context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
        // Creates and shows the Toast inside runOnUiThread, because Android widgets must be used
        // from the UI thread.
        currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            toastClass.CallStatic<AndroidJavaObject>
            ("makeText", context, msg, toastClass.GetStatic<int>("LENGTH_SHORT")).Call("show");
        }));
    }
}
