/*
 * Builds the game's three scenes in code and registers them with EngineHost under indices 0, 1 and
 * 2. Each Build clears the shared roots list, makes a fresh Prefabs root and runs one scene
 * builder. It then hands every root to Placeholders.Fill, which only fills fields still null, so
 * every value the builders set by hand is kept. The helpers share the static roots and prefabs, so
 * they belong inside a Build call. N registers parentless objects as roots, C adds a component,
 * Off hides, T and TG make texts, and S writes serialized fields by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// The three scenes, built from the game's classes as the engine would load them from scene files.
public static class GameScenes
{
    /// <summary>
    /// Every parentless object made during the current build, plus the Prefabs root; Build walks
    /// this list for Placeholders.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();
    /// <summary>
    /// Parent for the objects that act as prefabs; replaced at the start of each Build.
    /// </summary>
    static Transform prefabs;

    public static void Register()
    {
        EngineHost.RegisterScene(0, "Boot", () => Build(Boot));
        EngineHost.RegisterScene(1, "MainUI", () => Build(MainUI));
        EngineHost.RegisterScene(2, "Game", () => Build(Game));
    }

    // Prefabs hang under one asset-like root, so UI prefabs can have a RectTransform of their own.
    static void Build(Action build)
    {
        // Clearing first keeps roots of an earlier scene out of this scene's fill pass.
        roots.Clear();
        prefabs = EngineHost.Prefab("Prefabs").transform;
        roots.Add(prefabs.gameObject);
        build();
        // Runs after the builder, so only fields it left unset get placeholders.
        foreach (var r in roots) Placeholders.Fill(r);
    }

    static GameObject N(string name, Transform parent = null, bool ui = false)
    {
        // A UI flag or a RectTransform parent gives the new object a RectTransform, so everything
        // under a canvas or UI prefab is UI as well.
        var g = ui || parent is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
        if (parent == null) roots.Add(g);
        else g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>
    /// Name, parent and component in one step; the object is plain unless the parent is a
    /// RectTransform.
    /// </summary>
    static T C<T>(string name, Transform parent = null) where T : Component => N(name, parent).AddComponent<T>();

    /// <summary>
    /// Deactivates and returns the same object so it can be used inline in S argument lists.
    /// </summary>
    static GameObject Off(GameObject g)
    {
        g.SetActive(false);
        return g;
    }

    static Text T(Transform parent, string name, string text = "")
    {
        var t = C<Text>(name, parent);
        t.text = text;
        return t;
    }

    static GameObject TG(Transform parent, string name, string text) => T(parent, name, text).gameObject;

    /// <summary>
    /// Makes n text objects named by index: Icons(hud, "Heart", "♥", 4) yields Heart0 to Heart3.
    /// </summary>
    static GameObject[] Icons(Transform parent, string name, string text, int n) => Enumerable.Range(0, n).Select(i => TG(parent, name + i, text)).ToArray();

    /// <summary>
    /// The cast only holds for components on objects made with a RectTransform.
    /// </summary>
    static RectTransform R(Component c) => (RectTransform)c.transform;

    // Sets serialized fields by name: S(component, "field", value, "field2", value2...).
    static void S(object o, params object[] kv)
    {
        for (int i = 0; i < kv.Length; i += 2)
        {
            FieldInfo f = null;
            // GetField with NonPublic does not return private fields declared on a base class, so
            // the loop climbs the class chain until some class declares the name.
            for (var t = o.GetType(); f == null; t = t.BaseType)
                f = t.GetField((string)kv[i], BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The value is stored as given, so its type must fit the field.
            f.SetValue(o, kv[i + 1]);
        }
    }

    static UnityEvent Ev(UnityEngine.Object target, string method)
    {
        var e = new UnityEvent();
        // With a null name the event stays empty, which is how buttons without an up or slide
        // action are built.
        if (method != null) e.AddPersistentListener(target, method);
        return e;
    }

    static RectTransform MakeCanvas()
    {
        // Made as a UI root, so children created through N get RectTransforms.
        var c = N("Canvas", null, true).AddComponent<Canvas>();
        R(c).sizeDelta = new Vector2(1242, 2208);
        return R(c);
    }

    static void Boot()
    {
        C<DataManager>("DataManager");
        C<PlayerInfo>("PlayerInfo");
        C<InventoryManager>("InventoryManager");
        C<LanguageManager>("LanguageManager");
        // The AudioSource is added before the manager, whose Awake fetches it with GetComponent.
        C<AudioSource>("AudioManager").gameObject.AddComponent<AudioManager>();
        C<AudioSource>("BGMManager").gameObject.AddComponent<BGMManager>();
        var front = N("FrontUI", null, true).transform;
        S(front.gameObject.AddComponent<FrontUI>(), "loadingObj", TG(front, "Loading", "Loading..."), "gameStartLoadingObj", TG(front, "GameStartLoading", "Loading..."));
        var iap = C<IapManager>("IapManager");
        // Each public field whose name starts with inapp_ gets the rest of its name, so a field
        // inapp_x holds "x".
        foreach (var f in typeof(IapManager).GetFields().Where(f => f.Name.StartsWith("inapp_")))
            f.SetValue(iap, f.Name.Substring(6));
        C<SocialPlatformManager>("SocialPlatformManager");
        iap.gameObject.AddComponent<Startup>(); // kept for the whole run, with the billing
        C<GoogleAnalyticsV3>("GoogleAnalyticsV3");
        C<ADManager>("ADManager");
        C<Percent.CrossPromotion>("CrossPromotion");
        C<Go>("Go");
    }

    static void MainUI()
    {
        C<Camera>("Main Camera").tag = "MainCamera";
        var es = C<EventSystem>("EventSystem");
        var canvas = MakeCanvas();
        var main = canvas.gameObject.AddComponent<UIMainManager>();
        var scroll = N("Scroll", canvas).transform;
        // Five pages under Scroll; pages 0, 1, 2 and 4 get content below, page 3 stays empty.
        var pages = Enumerable.Range(0, 5).Select(i => R(N("Page" + i, scroll).transform)).ToArray();

        C<UI_Inventory>("Inventory", pages[0]).weaponSlotManager = C<WeaponSlotManager>("WeaponSlots", pages[0]);

        var room = C<UI_DressingRoom>("DressingRoom", pages[1]);
        var buy = Off(N("CostumeBuyPopup", room.transform)).AddComponent<CostumeBuyPopup>();
        S(room, "costumeBuyPopup", buy);
        S(buy, "diamondObj", TG(buy.transform, "Diamond", "DIAMOND"), "coinObj", TG(buy.transform, "Gold", "GOLD"),
            "adsObj", TG(buy.transform, "Ads", "ADVERTISEMENT"), "nameText", T(buy.transform, "Name"), "priceText", T(buy.transform, "Price"));
        string[] dataFields = { "myClothesData", "myHeadData", "myPantsData", "myHatData", "myShieldData" };
        // i walks the first five ECostumeType values and picks the same index in dataFields, so
        // that array must follow the enum's order. Only priced costumes count, and only the first
        // per type value, giving one slot each. DataManager.Instance has to exist when MainUI is
        // built.
        for (int i = 0; i < 5; i++)
            foreach (var d in DataManager.Instance.GetCostumeDatas((ECostumeType)i).Where(d => d.price > 0).GroupBy(d => d.type).Select(g => g.First()))
            {
                var slot = C<CostumeSlot>("Slot_" + d.key, room.transform);
                slot.mySlotType = (ECostumeType)i;
                S(slot, dataFields[i], d);
            }

        C<Clock>("Clock", pages[2]);

        var store = C<UI_Store>("Store", pages[4]);
        var st = store.transform;
        var direction = N("GachaDirection", st);
        var pet = Off(N("PetWindow", st));
        S(store, "gachaDirectionObj", direction, "gachaSystem", Off(N("GachaSystem", direction.transform)).AddComponent<GachaSystem>(),
            "gachaPetObj", pet, "gachaPet", pet.AddComponent<PetGacha>(), "storePopup", Off(N("StorePopup", st)).AddComponent<StorePopup>());
        // Entries split at ';' and then ':' into field, title and price: "woodBox:Wood Box:1,000
        // coins" sets store.woodBox to a StoreInfo titled "Wood Box" priced "1,000 coins". Commas
        // in prices are neither separator.
        foreach (var s in ("woodBox:Wood Box:1,000 coins;wood10Box:Wood Box x11:10,000 coins;sliverBox:Silver Box:5,000 coins;" +
            "sliver10Box:Silver Box x11:50,000 coins;goldBox:Gold Box:100 diamonds;gold10Box:Gold Box x11:1,000 diamonds;" +
            "goldSmall:5,000 coins:10 diamonds;goldMiddle:55,000 coins:100 diamonds;goldLarge:600,000 coins:1,000 diamonds;" +
            "package_starter:Starter Pack:IAP;package_knight:Knight Pack:IAP;package_royal:Royal Pack:IAP;package_superroyal:Super Royal Pack:IAP").Split(';'))
        {
            var p = s.Split(':');
            S(store, p[0], new StoreInfo { title = p[1], price = p[2] });
        }
        // The field name adds Soldout to each prefix: "noAds" fills noAdsSoldout with a hidden
        // object of that name.
        foreach (var n in new[] { "noAds", "coinDouble", "packStarter", "packKnight", "packRoyal", "packSuperRoyal" })
            S(store, n + "Soldout", Off(TG(st, n + "Soldout", "SOLD OUT")));
        // Here the field adds CoolObj but the object only Cool, as in freeDiaCoolObj holding
        // freeDiaCool.
        foreach (var n in new[] { "freeDia", "freeGoldBox", "freeExpenGoldBox" })
            S(store, n + "CoolObj", Off(TG(st, n + "Cool", "COOL TIME")));

        S(canvas.gameObject.AddComponent<BlackOut>(), "myCanvasRect", canvas);

        // The message template lives under Prefabs, not on the canvas, and reaches UIMainManager
        // through messageSrc.
        var message = N("Message", prefabs, true);
        S(message.AddComponent<Message>(), "messageText", message.AddComponent<Text>());
        var limit = Off(N("WeaponLimitRewardPopup", canvas));
        var setting = Off(N("SettingPopup", canvas)).transform;
        // These three are public fields set directly; the rest go through S.
        main.eventSystem = es;
        main.myCanvasRect = canvas;
        main.ui_store = store;
        // Arrays of null entries, such as the five activeDownButtons, are left for Placeholders,
        // which puts children named activeDownButtons0 to activeDownButtons4 under the canvas into
        // the slots.
        S(main, "scrollTrans", R(scroll), "scrollListTrans", pages, "activeDownButtons", new GameObject[5], "inactiveDownButtons", new GameObject[5],
            "gameStartPopupObj", Off(N("GameStartPopup", canvas)).AddComponent<GameStartPopup>(), "settingPopupObj", setting.gameObject,
            "soundOn", N("SoundOn", setting), "soundOff", N("SoundOff", setting), "musicOn", N("MusicOn", setting), "musicOff", N("MusicOff", setting),
            "tutorialObjs", TG(canvas, "Tutorial", "Play the tutorial"), "tutorial2GoShop", TG(canvas, "TutorialGoShop", "Go to the shop"),
            "tutoDisableShopObj", new GameObject[1], "tutorial2GaCha", TG(canvas, "TutorialGacha", "Open a wood box"),
            "tutorial2GoInven", TG(canvas, "TutorialGoInventory", "Go to the weapons"), "tutorial2Upgrade", Off(TG(canvas, "TutorialUpgrade", "Upgrade a weapon")),
            "topSceneName", T(canvas, "TopSceneName"), "weaponLimitRewardPopupObj", limit, "weaponLimitRewardButtonObj", TG(limit.transform, "WeaponLimitRewardButton", "OK"),
            "weaopnLimitRewardDiaText", T(limit.transform, "WeaponLimitRewardDia"), "rateUsPopup", Off(TG(canvas, "RateUsPopup", "Rate us")),
            "howToGetObj", Off(TG(canvas, "HowToGet", "How to get")), "touchBlockObj", Off(N("TouchBlock", canvas)), "messageSrc", message);
    }

    // A building prefab: floors 1.5 apart, the lowest at the building's position.
    static GameObject Block(string name, int floors, int hpRate = 1, bool bonus = false)
    {
        // Building prefabs sit under Prefabs, so they are not roots of their own.
        var b = N(name, prefabs);
        b.AddComponent<Building>();
        for (int i = 0; i < floors; i++)
        {
            var f = N("Floor" + i, b.transform);
            // Three floors sit at local heights 0, 1.5 and 3.
            f.transform.localPosition = new Vector3(0, i * 1.5f, 0);
            // Every floor of one block shares the same hpRate and bonus flag.
            S(f.AddComponent<Floor>(), "hpRate", hpRate, "isBonusBox", bonus);
        }
        return b;
    }

    static GameObject DamageSrc(string name)
    {
        // Built as a UI prefab, so the Number child gets a RectTransform too.
        var g = N(name, prefabs, true);
        g.AddComponent<DamageText>();
        C<TMPro.TextMeshProUGUI>("Number", g.transform);
        return g;
    }

    static void Game()
    {
        var camera = C<Camera>("Main Camera");
        camera.tag = "MainCamera";
        // CameraFollow only moves y, so x 0 and z -10 stay.
        camera.transform.position = new Vector3(0, 0, -10);
        camera.gameObject.AddComponent<CameraFollow>();
        var es = C<EventSystem>("EventSystem");
        var canvas = MakeCanvas();
        var ui = canvas.gameObject.AddComponent<UIGameManager>();

        // The lower half of the view, on the UI layer: a touch there attacks.
        var area = C<BoxCollider2D>("AttackArea", camera.transform);
        area.gameObject.layer = LayerMask.NameToLayer("UI");
        // Local z 10 cancels the camera's z -10, putting the area at world z 0.
        area.transform.localPosition = new Vector3(0, -5, 10);
        area.size = new Vector2(12, 10);
        // A press on the area calls ui.Attack through a persistent listener.
        S(area.gameObject.AddComponent<CustomButtonCollider2d>(), "onDownEvent", Ev(ui, "Attack"));

        // Each button sits on the canvas at height 200 with the given x; null event names leave
        // those events empty.
        CustomButton Button(string name, float x, string down, string up = null, string slide = null)
        {
            var b = C<CustomButton>(name, canvas);
            R(b).anchoredPosition = new Vector2(x, 200);
            S(b, "onDownEvent", Ev(ui, down), "onUpEvent", Ev(ui, up), "onSlideEvent", Ev(ui, slide));
            return b;
        }
        // A press attacks and a slide calls SkillOn; the button also gets its own Slide child
        // rect.
        var attack = Button("AttackButton", 900, "Attack", null, "SkillOn");
        S(attack, "slideRectransform", R(N("Slide", attack.transform).transform));
        // The shield button calls ShieldOn on press and ShieldOff on release.
        var shield = Button("ShieldButton", 540, "ShieldOn", "ShieldOff");

        var hud = N("Main", canvas).transform;
        var banner = N("StageName", hud).transform;
        var floorHp = N("FloorHpBar", hud).transform;
        var score = N("Score", canvas).transform;
        var combo = N("Combo", hud).transform;
        var clear = Off(N("GameClear", canvas)).transform;
        var onemore = Off(TG(canvas, "OneMorePopup", "One more chance?")).transform;
        var bossMessage = TG(hud, "BossMessage", "BOSS");
        var heart = N("Heart", prefabs, true);
        heart.AddComponent<HeartMove>();
        var coin = N("CoinText", prefabs, true);
        coin.AddComponent<CoinText>();
        coin.AddComponent<Text>();
        ui.uiCamera = camera;
        // The shield button fills both shield fields. Icons gives four hearts, four blanks and six
        // boss-kill marks. The gradient and outline color arrays hold two colors each, and objects
        // wrapped in Off start hidden.
        S(ui, "attackSlideCustomButton", attack, "jumpSlideCustomButton", Button("JumpButton", 180, "Jump"), "shieldSlideCustomButton", shield,
            "shieldCustomButton", shield, "hearts", Icons(hud, "Heart", "♥", 4), "blanks", Icons(hud, "Blank", "♡", 4), "bossKillIconObj", Icons(hud, "BossKill", "☠", 6),
            "gradientLeftColor", new[] { Color.white, Color.yellow }, "gradientRightColor", new[] { Color.white, Color.red }, "outlineColor", new[] { Color.black, Color.red },
            "mainObj", hud.gameObject, "mainCanvasGroup", hud.gameObject.AddComponent<CanvasGroup>(), "scoreText", T(hud, "ScoreText"), "waveNumText", T(hud, "WaveNum"),
            "floorHpObj", floorHp.gameObject, "floorHpBarTrans", floorHp, "floorHpTopImage", C<Image>("FloorHpTop", floorHp), "floorHpText", T(floorHp, "FloorHp"),
            "stageNameTrans", R(banner), "stageNameCanvasGroup", banner.gameObject.AddComponent<CanvasGroup>(),
            "waveTextText", T(banner, "WaveText"), "stageNameText", T(banner, "StageNameText"),
            "comboTrans", combo, "comboCanvas", combo.gameObject.AddComponent<CanvasGroup>(), "comboTextPro", C<TMPro.TextMeshProUGUI>("ComboText", combo),
            "bossMessageTrans", R(Off(bossMessage).transform), "bossMessageShadowTrans", R(Off(N("BossMessageShadow", hud)).transform),
            "scoreObj", score.gameObject, "endScoreText", T(score, "EndScore"), "getCoinTotalText", T(score, "CoinTotal"),
            "getCoinADSRatioText", T(score, "AdsRatio"), "getCoinADSRatioText2", T(score, "AdsRatio2"), "getCoinADSValueText", T(score, "AdsValue"),
            "gameoverText", T(score, "GameOverText", "GAME OVER"), "gotAdsCoinBtnObj", Off(N("GotAdsCoin", score)),
            "pausePopupObj", Off(TG(canvas, "PausePopup", "PAUSE")), "CreditObj", Off(TG(canvas, "Credit", "CREDITS")),
            "gameclearCanvasGroup", clear.gameObject.AddComponent<CanvasGroup>(), "creditTrans", R(T(clear, "CreditRoll", "Thanks for playing")),
            "fireworksParticleObj", Off(N("Fireworks", canvas)), "skipBtn", Off(TG(canvas, "SkipButton", "SKIP")),
            "onemorePopup", onemore.gameObject, "onemorePopupCanvasGroup", onemore.gameObject.AddComponent<CanvasGroup>(),
            "noThanksGroup", TG(onemore, "NoThanks", "No Thanks").AddComponent<CanvasGroup>(), "eventSystem", es, "heartSrc", heart, "getCoinMsgObjSrc", coin,
            "damageTextSrc", DamageSrc("DamageText"), "damageBonusTextSrc", DamageSrc("DamageBonusText"), "damageCriticalTextSrc", DamageSrc("DamageCriticalText"));

        // A one-floor block flagged as bonus box, given to BuildingManager as itemSrc.
        var bonus = Block("BonusBox", 1, 1, true);
        // backGroundObjs holds six null entries, which Placeholders fills with children named
        // backGroundObjs0 to backGroundObjs5.
        S(C<BuildingManager>("BuildingManager"), "backGroundObjs", new GameObject[6], "tutorialBuildingSrc", Block("TutorialBuilding", 1), "itemSrc", bonus,
            "tutorial01", Off(TG(canvas, "Tutorial01", "Tutorial 1/4")), "tutorial02", Off(TG(canvas, "Tutorial02", "Tutorial 2/4")),
            "tutorial03", Off(TG(canvas, "Tutorial03", "Tutorial 3/4")), "tutorial04", Off(TG(canvas, "Tutorial04", "Tutorial 4/4")),
            "tutorialCompletePopup", Off(TG(canvas, "TutorialComplete", "Tutorial clear!")));
        // Each stage pairs a normal block with a special one of one floor more at hpRate 2; the
        // boss is one floor at hpRate 10.
        S(C<StageInfo>("StageInfo"), "firstNormal", Block("FirstNormal", 3), "firstSpecial", Block("FirstSpecial", 4, 2),
            "secondNormal", Block("SecondNormal", 4), "secondSpecial", Block("SecondSpecial", 5, 2),
            "thirdNormal", Block("ThirdNormal", 5), "thirdSpecial", Block("ThirdSpecial", 6, 2), "boss", Block("Boss", 1, 10));

        var player = N("Player");
        // The player starts at the ground height that Character clamps falls to.
        player.transform.position = new Vector3(0, Building.FLOORHEIGHT, 0);
        var body = player.AddComponent<Rigidbody2D>();
        // Kinematic, so physics gravity and collisions do not move it; its velocity and landing
        // are handled in script.
        body.isKinematic = true;
        player.AddComponent<Character>();
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<PlayerController>();
        C<GameManager>("GameManager");
    }
}
