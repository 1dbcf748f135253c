/*
 * Runs the main menu scene. It manages a horizontal pager whose pages the code indexes 0 to 4,
 * moved by finger swipes or by ScrollMoveIndex, along with sound and music toggles and a tutorial
 * chain stored in PlayerInfo flags. It also pays a one-time diamond reward for weapon levels above
 * 30 and handles the animated hand-off to the game scene. Each frame LateUpdate runs TouchDown,
 * TouchDrag and TouchUp, which share clickTime, movePos and moveDistance. A release either turns
 * into ScrollMoveIndex, animated by ScrollMoveNum, or into ScrollReset, which snaps to the nearest
 * page through ScrollMoveCenter. touchBlockBool mutes all three touch handlers, and dontReset lets
 * ScrollMoveIndex cancel the next ScrollReset.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using Percent;
using CodeStage.AntiCheat.ObscuredTypes;

public class UIMainManager : MonoBehaviour
{
    public EventSystem eventSystem;
    /// <summary>
    /// Awake assigns this on every scene load, so it always refers to the most recently awakened
    /// instance.
    /// </summary>
    public static UIMainManager Instance;
    public Action backButtonAction;

    public RectTransform myCanvasRect;

    [SerializeField] RectTransform scrollTrans;
    [SerializeField] RectTransform[] scrollListTrans;
    [SerializeField] Image downMoveBarImage;
    [SerializeField] RectTransform downMoveBar;
    [SerializeField] Color[] downButtonColors;
    [SerializeField] GameStartPopup gameStartPopupObj;
    [SerializeField] Animator mainCharAnim;
    [SerializeField] RectTransform logoTrans;
    [SerializeField] RectTransform gameStartBtnTrans;
    [SerializeField] RectTransform youtubeBtnTrans;
    [SerializeField] RectTransform facebookBtnTrans;
    [SerializeField] GameObject[] activeDownButtons;
    [SerializeField] GameObject[] inactiveDownButtons;
    [SerializeField] GameObject settingPopupObj;
    [SerializeField] GameObject tutorialObjs;
    [SerializeField] GameObject tutorial2GoShop;
    [SerializeField] GameObject[] tutoDisableShopObj;
    [SerializeField] GameObject tutorial2GaCha;
    [SerializeField] GameObject tutorial2GoInven;
    [SerializeField] GameObject tutorial2Upgrade;
    [SerializeField] Text topSceneName;
    [SerializeField] GameObject weaponLimitRewardPopupObj;
    [SerializeField] GameObject weaponLimitRewardButtonObj;
    [SerializeField] Text weaopnLimitRewardDiaText;
    /// <summary>
    /// Running total built up in Awake and paid out by WeaponLimitRewardRecive. It is an instance
    /// field, so it starts at 0 on every scene load.
    /// </summary>
    int rewardDia;

    public UI_Store ui_store;

    [SerializeField] GetItemDirection getItemDirection;

    Vector3 clickPos = Vector3.zero;
    Vector3 movePos = Vector3.zero;

    /// <summary>
    /// Sum of horizontal canvas-unit movement since the touch began. A positive value means the
    /// finger moved right, a negative value means it moved left.
    /// </summary>
    float moveDistance = 0.0f;            

    [SerializeField] AnimationCurve scrollAnimCurve;
    [SerializeField] GameObject rateUsPopup;

    /// <summary>
    /// Both distances are in canvas units, and StartNextFrame scales them by canvas width / 1242.
    /// On a canvas 621 wide, the minimum becomes 15 and the reference distance 30.
    /// </summary>
    float scrollMoveMin = 30f; //최소 움직여야 하는 거리
    float scrollMoveDist = 60.0f; //기준 거리
    float scrollAutoTouchTime = 0.3f; //기준 터치 시간
    /// <summary>
    /// True while only the selected page is active. The first drag past scrollMoveMin reactivates
    /// the neighbouring pages and clears it, and ScrollUIDisable sets it again.
    /// </summary>
    bool isAllDisable = true;

    /// <summary>
    /// Starts at 2, the page that ScrollMoveIndex titles "main" and plays the "promotion_001" track
    /// for.
    /// </summary>
    int selectScrollNum = 2;

    float sizeX;

    [SerializeField] GameObject howToGetObj;

    public bool fastDragBlock = false;

    float clickTime;

    /// <summary>
    /// Set by ScrollMoveIndex so that the next ScrollReset skips itself once instead of overriding
    /// the move ScrollMoveNum has started.
    /// </summary>
    bool dontReset;
    /// <summary>
    /// Target page read by ScrollMoveNum when it computes where the scroll should end.
    /// </summary>
    int goIndex;

    [SerializeField] GameObject touchBlockObj;
    /// <summary>
    /// When true, TouchDown, TouchDrag and TouchUp all return at once, so the pager ignores
    /// touches.
    /// </summary>
    [SerializeField] public bool touchBlockBool;
    [SerializeField] GameObject messageSrc;

    [SerializeField] GameObject soundOn, soundOff, musicOn, musicOff;

    /// <summary>
    /// Lets the first SoundOn call, made from Awake, skip the button click. Later calls play it.
    /// </summary>
    bool soundFirst = true;

    /// <summary>
    /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
    /// added or reset, so this clears all ObscuredPrefs in those cases as well as on a direct call.
    /// </summary>
    public void Reset()
    {
        ObscuredPrefs.DeleteAll();
    }

    public void AddCoin()
    {
        PlayerInfo.Instance.AddCoin(112854, true);
    }

    public void AddDiamond()
    {
        PlayerInfo.Instance.AddDiamond(2678, true);
    }

    private void Awake()
    {
        Instance = this;
        // Sets the time scale back to 1 so that the scaled WaitForSeconds waits and
        // Time.deltaTime-driven scroll animations in this scene run at normal speed.
        Time.timeScale = 1.0f;

        topSceneName.font = LanguageManager.instance.getLanguageFont();
        topSceneName.text = LanguageManager.instance.translate("main");

        BGMManager.Instance.masterVolume = 0.2f;
        // Routes through SoundOn/SoundOff so the stored setting, the toggle icons and the
        // AudioManager state all match. The first SoundOn plays no click because soundFirst is
        // still true.
        if (PlayerInfo.Instance.myData.isSoundOn)
        {
            SoundOn();
        }
        else
        {
            SoundOff();
        }

        if (PlayerInfo.Instance.myData.isMusicOn)
        {
            // Starts the main track before MusicOn, so MusicOn falls back to PlayBGM only when
            // UnPauseBGM returns false.
            BGMManager.Instance.PlayBGM("promotion_001");
            MusicOn();
        }
        else
        {
            MusicOff();
        }

        // Runs alongside everything else and shows howToGetObj whenever PlayerInfo.howToGet
        // becomes true while this scene is alive.
        StartCoroutine(WaitForHowToGet());

        if (GoogleAnalyticsV3.instance)
        {
            GoogleAnalyticsV3.instance.LogScreen("Main");
        }

        // Checks EWeapon values 0 to 15. Each level above 30 is worth 5, 10, 20 or 100 diamonds
        // for class C, B, A or S. Example: a B weapon at level 34 adds (34-30)*10 = 40 and an S
        // weapon at 31 adds 100, for 140. Other classes add nothing but still open the popup.
        bool weaponLimitIn = false;

        for(int i = 0;i < 16; i++){
            MyWeaponData tTempMyWeaponData = InventoryManager.Instance.GetWeaponData((EWeapon)i);
            if(tTempMyWeaponData.Level > 30){
                weaponLimitIn = true;                
                switch(tTempMyWeaponData.baseData.weaponClass){
                case EObjectClass.C:
                    rewardDia += (tTempMyWeaponData.Level - 30) * 5;
                    break;
                case EObjectClass.B:
                    rewardDia += (tTempMyWeaponData.Level - 30) * 10;
                    break;
                case EObjectClass.A:
                    rewardDia += (tTempMyWeaponData.Level - 30) * 20;
                    break;
                case EObjectClass.S:
                    rewardDia += (tTempMyWeaponData.Level - 30) * 100;
                    break;
                }
            }
        }

        if(weaponLimitIn){
            // "N0" formats the number with group separators and no decimals. The separator depends
            // on the current culture, for example 1400 as "1,400".
            weaopnLimitRewardDiaText.text = rewardDia.ToString("N0") + " " + LanguageManager.instance.translate("diamond");
            weaopnLimitRewardDiaText.font = LanguageManager.instance.getLanguageFont();
            weaponLimitRewardPopupObj.SetActive(true);
            // The claim button stays hidden until the coroutine below turns it on.
            // WaitForSecondsRealtime counts real seconds and ignores Time.timeScale.
            weaponLimitRewardButtonObj.SetActive(false);
            StartCoroutine(WeaponLimitRewardButtonActiveCoroutine());
        }else{
            weaponLimitRewardPopupObj.SetActive(false);
        }        
    }

    IEnumerator WeaponLimitRewardButtonActiveCoroutine(){
        yield return new WaitForSecondsRealtime(4);
        weaponLimitRewardButtonObj.SetActive(true);
    }

    /// <summary>
    /// Caps every level above 30 at 30 and saves before paying, so the next Awake finds nothing to
    /// reward for these weapons. The amount paid is the total from Awake and is not recounted here.
    /// </summary>
    public void WeaponLimitRewardRecive(){
        for(int i = 0;i < 16; i++){
            MyWeaponData tTempMyWeaponData = InventoryManager.Instance.GetWeaponData((EWeapon)i);
            if(tTempMyWeaponData.Level > 30){
                tTempMyWeaponData.Level = 30;
            }
        }
        InventoryManager.Instance.SaveData();
        PlayerInfo.Instance.AddDiamond(rewardDia, true, 1.6f, 0.6f);
        getItemDirection.GetDiamond();
        weaponLimitRewardPopupObj.SetActive(false);
    }

    /// <summary>
    /// The second tutorial runs as a chain of flags: GoShop, then Gacha, then GoInventory, then
    /// Upgrade. Each Complete method clears its own flag, sets the next one, saves, and swaps the
    /// shown objects. The shop objects hidden here are shown again in TutorialGaChaComplete.
    /// </summary>
    public void TutorialGoShopComplete()
    {
        for (int i = 0; i < tutoDisableShopObj.Length; i++)
        {
            tutoDisableShopObj[i].SetActive(false);
        }

        PlayerInfo.Instance.myData.isShowSecondTutorialsGoShop = false;
        PlayerInfo.Instance.myData.isShowSecondTutorialsGacha = true;
        PlayerInfo.Instance.SaveData();
        tutorial2GoShop.SetActive(false);
        tutorial2GaCha.SetActive(true);
    }

    public void TutorialGaChaComplete()
    {
        PlayerInfo.Instance.myData.isShowSecondTutorialsGacha = false;
        // The inventory step is only flagged here. Its object is shown by TutorialGoInvenStart or
        // by StartNextFrame on a later load.
        PlayerInfo.Instance.myData.isShowSecondTutorialsGoInventory = true;
        PlayerInfo.Instance.SaveData();
        for (int i = 0; i < tutoDisableShopObj.Length; i++)
        {
            tutoDisableShopObj[i].SetActive(true);
        }
        tutorial2GaCha.SetActive(false);
    }

    public void TutorialGoInvenStart()
    {
        tutorial2GoInven.SetActive(true);
    }

    public void TutorialGoInventoryComplete()
    {
        PlayerInfo.Instance.myData.isShowSecondTutorialsGoInventory = false;
        PlayerInfo.Instance.myData.isShowSecondTutorialsUpgrade = true;
        PlayerInfo.Instance.SaveData();
        tutorial2GoInven.SetActive(false);
        tutorial2Upgrade.SetActive(true);
    }

    public void TutorialUpgradeComplete()
    {
        PlayerInfo.Instance.myData.isShowSecondTutorialsUpgrade = false;
        PlayerInfo.Instance.SaveData();
        tutorial2Upgrade.SetActive(false);
    }

    void Start()
    {
        // Setup runs in StartNextFrame after one frame has passed, so the canvas size is read then
        // and not during Start.
        StartCoroutine(StartNextFrame());
    }

    IEnumerator StartNextFrame()
    {
        yield return null;
        sizeX = myCanvasRect.sizeDelta.x;
        // Places pages side by side, 4/3 of a canvas width apart, centred on index Length/2. With
        // 5 pages on a 1242-wide canvas the gap is about 1656. Since -5/2 truncates to -2, pages 0
        // to 4 sit at x -3312, -1656, 0, 1656 and 3312.
        float tempGap = myCanvasRect.sizeDelta.x * 1.3333f;

        for (int i = 0; i < scrollListTrans.Length; i++)
        {
            var tempLoopNum = -scrollListTrans.Length / 2 + i;
            scrollListTrans[i].anchoredPosition3D = new Vector3(tempGap * tempLoopNum, 0f);
        }
        // selectScrollNum is still 2 here, so every page except page 2 is hidden.
        ScrollUIDisable();

        scrollMoveDist = scrollMoveDist * (sizeX / 1242.0f);
        scrollMoveMin = scrollMoveMin * (sizeX / 1242.0f);

        // tutorialObjs is shown only when isShowTutorials is false.
        if (PlayerInfo.Instance.myData.isShowTutorials)
        {
            tutorialObjs.SetActive(false);
        }
        else
        {
            tutorialObjs.SetActive(true);
        }

        if (PlayerInfo.Instance.myData.isShowSecondTutorialsGoShop)
        {
            tutorial2GoShop.SetActive(true);
            for (int i = 0; i < tutoDisableShopObj.Length; i++)
            {
                tutoDisableShopObj[i].SetActive(false);
            }
        }
        else
        {
            tutorial2GoShop.SetActive(false);
        }

        // If the gacha step is pending, jumps to page 4. Index 4 always passes the early return in
        // ScrollMoveIndex.
        if (PlayerInfo.Instance.myData.isShowSecondTutorialsGacha)
        {
            for (int i = 0; i < tutoDisableShopObj.Length; i++)
            {
                tutoDisableShopObj[i].SetActive(true);
            }
            ScrollMoveIndex(4);
            tutorial2GaCha.SetActive(true);
        }
        else
        {
            tutorial2GaCha.SetActive(false);
        }

        if (PlayerInfo.Instance.myData.isShowSecondTutorialsGoInventory)
        {
            tutorial2GoInven.SetActive(true);
        }
        else
        {
            tutorial2GoInven.SetActive(false);
        }

        // Scaled delays: the loading overlays close 0.5 s after setup, and the ad queue, privacy
        // window and rate prompt follow 0.5 s after that.
        yield return new WaitForSeconds(0.5f);

        FrontUI.Instance.GameStartLoadingOff();
        FrontUI.Instance.LoadingOff();

        yield return new WaitForSeconds(0.5f);

        if(!PlayerInfo.Instance.myData.isRemoveADS)
        {
            CrossPromotion.addShowAdsToQueue();
        }
        CrossPromotion.showPrivacyWindow(false);

        // The flag is saved before the popup opens, so the popup appears at most once, and only
        // after at least 5 plays.
        if (!PlayerInfo.Instance.myData.watchedRateUs && PlayerInfo.Instance.myData.gamePlayCount >= 5)
        {
            PlayerInfo.Instance.myData.watchedRateUs = true;
            PlayerInfo.Instance.SaveData();
            rateUsPopup.SetActive(true);
        }
    }

    IEnumerator WaitForHowToGet()
    {
        yield return new WaitUntil(() => PlayerInfo.Instance.howToGet == true);
        howToGetObj.SetActive(true);
    }


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // Escape is also what Unity reports for the Android back key. The handler calls a
            // static Exit method on a native Android class.
            AndroidJavaClass androidPluginClass =  new AndroidJavaClass("com.example.vivounion.ShadowManager");
            androidPluginClass.CallStatic("Exit");
        }    
    }

    /// <summary>
    /// Runs in LateUpdate, after the EventSystem has handled UI input in this frame. A bottom
    /// button that calls ScrollMoveIndex has therefore already set dontReset when TouchUp sees that
    /// same release. A touch has one phase per frame, so at most one of these three acts on it.
    /// </summary>
    void LateUpdate()
    {
        TouchDown();
        TouchDrag();
        TouchUp();
    }

    public void AddWeapon()
    {
        InventoryManager.Instance.AddNewWeapon(EWeapon.SPEAR_01, 2);
        InventoryManager.Instance.AddNewWeapon(EWeapon.AXE_01, 2);
        InventoryManager.Instance.AddNewWeapon(EWeapon.SWORD_01, 3);
        UI_Inventory.Instance.weaponSlotManager.Refresh();
    }

    /// <summary>
    /// The first Moved event after TouchDown only records a baseline in movePos, because movePos
    /// was reset to zero. Later events add the horizontal delta to moveDistance. The scroll follows
    /// only the current delta once the total passes scrollMoveMin. Example with a minimum of 30 and
    /// 10 units per frame: three frames move nothing, then the scroll moves 10 per frame.
    /// </summary>
    void TouchDrag()
    {
        if (touchBlockBool)
        {
            return;
        }

        if (Input.touchCount < 1)
        {
            return;
        }

        Touch myTouch = Input.GetTouch(0);

        if (myTouch.phase == TouchPhase.Moved)
        {
            Debug.Log("touch Moved");
            if (movePos == Vector3.zero)
            {
                movePos = ScreenPosToCanvasPos(Input.GetTouch(0).position);
                return;
            }

            Vector3 moveDistanceWorldPos = ScreenPosToCanvasPos(Input.GetTouch(0).position) - movePos;

            moveDistance += moveDistanceWorldPos.x;

            movePos = ScreenPosToCanvasPos(Input.GetTouch(0).position);

            if (Mathf.Abs(moveDistance) > scrollMoveMin)
            {
                // No movement past the ends: on page 0 a rightward total and on page 4 a leftward
                // total are ignored.
                if (selectScrollNum == 0)
                {
                    if (moveDistance > 0)
                    {
                        return;
                    }
                }
                else if (selectScrollNum == 4)
                {
                    if (moveDistance < 0)
                    {
                        return;
                    }
                }
                scrollTrans.anchoredPosition3D += new Vector3(moveDistanceWorldPos.x, 0.0f, 0.0f);
                // On the first scrolling frame, the neighbouring pages are shown so they slide
                // into view. The EventSystem is disabled and the overlay raised so buttons under
                // the finger do not fire. TouchUp undoes both.
                if (isAllDisable)
                {
                    int leftIndex = Mathf.Clamp(selectScrollNum - 1, 0, scrollListTrans.Length - 1);
                    int rightIndex = Mathf.Clamp(selectScrollNum + 1, 0, scrollListTrans.Length - 1);
                    scrollListTrans[leftIndex].gameObject.SetActive(true);
                    scrollListTrans[rightIndex].gameObject.SetActive(true);
                    isAllDisable = false;

                    eventSystem.enabled = false;
                    OnlyTouchBlockOn();
                }
            }
        }
    }

    void TouchDown()
    {
        if (touchBlockBool)
        {
            return;
        }

        if (Input.touchCount < 1)
        {
            return;
        }

        Touch myTouch = Input.GetTouch(0);

        // A new touch cancels any running snap so the finger takes over mid-animation.
        // StopCoroutine with a name only stops coroutines started by that name, which both of
        // these are.
        if (myTouch.phase == TouchPhase.Began)
        {
            clickPos = ScreenPosToCanvasPos(Input.GetTouch(0).position);
            clickTime = Time.time;
            movePos = Vector3.zero;
            moveDistance = 0f;
            StopCoroutine("ScrollMoveCenter");
            StopCoroutine("ScrollMoveNum");
            Debug.Log("touch start");
        }
    }

    void TouchUp()
    {
        if (touchBlockBool)
        {
            return;
        }

        if (Input.touchCount < 1)
        {
            return;
        }

        // On release the EventSystem and overlay are always restored. A flick is a release within
        // scrollAutoTouchTime with |moveDistance| above scrollMoveDist, and it moves one page. On
        // a 1242-wide canvas, 80 units in 0.2 s is a flick, while 80 units in 0.5 s, or 40 in 0.2
        // s, goes to ScrollReset.
        if (Input.GetTouch(0).phase == TouchPhase.Ended)
        {
            OnlyTouchBlockOff();
            eventSystem.enabled = true;
            float touchTime = Time.time - clickTime;

            if (touchTime < scrollAutoTouchTime)
            {
                if (Mathf.Abs(moveDistance) > scrollMoveDist)
                {
                    int Index = 0;
                    if (moveDistance > 0)
                    {
                        //왼쪽
                        Index = Mathf.Clamp(selectScrollNum - 1, 0, scrollListTrans.Length - 1);
                    }
                    else
                    {
                        //오른쪽
                        Index = Mathf.Clamp(selectScrollNum + 1, 0, scrollListTrans.Length - 1);
                    }
                    ScrollMoveIndex(Index);
                    scrollListTrans[Index].gameObject.SetActive(true);

                    clickPos = Vector3.zero;
                    movePos = Vector3.zero;
                    moveDistance = 0f;
                    // ScrollMoveIndex has just set dontReset. Clearing it here keeps the next
                    // ordinary release from skipping its snap.
                    dontReset = false;
                }
                else
                {
                    ScrollReset();
                }
            }
            else
            {
                ScrollReset();
            }

            clickTime = 0f;
        }
    }

    /// <summary>
    /// Consumes dontReset once, for the case where a button press already started ScrollMoveNum on
    /// this release. Otherwise it restarts the snap to the nearest page.
    /// </summary>
    void ScrollReset()
    {
        if (dontReset)
        {
            dontReset = false;
            return;
        }

        StopCoroutine("ScrollMoveNum");
        StopCoroutine("ScrollMoveCenter");
        // StartCoroutine runs ScrollMoveCenter up to its first yield right away, so it reads
        // moveDistance before the lines below zero it.
        StartCoroutine("ScrollMoveCenter");

        clickPos = Vector3.zero;
        movePos = Vector3.zero;
        moveDistance = 0f;
    }

    /// <summary>
    /// Picks the page whose world position is closest to the world origin and makes it selected.
    /// Before measuring, the neighbour on the side given by the sign of moveDistance gets its x
    /// shifted by 2 world units, -2 when moveDistance is negative and +2 otherwise.
    /// </summary>
    IEnumerator ScrollMoveCenter()
    {
        bool leftRight = false;
        if (moveDistance < 0) leftRight = true;
        else leftRight = false;

        RectTransform nearParentRect = null;
        float nearDistance = Mathf.Infinity;
        int leftRightNum = Mathf.Clamp(selectScrollNum + (leftRight ? -1 : 1), 0, scrollListTrans.Length - 1);

        for (int i = 0; i < scrollListTrans.Length; i++)
        {
            Vector3 targetWp = scrollListTrans[i].position;
            if(leftRightNum == i)
            {
                targetWp.x += leftRight ? -2f : 2f;
            }
            float distancew = targetWp.magnitude;
            if (distancew < nearDistance)
            {
                nearDistance = distancew;

                nearParentRect = scrollListTrans[i];
                selectScrollNum = i;
            }
        }

        for (int i = 0; i < activeDownButtons.Length; i++)
        {
            if (i == selectScrollNum)
            {
                activeDownButtons[i].SetActive(true);
                inactiveDownButtons[i].SetActive(false);
            }
            else
            {
                activeDownButtons[i].SetActive(false);
                inactiveDownButtons[i].SetActive(true);
            }
        }

        // Runs on every release that is neither a flick nor consumed by dontReset, so each such
        // release plays the click.
        AudioManager.PlayButtonClick();

        float t = 0.0f;
        float time = 0.4f;
        // Shifts the scroll by the negated world position of the chosen page, which brings that
        // page to the origin over 0.4 s along scrollAnimCurve. The loop ends only once the curve's
        // value reaches 1.
        Vector3 correctionPos = -nearParentRect.position;
        Vector3 endValue = scrollTrans.position + correctionPos;
        Vector3 startValue = scrollTrans.position;

        while (true)
        {
            t += Time.deltaTime;
            float complete = t / time;
            complete = scrollAnimCurve.Evaluate(complete);
            scrollTrans.position = Vector3.Lerp(startValue, endValue, complete);
            if (complete >= 1f)
            {
                ScrollUIDisable();
                dontReset = false;
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Entry point for moving straight to a page. It returns early when that page is already
    /// selected, except for 0 and 4, and the click still plays in that case. index must be a valid
    /// scrollListTrans index, because ScrollMoveNum reads scrollListTrans[goIndex]. An index
    /// outside 0 to 4 leaves the title empty.
    /// </summary>
    public void ScrollMoveIndex(int index)
    {
        AudioManager.PlayButtonClick();

        if(selectScrollNum == index && index != 0 && index != 4)
        {
            return;
        }

        string tempSceneName = string.Empty;

        switch (index)
        {
            case 0:
                tempSceneName = LanguageManager.instance.translate("weapon");
                break;
            case 1:
                tempSceneName = LanguageManager.instance.translate("costume");
                break;
            case 2:
                tempSceneName = LanguageManager.instance.translate("main");
                break;
            case 3:
                tempSceneName = LanguageManager.instance.translate("pet");
                break;
            case 4:
                tempSceneName = LanguageManager.instance.translate("shop");
                break;
        }

        topSceneName.font = LanguageManager.instance.getLanguageFont();
        topSceneName.text = tempSceneName;

        if (PlayerInfo.Instance.myData.isMusicOn)
        {
            // Uses the same track choice as MusicOn: "promotion_001" on page 2 and "rpg_16_loop"
            // on every other page.
            if (index == 2)
            {
                BGMManager.Instance.CrossFadeBGM("promotion_001", 0.8f);
            }
            else
            {
                BGMManager.Instance.CrossFadeBGM("rpg_16_loop", 0.8f);
            }
        }
        

        goIndex = index;

        // selectScrollNum changes at once, before the animation, so drags and MusicOn see the
        // target page during the move.
        selectScrollNum = goIndex;

        for (int i = 0; i < activeDownButtons.Length; i++)
        {
            if (i == index)
            {
                activeDownButtons[i].SetActive(true);
                inactiveDownButtons[i].SetActive(false);
            }
            else
            {
                activeDownButtons[i].SetActive(false);
                inactiveDownButtons[i].SetActive(true);
            }
        }
        
        clickPos = Vector3.zero;
        movePos = Vector3.zero;
        moveDistance = 0f;
        StopCoroutine("ScrollMoveCenter");
        StopCoroutine("ScrollMoveNum");
        StartCoroutine("ScrollMoveNum");
        dontReset = true;

        // All pages are shown so the ones passed over are visible during the slide.
        // ScrollUIDisable hides them again when ScrollMoveNum finishes.
        foreach (var s in scrollListTrans)
        {
            s.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Uses the same curve-driven 0.4 s tween as ScrollMoveCenter, but the target is fixed by
    /// goIndex. It leaves dontReset for ScrollReset or TouchUp to clear.
    /// </summary>
    IEnumerator ScrollMoveNum()
    {
        float t = 0.0f;
        float time = 0.4f;

        Vector3 correctionPos = -scrollListTrans[goIndex].position;
        Vector3 endValue = scrollTrans.position + correctionPos;
        Vector3 startValue = scrollTrans.position;

        while (true)
        {            
            t += Time.deltaTime;
            float complete = t / time;
            complete = scrollAnimCurve.Evaluate(complete);
            scrollTrans.position = Vector3.Lerp(startValue, endValue, complete);
            if (complete >= 1f)
            {
                ScrollUIDisable();
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Hides every page except the selected one and sets isAllDisable so that the next drag shows
    /// the neighbours again.
    /// </summary>
    void ScrollUIDisable()
    {
        isAllDisable = true;
        for (int i = 0; i < scrollListTrans.Length; i++)
        {
            if (selectScrollNum != i)
            {
                scrollListTrans[i].gameObject.SetActive(false);
            }
        }
    }

    void MoveCheck()
    {
        if (clickPos != Vector3.zero)
        {
            Vector3 distancePos = movePos - clickPos;
        }
    }

    /// <summary>
    /// Turns screen pixels into canvas units with the origin at bottom-left. The viewport fraction
    /// is multiplied by the canvas size, so a touch at mid-screen on a 1242-wide canvas gives x =
    /// 621.
    /// </summary>
    Vector3 ScreenPosToCanvasPos(Vector3 screenPos)
    {
        Vector3 tempViewportPos = Camera.main.ScreenToViewportPoint(screenPos);
        Vector2 canvasSizeDelta = myCanvasRect.sizeDelta;

        return new Vector3(tempViewportPos.x * canvasSizeDelta.x, tempViewportPos.y * canvasSizeDelta.y);
    }

    public void GameStart()
    {
        gameStartPopupObj.gameObject.SetActive(true);
    }

    public void GoGameScene()
    {
        TouchBlockOn();

        StartCoroutine(GameStartCoroutine());
    }

    /// <summary>
    /// Touches stay blocked for the whole exit sequence. The logo and buttons tween off with
    /// DOTween, the popup closes, one sound plays at once and another at 0.15 s, the character
    /// animation starts at 0.5 s, and the loading screen starts 1 s later with LoadGameScene as its
    /// callback.
    /// </summary>
    IEnumerator GameStartCoroutine()
    {
        TouchBlockOn();
        AudioManager.PlayButtonClick();
        AudioManager.Instance.PlaySFX("ui_menu_move");
        logoTrans.DOAnchorPosY(500f, 0.6f).SetEase(Ease.InBack);
        gameStartBtnTrans.DOAnchorPosX(1500f, 0.6f).SetDelay(0.15f);
        youtubeBtnTrans.DOAnchorPosX(-1200f, 0.4f);
        facebookBtnTrans.DOAnchorPosX(1200f, 0.4f);
        gameStartPopupObj.Close();
        yield return new WaitForSeconds(0.15f);
        AudioManager.Instance.PlaySFX("ui_menu_move");
        yield return new WaitForSeconds(0.35f);
        mainCharAnim.Play("GameStart");
        yield return new WaitForSeconds(1.0f);

        FrontUI.Instance.LoadingOn(LoadGameScene, 0.5f);
    }

    void LoadGameScene()
    {
        // Loads the scene at build index 2.
        SceneManager.LoadScene(2);
    }

    /// <summary>
    /// TouchBlockOn sets both the flag and the overlay. The Only-TouchBlock methods change just the
    /// overlay, which the drag uses so the touch handlers keep running. The OnlyScrollBlock methods
    /// change just the flag.
    /// </summary>
    public void TouchBlockOn()
    {
        touchBlockBool = true;
        if (touchBlockObj)
        {
            touchBlockObj.SetActive(true);
        }
    }

    public void TouchBlockOff()
    {
        touchBlockBool = false;
        if (touchBlockObj)
        {
            touchBlockObj.SetActive(false);
        }
        // Clears the drag state so a touch already in progress when the block lifts starts from a
        // fresh baseline.
        clickPos = Vector3.zero;
        movePos = Vector3.zero;
        moveDistance = 0f;
    }

    public void OnlyTouchBlockOn()
    {
        if (touchBlockObj)
        {
            touchBlockObj.SetActive(true);
        }
    }

    public void OnlyTouchBlockOff()
    {
        if (touchBlockObj)
        {
            touchBlockObj.SetActive(false);
        }
    }

    public void OnlyScrollBlockOn()
    {
        touchBlockBool = true;
    }

    public void OnlyScrollBlockOff()
    {
        touchBlockBool = false;
    }

    public void OnlyScrollBlockReset()
    {
        clickPos = Vector3.zero;
        movePos = Vector3.zero;
        moveDistance = 0f;
    }

    public void CenterMessage(string message)
    {
        // messageSrc must carry a Message component. Each call adds a new instance under the
        // canvas.
        GameObject g = Instantiate(messageSrc, myCanvasRect);
        Message m = g.GetComponent<Message>();
        m.SetText(message);
    }

    public void SoundOn()
    {
        PlayerInfo.Instance.SoundOn();

        // When sound is on, the object named soundOn is hidden and soundOff shown, and SoundOff
        // reverses this. Either may be unassigned because of the checks.
        if (soundOn)
        {
            soundOn.SetActive(false);
        }

        if (soundOff)
        {
            soundOff.SetActive(true);
        }

        AudioManager.Instance.SFXStart();
        if (!soundFirst) {
            AudioManager.PlayButtonClick();
        } 
        else 
        {
            soundFirst = false;
        }
    }

    public void SoundOff()
    {
        PlayerInfo.Instance.SoundOff();

        if (soundOn)
        {
            soundOn.SetActive(true);
        }

        if (soundOff)
        {
            soundOff.SetActive(false);
        }

        AudioManager.Instance.SFXStop();
    }

    public void MusicOn()
    {
        PlayerInfo.Instance.MusicOn();

        if (musicOn)
        {
            musicOn.SetActive(false);
        }

        if (musicOff)
        {
            musicOff.SetActive(true);
        }

        // Tries to resume first. When UnPauseBGM returns false, starts the track for the current
        // page.
        if (!BGMManager.Instance.UnPauseBGM())
        {
            if (selectScrollNum == 2)
            {               
                BGMManager.Instance.PlayBGM("promotion_001");
            }
            else
            {                
                BGMManager.Instance.PlayBGM("rpg_16_loop");
            }
        }

        BGMManager.Instance.masterVolume = 0.2f;
    }

    public void MusicOff()
    {
        PlayerInfo.Instance.MusicOff();

        if (musicOn)
        {
            musicOn.SetActive(true);
        }

        if (musicOff)
        {
            musicOff.SetActive(false);
        }

        BGMManager.Instance.PauseBGM();
    }

    public void SettingOn()
    {
        settingPopupObj.SetActive(true);
    }

    public void OpenURLFaceBook()
    {
        string facebookURLLink = PlayerInfo.Instance.facebookURL;
        // Uses PlayerInfo.facebookURL when it is non-empty and a fixed address otherwise.
        if (facebookURLLink.Equals(string.Empty))
        {
            Application.OpenURL("https://www.facebook.com/examplestudio");
            Debug.Log("안들어옴");
        }
        else
        {
            Application.OpenURL(facebookURLLink);
            Debug.Log("들어옴");
        }
    }

    public void OpenURLYoutube()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void OpenURLMoreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=EXAMPLE_DEVELOPER_ID");
    }
}
