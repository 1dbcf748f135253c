/*
 * Runs the in-game HUD for one play session as a scene singleton. Awake and Start reset the
 * hearts, overlays and audio toggles and raise the touch blocker; then a start coroutine drops the
 * player in, shows the stage banner and calls GameManager.GameStart. During play, other scripts
 * push values in through the public setters (score, combo, floor HP, progress bar, skill gauge,
 * damage numbers), and the button handlers forward input to PlayerController. Losing the last
 * heart either offers a one-time continue on boss waves or goes to GameOverUI, which rolls a coin
 * multiplier and fades into the score panel; GameClear plays the credits and then reaches the same
 * GameOverUI. The touch blocker and Time.timeScale are shared state that several coroutines switch
 * off and on again in a fixed order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

/// <summary>
/// 게임 UI를 담당하는 총 관리인 : 버튼이벤트 등
/// </summary>
public class UIGameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake with no duplicate check, so the most recently awakened instance is the one
    /// other scripts reach.
    /// </summary>
    public static UIGameManager Instance;        // singleton pattern

    #region [Inspector]

    /// <summary>
    /// Radial overlay on the shield button, hidden in Awake and shown only while ShieldCoolTime
    /// runs, filled with the part of the cooldown still left.
    /// </summary>
    public Image shieldCooltimeImage;

    [SerializeField]
    private Transform heartPivotTrans;
    [SerializeField]
    private Transform heartTargetTrans;
    [SerializeField]
    private GameObject heartSrc;
    /// <summary>
    /// Its isButtonBlock flag is raised by ShieldCoolTimeOn and lowered when ShieldCoolTime
    /// finishes.
    /// </summary>
    [SerializeField]
    private CustomButton shieldCustomButton;            // 실드테스트용 커스텀버튼

    /// <summary>
    /// Full-screen blocker that mirrors isTouchBlock; it may be left unassigned, because
    /// TouchBlockOn and TouchBlockOff check it for null.
    /// </summary>
    [SerializeField]
    private GameObject touchblockObj;

    /// <summary>
    /// Attack button whose slide gauge shows the skill charge; GameStartCoroutine swaps its sprites
    /// by weapon skill, and SetSkillFillAmount enables the slide once the gauge is full.
    /// </summary>
    [SerializeField]
    private CustomButton attackSlideCustomButton;
    [SerializeField]
    public CustomButton jumpSlideCustomButton;
    [SerializeField]
    public CustomButton shieldSlideCustomButton;


    /// <summary>
    /// Per-skill look for the attack slide button; GameStartCoroutine picks the slider and button
    /// sprites of one group from the equipped weapon's skill.
    /// </summary>
    [SerializeField]
    private Color criticalSkillColor;
    [SerializeField]
    private Sprite criticalSkillSliderSprite;
    [SerializeField]
    private Sprite criticalSkillSprite;
    [SerializeField]
    private Color onePunchSkillColor;
    [SerializeField]
    private Sprite onePunchSkillSliderSprite;
    [SerializeField]
    private Sprite onePunchSkillSprite;
    [SerializeField]
    private Color giganTicSkillColor;
    [SerializeField]
    private Sprite giganTicSkillSliderSprite;
    [SerializeField]
    private Sprite giganTicSkillSprite;
    [SerializeField]
    private Color magicSpellSkillColor;
    [SerializeField]
    private Sprite magicSpellSkillSliderSprite;
    [SerializeField]
    private Sprite magicSpellSkillSprite;
    /// <summary>
    /// Filled bar at the top of the screen; GameProgressCorutine animates its fillAmount, and the
    /// same value positions the wave arrow.
    /// </summary>
    [SerializeField]
    private Image gameProgressTopImage;

    /// <summary>
    /// Full-screen overlays (red for hits, white for flashes, black for fades); each one is active
    /// only while its tween runs.
    /// </summary>
    [SerializeField]
    private Image bloodScreenImage;
    [SerializeField]
    private Image whiteScreenImage;
    [SerializeField]
    private Image blackScreenImage;

    /// <summary>
    /// First Canvas found among the children in Awake; its RectTransform size turns 0–1 viewport
    /// coordinates into anchored positions for damage text, flying hearts and the progress arrow.
    /// </summary>
    Canvas myCanvas;

    /// <summary>
    /// In-game HUD root, replaced by scoreObj once the game-over panel appears.
    /// </summary>
    [Header("main")]
    [SerializeField]
    private GameObject mainObj;
    /// <summary>
    /// Shown and hidden by GamePause according to the pause state GameManager reports.
    /// </summary>
    [SerializeField]
    private GameObject pausePopupObj;

    [SerializeField]
    private Transform coinUITrans;
    [SerializeField]
    private Transform diamondUITrans;

    /// <summary>
    /// Side-move buttons, slid in to ±192 and back out to ±400 on X by SideMoveOn and SideMoveOff.
    /// </summary>
    [SerializeField]
    private RectTransform leftMoveBtnTrans;
    [SerializeField]
    private RectTransform rightMoveBtnTrans;
    [SerializeField]
    private GameObject getCoinMsgObjSrc;

    /// <summary>
    /// Heart icons indexed from 0; SetHeart shows the first characterHp of them.
    /// </summary>
    [SerializeField]
    private GameObject[] hearts;
    [SerializeField]
    private GameObject[] blanks;
    [SerializeField]
    private Sprite attackOriginalSprite;
    [SerializeField]
    private Sprite skillSprite;
    /// <summary>
    /// Turned on one per defeated boss by KillIconRefresh.
    /// </summary>
    [SerializeField]
    private GameObject[] bossKillIconObj;


    // 층 HP관련 ( 아래 Text나 Image 숫자 변경)
    [SerializeField]
    private Transform floorHpBarTrans;
    /// <summary>
    /// Fill image and label for the current floor's HP, redrawn by FloorHp only when the value
    /// changes.
    /// </summary>
    [SerializeField]
    private Image floorHpTopImage;
    [SerializeField]
    private Text floorHpText;
    [SerializeField]
    private GameObject floorHpObj;

    [SerializeField]
    private Text scoreText;
    /// <summary>
    /// Faded to transparent and deactivated at the end of the StageMessage slide; StageMessage
    /// resets its alpha to 1 each time.
    /// </summary>
    [SerializeField]
    private CanvasGroup stageNameCanvasGroup;
    [SerializeField]
    private RectTransform stageNameTrans;

    [SerializeField]
    private RectTransform gameStartTextTrans;
    [SerializeField]
    private Text waveTextText;
    [SerializeField]
    private Text stageNameText;

    public GetItemDirection getItemDirectionManager;

    [SerializeField]
    private RectTransform bossMessageTrans;
    [SerializeField]
    private RectTransform bossMessageShadowTrans;
    [SerializeField]
    private ParticleSystem particle;

    [Header("progressAnimCurve")]
    [SerializeField]
    private AnimationCurve myCurve;
    /// <summary>
    /// Handle of the running progress-bar tween, kept so that a new SetGameProgress call can stop
    /// it before it starts another one.
    /// </summary>
    Coroutine progress;

    /// <summary>
    /// Moved along X by GameProgressCorutine so that it tracks the end of the filled bar.
    /// </summary>
    [SerializeField]
    private RectTransform waveArrowRectTransform;
    [SerializeField]
    Text waveNumText;


    /// <summary>
    /// Readable by other scripts and changed only through TouchBlockOn and TouchBlockOff.
    /// </summary>
    public bool isTouchBlock { get; private set; }

    /// <summary>
    /// Coins collected this run, summed in GetCoin and shown on the game-over panel together with
    /// the ad bonus worked out from it.
    /// </summary>
    private int getCoinTotal;
    /// <summary>
    /// True for 0.15 s after the latest HitCharacter call; the delayed SpasticRemove clears it.
    /// </summary>
    public bool hitSpastic = false;

    [Header("ScoreUI")]

    [SerializeField]
    private GameObject scoreObj;
    [SerializeField]
    private Text endScoreText;
    [SerializeField]
    private Text getCoinTotalText;
    [SerializeField]
    private Text getCoinADSRatioText;
    [SerializeField]
    private Text getCoinADSRatioText2;
    [SerializeField]
    private Text getCoinADSValueText;

    [SerializeField]
    private GameObject getAdsCoinBtnObj;
    [SerializeField]
    private GameObject getAdsCoinBtnObjNoAds;
    [SerializeField]
    private GameObject gotAdsCoinBtnObj;

    [SerializeField]
    private GameObject getCoinDouble;
    [SerializeField]
    private GameObject getCoinNotDouble;
    /// <summary>
    /// Extra coins offered as the bonus, computed in GameOverUI as the total times (multiplier −
    /// 1).
    /// </summary>
    private int getCoinAdsValue;

    /// <summary>
    /// Disabled during the game-over transition so that no UI input lands until GameOverUICoroutine
    /// turns it back on.
    /// </summary>
    [SerializeField]
    private EventSystem eventSystem;


    [Header("damage Text")]
    [SerializeField]
    private GameObject damageTextSrc;
    [SerializeField]
    private GameObject damageBonusTextSrc;
    [SerializeField]
    private GameObject damageCriticalTextSrc;
    [SerializeField]
    private Transform damagePosTrans;

    /// <summary>
    /// Guards SideMoveOn and SideMoveOff so that each one acts only on an actual change of state.
    /// </summary>
    private bool isSideOn = false;

    [SerializeField]
    private CanvasGroup comboCanvas;
    [SerializeField]
    private Text comboText;
    [SerializeField]
    private Transform comboTrans;
    /// <summary>
    /// Color stops that SetCombo blends by combo count, with 0 to 50 mapped onto the array.
    /// </summary>
    [SerializeField]
    private Color[] gradientLeftColor;
    [SerializeField]
    private Color[] gradientRightColor;
    [SerializeField]
    private Color[] outlineColor;
    [SerializeField]
    private TMPro.TextMeshProUGUI comboTextPro;
    /// <summary>
    /// Last combo drawn; SetCombo animates only when the new value differs from it.
    /// </summary>
    private int prevCombo;

    [SerializeField]
    private GameObject soundOn;
    [SerializeField]
    private GameObject soundOff;
    [SerializeField]
    private GameObject musicOn;
    [SerializeField]
    private GameObject musicOff;
    [SerializeField]
    private GameObject CreditObj;

    [Header("GameClear")]
    [SerializeField]
    private CanvasGroup mainCanvasGroup;
    [SerializeField]
    private CanvasGroup gameclearCanvasGroup;
    [SerializeField]
    private GameObject fireworksParticleObj;
    [SerializeField]
    private RectTransform creditTrans;
    [SerializeField]
    private Sprite clearCharSprite;
    [SerializeField]
    private Image otlImage;
    [SerializeField]
    private Text gameoverText;
    [SerializeField]
    private GameObject skipBtn;
    /// <summary>
    /// Set once the continue popup has been offered; after that ShowOneMore returns false, so the
    /// continue is offered at most once per scene load.
    /// </summary>
    private bool isWatchedOnemore = false;

    [SerializeField]
    private GameObject onemorePopup;
    [SerializeField]
    private CanvasGroup onemorePopupCanvasGroup;
    /// <summary>
    /// Countdown ring that drains from 1 to 0 over the popup's 4 s of real time.
    /// </summary>
    [SerializeField]
    private Image onemoreTimeLimitImage;
    [SerializeField]
    private CanvasGroup noThanksGroup;

    public Camera uiCamera;
    #endregion

    #region [Variable]
    /// <summary>
    /// Current hearts: reset to 3 in Start, raised by SetHpFour, lowered by HitCharacter and set to
    /// 1 by a continue.
    /// </summary>
    private int characterHp = 3;
    /// <summary>
    /// Coin multiplier rolled in GameOverUI (2, 3 or 4) and shown on both ratio labels.
    /// </summary>
    private int getCoinRatio = 1;

    /// <summary>
    /// Last floor HP drawn; -1 means nothing is cached, so FloorHp redraws on its next call.
    /// </summary>
    private BigInteger prevHp = -1;
    /// <summary>
    /// Keeps the first SoundOn from playing a click: when Awake calls SoundOn this is the silent
    /// call, and when Awake calls SoundOff the first SoundOn the user triggers is silent instead.
    /// </summary>
    private bool soundFirst = true;

    private string facebookURL = string.Empty;
    #endregion

    private void Awake()
    {
        // Assigned first, so the rest of Awake and any later caller see this instance.
        Instance = this;

        shieldCooltimeImage.gameObject.SetActive(false);
        whiteScreenImage.gameObject.SetActive(false);
        bloodScreenImage.gameObject.SetActive(false);

        myCanvas = GetComponentInChildren<Canvas>();
        // Restores normal time, because the side-move and continue sequences set timeScale to 0
        // and a scene can be left while it is still frozen.
        Time.timeScale = 1f;

        // Starts with an empty skill gauge, which also switches the attack slide off.
        SetSkillFillAmount(0);

        // Shows every heart and hides every blank; Start then redraws them from characterHp.
        foreach(GameObject obj in hearts)
        {
            obj.SetActive(true);
        }
        foreach(GameObject obj in blanks)
        {
            obj.SetActive(false);
        }

        blackScreenImage.gameObject.SetActive(false);

        mainObj.SetActive(true);
        scoreObj.SetActive(false);

        // Applies the saved audio settings; these calls also refresh the toggle icons and write
        // the setting back through PlayerInfo.
        if(PlayerInfo.Instance.myData.isSoundOn == true)
            SoundOn();
        else
            SoundOff();

        if (PlayerInfo.Instance.myData.isMusicOn == true)
        {
            MusicOn();
            // Stage 5 uses its own track at master volume 0.2, and every other stage uses the
            // horror loop at 0.1; MusicOn falls back to the same choice.
            if (PlayerInfo.Instance.selectStageNum == 5)
            {
                BGMManager.Instance.CrossFadeBGM("Hollywood_Traffic_Jam", 1f);
                BGMManager.Instance.masterVolume = 0.2f;
            }
            else
            {
                BGMManager.Instance.CrossFadeBGM("horror_01_loop", 1f);
                BGMManager.Instance.masterVolume = 0.1f;
            }
        }
        else
            MusicOff();

        // selectStageNum -1 is logged as the tutorial: touch input is blocked here, and
        // GameStartCoroutine leaves it blocked after the intro.
        if (PlayerInfo.Instance.selectStageNum == -1)
        {
            TouchBlockOn();
            GoogleAnalyticsV3.instance.LogScreen("Tutorial");
        }
        else
        {
            GoogleAnalyticsV3.instance.LogScreen("Game");
        }


        // The double-coin flag is forced on and saved at every game start, so GameOverUI shows the
        // double-coin variant unless something clears the flag during play.
        PlayerInfo.Instance.myData.isDoubleCoin = true;
        PlayerInfo.Instance.SaveData();
    }

    /// <summary>
    /// Runs after every Awake; the blocker raised here stays on until GameStartCoroutine lifts it,
    /// or stays on for the tutorial.
    /// </summary>
    void Start()
    {
        FloorSetActive(false);
        SetScore( 0);

        StartCoroutine(GameStartCoroutine());
        TouchBlockOn();

        // Hearts are reset to 3 and drawn; SetHpFour can add more later.
        characterHp = 3;
        SetHeart();
    }

    /// <summary>
    /// Each call with a nonzero petBonusHeart adds one heart and plays the particle; SetHeart shows
    /// at most hearts.Length of them.
    /// </summary>
    public void SetHpFour()
    {
        if(PlayerController.Instance.petBonusHeart != 0)
        {
            characterHp = characterHp + 1;
            particle.Play();
            SetHeart();
        }
    }

    /// <summary>
    /// Example: BUILDINGLEVEL 25 gives (25 − 1) / 10 = 2, so icons 0 and 1 are shown; level 20
    /// gives 19 / 10 = 1, a single icon, because integer division drops the remainder.
    /// </summary>
    public void KillIconRefresh()
    {
        // One icon per boss beaten: the boss waves are 10, 20, ...
        for (int i = 0; i < bossKillIconObj.Length; i++)
            bossKillIconObj[i].SetActive(i < (BuildingManager.Instance.BUILDINGLEVEL - 1) / 10);
    }

    /// <summary> 0.5초 뒤 화면 암전 후 재시작 </summary>
    public void GameRestart()
    {
        FrontUI.Instance.LoadingOn(ReLoadGameScene, 0.5f);
    }

    /// <summary>
    /// Loads the scene by build index; a full scene load creates a fresh manager, so per-run fields
    /// such as the hearts, coin total and continue flag start over.
    /// </summary>
    void ReLoadGameScene()
    {
        SceneManager.LoadScene(2);
    }

    IEnumerator GameStartCoroutine()
    {
        // Waits one physics step before reading the weapon, so the other objects' Awake and Start
        // have run first.
        yield return new WaitForFixedUpdate();

        // A skill with no case here keeps the button's default sprites.
        switch (PlayerController.Instance.myWeapon.weaponData.baseData.weaponSkill)
        {
            case ESkill.CRITICAL_BUFF:
                attackSlideCustomButton.SetSlideBarSprite(criticalSkillSliderSprite);
                attackSlideCustomButton.SetSlideSprite(criticalSkillSprite);
                break;
            case ESkill.GIGANTIC:
                attackSlideCustomButton.SetSlideBarSprite(giganTicSkillSliderSprite);
                attackSlideCustomButton.SetSlideSprite(giganTicSkillSprite);
                break;
            case ESkill.ONEPUNCHMAN:
                attackSlideCustomButton.SetSlideBarSprite(onePunchSkillSliderSprite);
                attackSlideCustomButton.SetSlideSprite(onePunchSkillSprite);
                break;
            case ESkill.SPELL_FLAME:
                attackSlideCustomButton.SetSlideBarSprite(magicSpellSkillSliderSprite);
                attackSlideCustomButton.SetSlideSprite(magicSpellSkillSprite);
                break;
        }

        yield return new WaitForFixedUpdate();

        // Camera following stays paused while the player is dropped in and the banner plays.
        CameraFollow.Instance.isPause = true;

        yield return new WaitForSeconds(0.3f);

        FrontUI.Instance.LoadingOff();
        // Places the player 0.1 units above one floor height, turns its collider solid, caps its
        // velocity at 30 and throws it down at 20 units/s under physics.
        PlayerController.Instance.transform.position = new Vector3(0, Building.FLOORHEIGHT + 0.1f, 0f);
        PlayerController.Instance.character.GetComponent<BoxCollider2D>().isTrigger = false;
        PlayerController.Instance.character.limitVelocity = 30f;
        PlayerController.Instance.character.InAir();
        
        PlayerController.Instance.character.rigidbody2D.isKinematic = false;
        PlayerController.Instance.character.rigidbody2D.velocity = Vector2.down * 20f;

        StageMessage();

        // From the start, the intro lasts about two physics steps + 0.3 s + 1.3 s before gameplay
        // begins.
        yield return new WaitForSeconds(1.3f);

        // The tutorial (-1) keeps input blocked after the intro.
        if (PlayerInfo.Instance.selectStageNum != -1)
        {
            TouchBlockOff();
        }

        CameraFollow.Instance.isPause = false;

        GameManager.Instance.GameStart();

        // Counted in memory only; a later SaveData, such as the one in GameOverUI, persists it.
        PlayerInfo.Instance.myData.gamePlayCount++;
    }

    public void StageMessage()
    {
        stageNameTrans.gameObject.SetActive(true);
        stageNameCanvasGroup.alpha = 1f;

        // The label shows the first wave of the current ten-wave block: BUILDINGLEVEL 23 gives 23
        // / 10 * 10 + 1 = 21.
        waveTextText.text = "波" + (BuildingManager.Instance.BUILDINGLEVEL / 10 * 10 + 1).ToString();

        string stageName = string.Empty;
        // The block index picks the name for blocks 0 to 5; a higher block leaves the name empty.
        switch (BuildingManager.Instance.BUILDINGLEVEL / 10)
        {
            case 0:
                stageName = "绿色森林";
                break;
            case 1:
                stageName = "深蓝海洋";
                break;
            case 2:
                stageName = "蓝天";
                break;
            case 3:
                stageName = "黄色沙漠";
                break;
            case 4:
                stageName = "布朗工厂";
                break;
            case 5:
                stageName = "地狱";
                break;
        }
        stageNameText.text = stageName;
        // Both texts start 300 above their anchor, but only the stage name slides down to -750
        // over 0.9 s, then fades over 0.7 s and is hidden.
        stageNameTrans.anchoredPosition3D = new Vector3(0, 300f, 0f);
        gameStartTextTrans.anchoredPosition3D = new Vector3(0, 300f, 0f);
        stageNameTrans.DOAnchorPosY(-750f, 0.9f).SetEase(Ease.OutQuad).OnComplete(() =>
        {
            stageNameCanvasGroup.DOFade(0f, 0.7f).OnComplete(() =>
            {
                stageNameCanvasGroup.gameObject.SetActive(false);
            });
        });
    }

    public void GoMainUI()
    {
        FrontUI.Instance.LoadingOn(GoMainAction, 0.5f);
    }

    void GoMainAction()
    {
        SceneManager.LoadScene("MainUI");
    }

    /// <summary>
    /// The popup follows the bool that GameManager.GamePause returns, so the same handler both
    /// opens and closes it.
    /// </summary>
    public void GamePause()
    {
        if (GameManager.Instance.GamePause())
        {
            pausePopupObj.SetActive(true);
        }
        else
        {
            pausePopupObj.SetActive(false);
        }
    }

    /// <summary>
    /// Always restarts from transparent black and reaches opaque in 0.6 s; BlackScreenOff reverses
    /// this and hides the image when it is done.
    /// </summary>
    public void BlackScreenOn()
    {
        if (blackScreenImage.gameObject.activeSelf == false)
        {
            blackScreenImage.gameObject.SetActive(true);
        }
        blackScreenImage.color = new Color(0f, 0f, 0f, 0f);
        blackScreenImage.DOColor(Color.black, 0.6f);
    }

    public void BlackScreenOff()
    {
        blackScreenImage.DOColor(new Color(0f, 0f, 0f, 0f), 0.6f).OnComplete(() =>
        {
            blackScreenImage.gameObject.SetActive(false);
        });
    }

    /// <summary> 캐릭터 공격 </summary>
    public void Attack()
    {
        PlayerController.Instance.Attack();
    }   

    /// <summary> 캐릭터 점프 </summary>
    public void Jump()
    {
        PlayerController.Instance.Jump();
    }
    public void JumpReady()
    {
        PlayerController.Instance.JumpReady();
    }

    /// <summary> 캐릭터 실드 온 </summary>
    public void ShieldOn()
    {
        PlayerController.Instance.Shield();
    }

    /// <summary> 캐릭터 실드 오프 </summary>
    public void ShieldOff()
    {
        PlayerController.Instance.ShieldOff();
    }

    /// <summary> 스킬 On 해당 스킬 타입에 해당하는 스킬을 발동 </summary>
    public void SkillOn()
    {
        PlayerController.Instance.Skill();
    }

    /// <summary> 쉴드 쿨타임 UI 출력 </summary>
    public void ShieldCoolTimeOn()
    {
        // The shield button stays blocked until ShieldCoolTime sees the cooldown ratio reach 1.
        shieldCustomButton.isButtonBlock = true;
        StopCoroutine(ShieldCoolTime());
        StartCoroutine(ShieldCoolTime());
        shieldCooltimeImage.gameObject.SetActive(true);
    }

    /// <summary> 쉴드 쿨타임UI코루틴 </summary>
    IEnumerator ShieldCoolTime()
    {
        // A single wait object is reused on every frame of the loop.
        WaitForEndOfFrame wait = new WaitForEndOfFrame();

        while (true)
        {
            // The overlay shows the part of the cooldown still left: a ratio of 0.25 gives a fill
            // of 0.75, and the loop exits once the ratio reaches 1.
            shieldCooltimeImage.fillAmount = 1 - PlayerController.Instance.SHIELDCOOLTIMERATIO;
            if (PlayerController.Instance.SHIELDCOOLTIMERATIO >= 1)
            {
                break;
            }
            yield return wait;
        }
        shieldCooltimeImage.gameObject.SetActive(false);
        shieldCustomButton.isButtonBlock = false;
    }

    /// <summary>
    /// The slide is enabled only at a full gauge (ratio 1 or more); any lower value, including the
    /// 0 from Awake, switches it off, and the fill is set in both cases.
    /// </summary>
    public void SetSkillFillAmount(float ratio)
    {
        if (ratio >= 1)
        {
            attackSlideCustomButton.SlideOn();
        }
        else
        {
            attackSlideCustomButton.SlideOff();
        }
        attackSlideCustomButton.SlideFillAmount(ratio);
    }

    /// <summary> 점프스킬 UI</summary>
    public void SetJumpSkillFillAmount(float ratio)
    {
        jumpSlideCustomButton.SlideFillAmount(ratio);
    }

    public void TouchBlockOn()
    {
        isTouchBlock = true;
        if (touchblockObj != null)
        {
            touchblockObj.SetActive(true);
        }
    }
    public void TouchBlockOff()
    {
        isTouchBlock = false;
        if (touchblockObj != null)
        {
            touchblockObj.SetActive(false);
        }
    }

    /// <summary> 상단 게임진행바 셋팅 </summary>
    public void SetGameProgress(float ratio)
    {
        // Clamps the target to 0–1 and stops any running tween first, so that two coroutines never
        // write the bar at once; the new tween starts from wherever the bar is now.
        ratio = Mathf.Clamp01(ratio);
        if (progress != null)
        {
            StopCoroutine(progress);
        }
        progress = StartCoroutine(GameProgressCorutine(ratio));
    }

    /// <summary> 상단 게임진행바 코루틴  </summary>
    IEnumerator GameProgressCorutine(float target)
    {
        float totalTime = 0;
        float duration = 0.15f;
        float startFillAmount = gameProgressTopImage.fillAmount;
        float ratio;
        var canvasRect = myCanvas.transform as RectTransform;
        // The arrow's travel is a fixed fraction of the canvas width; on a canvas 1080 wide that
        // is about 986 units, so a fill of 0.5 puts the arrow near x 493.
        float totalLength = 0.9132851f * canvasRect.sizeDelta.x;
        while (true)
        {
            totalTime += Time.deltaTime;
            // Time runs over 0.15 s and is shaped by myCurve; the loop ends only when the curve's
            // output reaches 1, so the curve must reach 1 at or after t = 1 for the coroutine to
            // finish.
            ratio = totalTime / duration;
            ratio = myCurve.Evaluate(ratio);

            float fillAmount = Mathf.Lerp(startFillAmount, target, ratio);
            gameProgressTopImage.fillAmount = fillAmount;

            float lenth = totalLength * fillAmount;
            waveArrowRectTransform.anchoredPosition3D = new Vector3(lenth, 0f, 0f);
            if (ratio >= 1)
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary> 보스 출현 메시지 출력 </summary>
    public void BossMessage()
    {
        // The message and its shadow enter from opposite sides (shadow from -1300, text from
        // +1300), squash and stretch for 0.3 s, hold 0.9 s and leave on the far side, about 1.7 s
        // in all before they are hidden.
        if (!bossMessageTrans.gameObject.activeSelf)
        {
            bossMessageTrans.gameObject.SetActive(true);
        }
        if (!bossMessageShadowTrans.gameObject.activeSelf)
        {
            bossMessageShadowTrans.gameObject.SetActive(true);
        }

        bossMessageShadowTrans.anchoredPosition = new Vector3(-1300f, -550f);

        bossMessageShadowTrans.DOAnchorPosX(0f, 0.25f).OnComplete(() =>
        {
            bossMessageShadowTrans.DOScale(new Vector3(0.95f, 1.08f, 1f), 0.1f).OnComplete(() =>
            {
                bossMessageShadowTrans.DOScale(new Vector3(1.03f, 0.95f, 1f), 0.1f).OnComplete(() =>
                {
                    bossMessageShadowTrans.DOScale(new Vector3(1f, 1f, 1f), 0.1f).OnComplete(() =>
                    {
                        bossMessageShadowTrans.DOAnchorPosX(1300f, 0.25f).SetDelay(0.9f).OnComplete(() =>
                        {
                            bossMessageShadowTrans.gameObject.SetActive(false);
                        });
                    });
                });
            });
        });

        bossMessageTrans.anchoredPosition = new Vector3(1300f, -550f);

        bossMessageTrans.DOAnchorPosX(0f, 0.25f).OnComplete(() =>
        {
            bossMessageTrans.DOScale(new Vector3(0.95f, 1.08f, 1f), 0.1f).OnComplete(() =>
            {
                bossMessageTrans.DOScale(new Vector3(1.03f, 0.95f, 1f), 0.1f).OnComplete(() =>
                {
                    bossMessageTrans.DOScale(new Vector3(1f, 1f, 1f), 0.1f).OnComplete(() =>
                    {
                        bossMessageTrans.DOAnchorPosX(-1300f, 0.25f).SetDelay(0.9f).OnComplete(() =>
                        {
                            bossMessageTrans.gameObject.SetActive(false);
                        });
                    });
                });
            });
        });



    }

    public void SetWaveNum(int num)
    {
        waveNumText.text = $"波{num}";
    }

    /// <summary> 캐릭터의 골드 변경  </summary>
    public void GetCoin(int coin)
    {
        // Adds to the run total even when no popup prefab is assigned; the floating text is
        // parented under the coin UI.
        getCoinTotal += coin;
        if (getCoinMsgObjSrc)
        {
            GameObject obj = Instantiate(getCoinMsgObjSrc, coinUITrans);
            obj.GetComponent<CoinText>().SetCoin(coin);
        }
    }

    /// <summary>
    /// Uses the same popup prefab, placed under the diamond UI, and does not add to getCoinTotal.
    /// </summary>
    public void GetDiamond(int coin)
    {
        if (getCoinMsgObjSrc)
        {
            GameObject obj = Instantiate(getCoinMsgObjSrc, diamondUITrans);
            obj.GetComponent<CoinText>().SetCoin(coin);
        }
    }

    /// <summary> 캐릭터 체력 변경시 (체력 깍일때) </summary>
    public void HitCharacter()
    {
        // Game over is checked only on the hit that lands exactly on 0 hearts.
        characterHp--;
        AudioManager.Instance.PlaySFX("player_hit");
        SetHeart();
        if(characterHp == 0)
        {
            // On boss waves (multiples of 10) the first death starts the continue popup; once a
            // continue has been offered, ShowOneMore returns false and GameOverUI follows
            // directly.
            if(BuildingManager.Instance.BUILDINGLEVEL % 10 == 0)
            {
                if(!ShowOneMore())
                {
                    GameOverUI();
                }
            }else
            {
                GameOverUI();
            }
        }
        // Restarts the hitSpastic window: any pending reset is cancelled, so rapid hits keep the
        // flag true until 0.15 s after the last hit.
        hitSpastic = true;
        if(IsInvoking("SpasticRemove"))
        {
            CancelInvoke("SpasticRemove");
        }
        Invoke("SpasticRemove", 0.15f);
    }
    private void SpasticRemove()
    {
        hitSpastic = false;
    }

    public void GameOverUI()
    {
        // The isGameOver guard lets the continue timeout, No Thanks, game clear and skip paths all
        // call this, with only the first call taking effect.
        if (GameManager.Instance.isGameOver) return;
        // Undoes a timeScale of 0 left by the continue popup or the side move, because the panel
        // coroutine waits with scaled WaitForSeconds.
        Time.timeScale = 1;
        GameManager.Instance.isGameOver = true;
        PlayerInfo.Instance.SaveData();
        TouchBlockOn();
        
        endScoreText.text = scoreText.text;
        getCoinTotalText.text = "+" + getCoinTotal.ToString("N0");
        eventSystem.enabled = false;

        // Multiplier roll: up to 65 gives x2, above 65 up to 90 gives x3, and above 90 gives x4,
        // which is about 65%, 25% and 10%.
        float probability = Random.Range(0.0f, 100.0f);

        if (probability <= 65.0)
        {
            getCoinRatio = 2;
        }
        else if(probability <= 90)
        {
            getCoinRatio = 3;
        }
        else
        {
            getCoinRatio = 4;
        }
        // The bonus is only the extra part: 120 coins at x3 offers 360 − 120 = 240.
        getCoinAdsValue = (getCoinRatio * getCoinTotal) - getCoinTotal;
        getCoinADSRatioText.text = "x" + getCoinRatio;
        getCoinADSRatioText2.text = "x" + getCoinRatio;
        getCoinADSValueText.text = "+" + getCoinAdsValue.ToString("N0");

        StartCoroutine(GameOverUICoroutine());

        // Ad-free players get the alternative bonus button, and everyone else gets the ad button.
        if (PlayerInfo.Instance.myData.isRemoveADS == true)
        {
            getAdsCoinBtnObjNoAds.SetActive(true);
            getAdsCoinBtnObj.SetActive(false);
        }
        else
        {
            getAdsCoinBtnObj.SetActive(true);
            getAdsCoinBtnObjNoAds.SetActive(false);
        }


        if (PlayerInfo.Instance.myData.isDoubleCoin == true)
        {
            getCoinDouble.SetActive(true);
            getCoinNotDouble.SetActive(false);
        }
        else
        {
            getCoinDouble.SetActive(false);
            getCoinNotDouble.SetActive(true);
        }

        SocialPlatformManager.Instance.ScoreReport(GameManager.Instance.SCORE);
    }

    /// <summary>
    /// Timeline: wait 0.4 s, fade to black, swap the HUD for the score panel while the screen is
    /// black after 0.7 s, fade back, then after 0.6 s re-enable input, lift the blocker and request
    /// an interstitial ad.
    /// </summary>
    IEnumerator GameOverUICoroutine()
    {
        yield return new WaitForSeconds(0.4f);

        BlackScreenOn();

        yield return new WaitForSeconds(0.7f);

        mainObj.SetActive(false);
        scoreObj.SetActive(true);

        BlackScreenOff();

        yield return new WaitForSeconds(0.6f);
        eventSystem.enabled = true;
        TouchBlockOff();

        mainObj.SetActive(false);
        scoreObj.SetActive(true);

        ADManager.Instance.ShowInterstitialAd();
    }
    public void ShowADSGetCoin()
    {
        Debug.LogError("--ShowADSGetCoin--");
        ToastText("广告暂未准备好！");
    }

    void ShowADSuccess()
    {
        Debug.LogError("--ShowADSuccess--");
        getAdsCoinBtnObj.SetActive(false);
        getAdsCoinBtnObjNoAds.SetActive(false);
        gotAdsCoinBtnObj.SetActive(true);
        PlayerInfo.Instance.AddCoin(getCoinAdsValue, true, 1.6f, 0.6f);
        getItemDirectionManager.GetCoin();
    }

    /// <summary>
    /// Heart i is shown when i &lt; characterHp, so with 3 hearts and characterHp 1 only heart 0
    /// shows; a blank is toggled opposite its heart only for indexes below blanks.Length − 1.
    /// </summary>
    private void SetHeart()
    {
        for(int i = 0; i < hearts.Length; i++)
        {
            if(i < characterHp)
            {
                hearts[i].gameObject.SetActive(true);
                if (blanks.Length - 1 > i)
                {
                    blanks[i].gameObject.SetActive(false);
                }
            }
            else
            {
                hearts[i].gameObject.SetActive(false);
                if (blanks.Length - 1 > i)
                {
                    blanks[i].gameObject.SetActive(true);
                }
            }
        }
    }

    public void SetScore(int score)
    {
        // N0 adds group separators under the current culture, so 12345 becomes 12,345 in an
        // English culture.
        scoreText.text = score.ToString("N0");
    }

    /// <summary> 층에 대한 HP </summary>
    public void FloorHp(BigInteger hp, BigInteger maxHp)
    {
        // Skips the redraw when hp equals the last drawn value, so the bar pulses only on a
        // change.
        if (prevHp == hp) return;
        floorHpText.text = $"{hp.ToStringN0()}/{maxHp.ToStringN0()}";

        // The ratio is taken in whole percent with integer division before converting: 2,500 of
        // 10,000 gives 25, so 0.25, while 99 of 10,000 gives 0, an empty bar.
        float ratio = (float)(hp * 100 / maxHp).IntValue() / 100;
        floorHpTopImage.fillAmount = ratio;

        floorHpBarTrans.localScale = Vector3.one * 1.07f;
        floorHpBarTrans.DOScale(1f, 0.2f);

        prevHp = hp;
        // An emptied floor resets the cache to -1, so the first value for the next floor is always
        // drawn.
        if (hp == 0)
        {
            prevHp = -1;
        }
        else
        {
            prevHp = hp;
        }
    }
    
    public void FloorSetActive(bool active)
    {
        floorHpObj.SetActive(active);
    }

    public void DamageUI(Vector3 worldPos, BigInteger damage)
    {
        GenerateDamageUI(damageTextSrc, worldPos, damage);
    }

    public void BonusDamageUI(Vector3 worldPos, BigInteger damage)
    {
        GenerateDamageUI(damageBonusTextSrc, worldPos, damage);
    }

    public void CriticalDamageUI(Vector3 worldPos, BigInteger damage)
    {
        GenerateDamageUI(damageCriticalTextSrc, worldPos, damage);
    }

    /// <summary>
    /// The three public damage methods differ only in the prefab they pass here.
    /// </summary>
    void GenerateDamageUI(GameObject src, Vector3 worldPos, BigInteger damage)
    {
        GameObject g = GameObject.Instantiate(src, damagePosTrans);
        g.GetComponent<DamageText>().SetDamage(damage);
        var uiTransform = g.transform as RectTransform;

        var canvasRect = myCanvas.transform as RectTransform;

        // Adds up to ±0.3 world units of horizontal jitter so that numbers from repeated hits do
        // not stack exactly.
        worldPos += new Vector3(Random.Range(-0.3f, 0.3f), 0f, 0f);
        // Viewport coordinates run 0–1 and are scaled by the canvas size: (0.5, 0.25) on a
        // 1080×1920 canvas lands at (540, 480).
        var uiPos = Camera.main.WorldToViewportPoint(worldPos);
        
        uiTransform.anchoredPosition3D = new Vector3(canvasRect.sizeDelta.x * uiPos.x, canvasRect.sizeDelta.y * uiPos.y, 0);
    }

    public void HitBloodScreen()
    {
        bloodScreenImage.gameObject.SetActive(true);
        // DOKill stops the previous fade so back-to-back hits restart from 30% red;
        // SetUpdate(true) runs the fade on unscaled time, so it still plays while timeScale is 0.
        bloodScreenImage.DOKill();
        bloodScreenImage.color = new Color(1f, 0, 0, 0.3f);
        bloodScreenImage.DOColor(new Color(1f, 0f, 0f, 0f), 0.25f).SetDelay(0.1f).SetUpdate(true).OnComplete(() =>
        {
            bloodScreenImage.gameObject.SetActive(false);
        });
    }


    /// <summary>
    /// Same restart-and-fade pattern as the blood screen: starts fully white and fades over
    /// duratnion after delay, on unscaled time.
    /// </summary>
    public void FlashScreen(float duratnion, float delay = 0f)
    {
        whiteScreenImage.gameObject.SetActive(true);
        whiteScreenImage.DOKill();
        whiteScreenImage.color = Color.white;
        whiteScreenImage.DOColor(new Color(1f, 1f, 1f, 0f), duratnion).SetDelay(delay).SetUpdate(true).OnComplete(() =>
        {
            whiteScreenImage.gameObject.SetActive(false);
        });
    }

    public void SideMoveOn()
    {
        if (isSideOn)
            return;
        isSideOn = true;
        
        // Freezes gameplay, and CanMoveMessage restores timeScale after 0.8 s of real time; the
        // button slides use SetUpdate(true), so they animate during the freeze.
        Time.timeScale = 0f;
        CanMoveMessage();
        leftMoveBtnTrans.anchoredPosition3D = new Vector3(-400f, 540f, 0);
        leftMoveBtnTrans.DOAnchorPosX(192f, 0.7f).SetUpdate(true).SetEase(Ease.OutQuint);
        rightMoveBtnTrans.anchoredPosition3D = new Vector3(400f, 540f, 0);
        rightMoveBtnTrans.DOAnchorPosX(-192f, 0.7f).SetUpdate(true).SetEase(Ease.OutQuint);
    }

    public void SideMoveOff()
    {
        if (isSideOn == false)
            return;
        isSideOn = false;

        leftMoveBtnTrans.DOAnchorPosX(-400f, 0.7f).SetUpdate(true).SetEase(Ease.OutQuint);
        rightMoveBtnTrans.DOAnchorPosX(400f, 0.7f).SetUpdate(true).SetEase(Ease.OutQuint);

        // Hiding the buttons also moves the player off the side it stands on: from Left it moves
        // right, from Right it moves left, and any other anchor leaves it in place.
        if (PlayerController.Instance.myPosAnchor == EFloorAnchor.Left)
        {
            PlayerController.Instance.MoveRight();
        }
        else if (PlayerController.Instance.myPosAnchor == EFloorAnchor.Right)
        {
            PlayerController.Instance.MoveLeft();
        }
    }

    void CanMoveMessage()
    {
        StartCoroutine(CanMoveMessageCorutine());
    }

    IEnumerator CanMoveMessageCorutine()
    {
        yield return new WaitForSecondsRealtime(0.8f);
        Time.timeScale = 1f;
    }

    public void SetCombo(int combo)
    {
        // A zero combo only resets prevCombo, so the next nonzero combo always animates.
        if (combo == 0)
        {
            prevCombo = combo;
            return;
        }
        // Repeated calls with the same combo value change nothing.
        if (prevCombo != combo)
        {
            comboTextPro.text = string.Format("{0} ", combo);
            comboTrans.DOKill();
            comboCanvas.DOKill();
            comboCanvas.alpha = 1f;
            comboTrans.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            comboTrans.DOScale(1f, 0.2f).SetEase(Ease.OutBack);
            comboCanvas.DOFade(0f, 0.4f).SetDelay(0.6f);
            prevCombo = combo;

            // The combo maps onto 0–1 over 0 to 50 with clamping, so 25 gives 0.5 and any value
            // above 50 gives 1.
            var startRatio = Mathf.InverseLerp(0, 50, combo);

            var leftColor = myColor.LerpArray(startRatio, gradientLeftColor);
            var rightColor = myColor.LerpArray(startRatio, gradientRightColor);
            
            var outColor = myColor.LerpArray(startRatio, outlineColor);

            // Only the bottom corners of the gradient preset are recolored; the top corners keep
            // their preset colors, and the outline is set on the font material.
            comboTextPro.colorGradientPreset.bottomLeft = leftColor;
            comboTextPro.colorGradientPreset.bottomRight = rightColor;

            comboTextPro.fontMaterial.SetColor("_OutlineColor", outColor);
        }
    }

    public void SoundOn()
    {
        PlayerInfo.Instance.SoundOn();

        // The icons are inverted: soundOn is hidden and soundOff shown while sound plays, MusicOn
        // and MusicOff do the same, and either icon may be unassigned.
        if(soundOn != null)
            soundOn.SetActive(false);
        if(soundOff != null)
            soundOff.SetActive(true);

        AudioManager.Instance.SFXStart();

        if (soundFirst == true)
            soundFirst = false;
        else
            AudioManager.PlayButtonClick();
    }

    public void SoundOff()
    {
        PlayerInfo.Instance.SoundOff();

        if (soundOn != null)
            soundOn.SetActive(true);
        if (soundOff != null)
            soundOff.SetActive(false);

        AudioManager.Instance.SFXStop();
    }

    public void MusicOn()
    {
        PlayerInfo.Instance.MusicOn();
        if(musicOn != null)
            musicOn.SetActive(false);
        if(musicOff != null)
            musicOff.SetActive(true);

        // Resumes a paused track when it can; only when UnPauseBGM reports false is the stage
        // track started from scratch.
        if(BGMManager.Instance.UnPauseBGM() == false)
        {
            if(PlayerInfo.Instance.selectStageNum == 5)
            {
                BGMManager.Instance.CrossFadeBGM("Hollywood_Traffic_Jam", 1f);
                BGMManager.Instance.masterVolume = 0.2f;
            }
            else
            {
                BGMManager.Instance.masterVolume = 0.1f;
                BGMManager.Instance.CrossFadeBGM("horror_01_loop", 1f);
            }
        }
    }

    public void MusicOff()
    {
        PlayerInfo.Instance.MusicOff();
        if (musicOn != null)
            musicOn.SetActive(true);
        if (musicOff != null)
            musicOff.SetActive(false);

        BGMManager.Instance.PauseBGM();
    }

    public void SocialLeaderBoard()
    {
        SocialPlatformManager.Instance.ShowLeaderBoard();
        AudioManager.PlayButtonClick();
    }

    public void SocialAchievement()
    {
        SocialPlatformManager.Instance.ShowAchievements();
        AudioManager.PlayButtonClick();
    }

    public void Credit()
    {
        CreditObj.SetActive(true);
        AudioManager.PlayButtonClick();
    }

    public void CreditOff()
    {
        CreditObj.SetActive(false);
        AudioManager.PlayButtonClick();
    }

    public void OpenURLFacebook()
    {
        var facebookURL = PlayerInfo.Instance.facebookURL;
        // Falls back to a fixed page when PlayerInfo holds no configured link.
        if (facebookURL.Equals(string.Empty))
        {
            Application.OpenURL("https://www.facebook.com/examplegamestudio");
            Debug.Log("안들어옴");
        }
        else
        {
            Application.OpenURL(facebookURL);
            Debug.Log("들어옴");
        }
    }

    public void OpenURLYouTube()
    {
        Application.OpenURL("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID");
    }

    public void GameClear()
    {
        BGMManager.Instance.CrossFadeBGM("clear", 0.4f);
        PlayerInfo.Instance.SaveData();
        TouchBlockOn();

        StartCoroutine(GameClearCoroutine());

        // The credits scroll from -1000 to 1550 over 20 s, which fits inside the 23 s wait of
        // GameClearCoroutine.
        creditTrans.anchoredPosition3D = new Vector3(0, -1000f, 0f);
        creditTrans.DOAnchorPosY(1550f, 20f).SetEase(Ease.Linear);
        gameoverText.text = "GAME CLEAR";
        otlImage.sprite = clearCharSprite;
        otlImage.SetNativeSize();
        PlayerController.Instance.character.CharacterDance();

        // The skip button appears only for players who have cleared before; GameClearCoroutine
        // sets gameClear after a full viewing, and the SaveData in GameOverUI persists it.
        if (PlayerInfo.Instance.myData.gameClear == true)
        {
            skipBtn.SetActive(true);
        }
        else
        {
            skipBtn.SetActive(false);
        }
    }

    IEnumerator GameClearCoroutine()
    {
        mainCanvasGroup.DOFade(0f, 0.4f).OnComplete(() =>
       {
           mainCanvasGroup.gameObject.SetActive(false);
       });
        gameclearCanvasGroup.gameObject.SetActive(true);
        gameclearCanvasGroup.alpha = 0f;
        gameclearCanvasGroup.DOFade(1f, 0.4f);
        fireworksParticleObj.SetActive(true);

        // The 23 s wait covers the credit scroll; GameClearSkip ends the show early but leaves
        // this coroutine running, and its later GameOverUI call then returns at the isGameOver
        // guard.
        yield return new WaitForSeconds(23f);

        fireworksParticleObj.SetActive(false);

        gameclearCanvasGroup.DOFade(0f, 0.4f).OnComplete(() =>
       {
           gameclearCanvasGroup.gameObject.SetActive(false);
       });
        PlayerInfo.Instance.myData.gameClear = true;
        skipBtn.SetActive(false);

        GameOverUI();
    }

    public void GameClearSkip()
    {
        fireworksParticleObj.SetActive(false);
        gameclearCanvasGroup.DOFade(0f, 0.4f).OnComplete(() =>
       {
           gameclearCanvasGroup.gameObject.SetActive(false);
       });
        skipBtn.SetActive(false);
        GameOverUI();
    }

    /// <summary>
    /// Starts the popup by name, because StopCoroutine(string) in OneMoreNoThanks and OneMoreYes
    /// stops only coroutines that were started by name.
    /// </summary>
    public bool ShowOneMore()
    {
        if (isWatchedOnemore == false)
        {
            StartCoroutine("ShowOnemorePopup");
            isWatchedOnemore = true;
            return true;
        }
        return false;
    }

    IEnumerator ShowOnemorePopup()
    {
        TouchBlockOn();
        // Game time is frozen here, so every wait and the countdown use realtime or unscaled
        // timing.
        Time.timeScale = 0f;
        float totalTime = 0f;
        float duration = 4f;
        yield return new WaitForSecondsRealtime(0.7f);
        onemorePopup.SetActive(true);
        onemorePopupCanvasGroup.alpha = 0f;
        onemorePopupCanvasGroup.DOFade(1f, 0.4f).SetUpdate(true);

        noThanksGroup.gameObject.SetActive(false);
        bool nothanks = false;

        yield return new WaitForSecondsRealtime(0.4f);
        while (true)
        {
            totalTime += Time.unscaledDeltaTime;
            var ratio = Mathf.Clamp01(totalTime / duration);

            onemoreTimeLimitImage.fillAmount = 1f - ratio;

            // No Thanks fades in once 1.5 s of the 4 s countdown have passed.
            if(totalTime >= 1.5f && !nothanks)
            {
                noThanksGroup.gameObject.SetActive(true);
                noThanksGroup.alpha = 0f;
                noThanksGroup.DOFade(1f, 0.4f).SetUpdate(true);
                nothanks = true;
            }

            // If the countdown runs out without a choice, the popup ends in GameOverUI, the same
            // as No Thanks.
            if(totalTime >= duration)
            {
                break;
            }
            yield return null;
        }

        yield return new WaitForSecondsRealtime(0.1f);

        onemorePopup.SetActive(false);
        GameOverUI();
    }

    public void OneMoreNoThanks()
    {
        StopCoroutine("ShowOnemorePopup");
        onemorePopup.SetActive(false);
        GameOverUI();
    }

    public void OneMoreYes()
    {
        StopCoroutine("ShowOnemorePopup");
        // The popup stays open and time stays frozen until ADManager invokes OneMoreAdSuccess.
        ADManager.Instance.ShowRewardedVideo(OneMoreAdSuccess);
    }

    void OneMoreAdSuccess()
    {
        onemorePopup.SetActive(false);
        
            StartCoroutine(OneMoreYesCoroutine());
        
    }

    IEnumerator OneMoreYesCoroutine()
    {
        Time.timeScale = 0f;
        // A continue grants a single heart while time is frozen.
        characterHp = 1;
        SetHeart();

        // The current building at index 0 is destroyed and replaced by SpawnBoss, and its floor HP
        // is copied onto the new first building so the boss keeps the damage it has taken.
        if (BuildingManager.Instance.spawnBuildingList.Count > 0)
        {
            Building b = BuildingManager.Instance.spawnBuildingList[0];
            var curHp = b.floorList[0].nowHp;
            var maxHp = b.floorList[0].maxHp;
            Destroy(b.gameObject);
            BuildingManager.Instance.spawnBuildingList.Remove(b);
            BuildingManager.Instance.selectStageInfo.SpawnBoss();
            BuildingManager.Instance.spawnBuildingList[0].floorList[0].SetHp(curHp, maxHp);
        }
        
        // Holds the freeze for one real-time second before play resumes and input is unblocked.
        yield return new WaitForSecondsRealtime(1f);
        
        Time.timeScale = 1f;

        TouchBlockOff();
    }

    public void HeartGenerate(Vector3 pos)
    {
        if (heartSrc)
        {
            // Uses uiCamera rather than Camera.main, then the same viewport-to-canvas scaling as
            // the damage text; the spawned heart is handed heartTargetTrans and 0.7 through
            // SetTarget.
            var viewportPos = uiCamera.WorldToViewportPoint(pos);
            var rect = myCanvas.transform as RectTransform;
            Vector2 spawnPos = new Vector2(rect.sizeDelta.x * viewportPos.x, rect.sizeDelta.y * viewportPos.y);
            HeartMove move = GameObject.Instantiate(heartSrc, heartPivotTrans).GetComponent<HeartMove>();
            (move.transform as RectTransform).anchoredPosition = spawnPos;
            move.SetTarget(heartTargetTrans, 0.7f);
        }
    }

    void ToastText(string msg)
    {
        // Reaches the Android UnityPlayer activity through JNI and posts a short Toast from its UI
        // thread, because Android views may only be touched on that thread.
        var unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaClass Toast = new AndroidJavaClass("android.widget.Toast");
           AndroidJavaObject context = currentActivity.Call<AndroidJavaObject>("getApplicationContext");
           currentActivity.Call("runOnUiThread", new AndroidJavaRunnable(() => { Toast.CallStatic<AndroidJavaObject>("makeText", context, msg, Toast.GetStatic<int>("LENGTH_SHORT")).Call("show"); }));
    }
}
