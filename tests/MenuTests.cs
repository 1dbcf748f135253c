/*
 * Drives the menu scene through boots on one save folder. Each test edits PlayerData or calls menu
 * handlers by script, then reads the screen dump, the printed log and whether objects are active.
 * Boot rebuilds the game from the save folder, so Restart saves first to keep edits made straight
 * to D. Where a plain Boot follows a handler, the test relies on that handler having saved. The
 * tests cover the loading delay, cross-promotion data, sound state, the weapon limit reward, page
 * moves, the second tutorial, stage locks, settings, rate-us, the clock and the blackout.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Boot, main menu, pages, second tutorial, game start, settings, clock and blackout.
public class MenuTests : GameTest
{
    static PlayerData D => PlayerInfo.Instance.myData;

    /// <summary>
    /// Uses activeInHierarchy, so an object under an inactive parent counts as hidden.
    /// </summary>
    static bool Active(string name) => Obj(name).activeInHierarchy;

    static int Level(EWeapon w) => InventoryManager.Instance.GetWeaponData(w).Level;

    static void Restart()
    {
        PlayerInfo.Instance.SaveData();
        Boot();
    }

    [Fact]
    public void BootLoadsMenuAfterDelayWithCrossPromotionData()
    {
        Directory.CreateDirectory(dataDir);
        var file = Path.Combine(dataDir, "cp.json");
        File.WriteAllText(file, "{\"facebookURL\": \"https://fb.example/tower\", \"howToGet\": true}");
        // Writes cross-promotion JSON into this test's save folder and points CROSSPROMOTION_DATA
        // at it. The boot is done by hand because Boot waits 3 seconds, past the loading screen.
        Environment.SetEnvironmentVariable("CROSSPROMOTION_DATA", file);
        EngineHost.Reset();
        GameScenes.Register();
        EngineHost.LoadScene(0);
        Run("wait 1.4");
        Assert.Contains("Loading...", Screen());
        // At 1.4 seconds the loading text is still up and the boot scene, index 0, is active.
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Run("wait 1.6", "call UIMainManager.OpenURLFaceBook");
        var s = Screen();
        Assert.Contains("TopSceneName: 主页", s);
        Assert.Contains("HowToGet: How to get", s);
        Assert.DoesNotContain("Loading...", s);
        // By 3 seconds the menu is up. It shows HowToGet because the file sets howToGet, and the
        // button opens the URL from the file.
        Assert.True(Printed("[OpenURL] https://fb.example/tower"));
    }

    [Fact]
    public void MenuStartShowsTitleAndAppliesSavedSoundState()
    {
        Boot();
        Assert.Contains("TopSceneName: 主页", Screen());
        Assert.True(Printed("[Sound] play promotion_001"));
        // Without a cross-promotion file HowToGet stays hidden.
        Assert.False(Active("HowToGet"));
        D.isSoundOn = false;
        D.isMusicOn = false;
        Restart();
        Run("call UIMainManager.ScrollMoveIndex 4", "wait 1");
        // With sound and music saved off, changing pages plays nothing.
        Assert.False(Printed("[Sound] play"));
        // While both are off, the On buttons show and the Off buttons are hidden.
        Assert.True(Obj("SoundOn").activeSelf && !Obj("SoundOff").activeSelf && Obj("MusicOn").activeSelf && !Obj("MusicOff").activeSelf);
    }

    [Fact]
    public void WeaponLimitRewardPaysPerClassOnceAndCapsLevels()
    {
        Boot();
        // Four swords at levels 31 to 34 and a scythe at 40. The reward caps the swords at 30,
        // leaves the scythe at 40 and pays 485 diamonds in all.
        foreach (var (w, level) in new[] { (EWeapon.SWORD_01, 31), (EWeapon.SWORD_03, 32), (EWeapon.SWORD_04, 33), (EWeapon.SWORD_05, 34), (EWeapon.SCYTHE_01, 40) })
            InventoryManager.Instance.AddNewWeapon(w, level);
        Boot();
        Assert.Contains("WeaponLimitRewardDia: 485 钻石", Screen());
        Assert.False(Active("WeaponLimitRewardButton"));
        Run("wait 3");
        // The reward button appears only after 3 seconds.
        Assert.True(Active("WeaponLimitRewardButton"));
        Run("call UIMainManager.WeaponLimitRewardRecive");
        Assert.Equal((485, 30, 30, 40), (D.crystal, Level(EWeapon.SWORD_01), Level(EWeapon.SWORD_05), Level(EWeapon.SCYTHE_01)));
        Boot();
        Assert.False(Active("WeaponLimitRewardPopup"));
        // A later boot offers no reward and leaves the diamonds at 485.
        Assert.Equal((485, 30), (D.crystal, Level(EWeapon.SWORD_04)));
    }

    [Fact]
    public void ButtonsAndFlicksMovePages()
    {
        Boot();
        Run("call UIMainManager.ScrollMoveIndex 4", "wait 1");
        Assert.Contains("TopSceneName: 商店", Screen());
        Assert.True(Active("Page4") && !Active("Page2"));
        // Page 4 is the shop and has its own music loop.
        Assert.True(Printed("[Sound] play rpg_16_loop"));
        // A quick 500-pixel swipe to the right moves one page back, from 4 to 3.
        Run("touch 300 1000 began", "touch 400 1000 moved", "touch 600 1000 moved", "touch 800 1000 ended", "wait 1");
        Assert.Contains("TopSceneName: 宠物", Screen());
        Assert.True(Active("Page3") && !Active("Page4"));
    }

    [Fact]
    public void SlowDragSnapsToNearestPage()
    {
        Boot();
        // A slow drag of 900 pixels to the right, held 0.5 seconds before release, moves from the
        // start page to page 1 only.
        Run("touch 100 1000 began", "touch 110 1000 moved", "touch 1000 1000 moved", "wait 0.5", "touch 1000 1000 ended", "wait 1");
        Assert.True(Active("Page1") && !Active("Page2") && !Active("Page0"));
        // A slow 50-pixel drag is too short, so it snaps back to page 1.
        Run("touch 500 1000 began", "touch 510 1000 moved", "touch 560 1000 moved", "wait 0.5", "touch 560 1000 ended", "wait 1");
        Assert.True(Active("Page1") && !Active("Page2") && !Active("Page0"));
    }

    [Fact]
    public void SecondTutorialStepsAreSavedAndResumed()
    {
        Boot();
        D.isShowSecondTutorialsGoShop = true;
        Restart();
        // Setting the first flag and saving makes the menu open on the shop prompt.
        Assert.Contains("Go to the shop", Screen());
        Run("call UIMainManager.TutorialGoShopComplete");
        Boot();
        var s = Screen();
        Assert.Contains("Open a wood box", s);
        Assert.Contains("TopSceneName: 商店", s);
        // The completed step was saved, so the next boot resumes at the wood-box step on the shop
        // page.
        Assert.DoesNotContain("Go to the shop", s);
        Run("call UIMainManager.TutorialGaChaComplete", "call UI_Store.ShowNext");
        Assert.Contains("Go to the weapons", Screen());
        Run("call UIMainManager.TutorialGoInventoryComplete");
        Assert.Contains("Upgrade a weapon", Screen());
        Run("call UIMainManager.TutorialUpgradeComplete");
        Boot();
        Assert.DoesNotContain("Upgrade a weapon", Screen());
        // After the upgrade step every later flag is cleared.
        Assert.False(D.isShowSecondTutorialsGacha || D.isShowSecondTutorialsGoInventory || D.isShowSecondTutorialsUpgrade);
    }

    [Fact]
    public void UnlockedStageStartsGameAndLockedOneDoesNot()
    {
        Boot();
        Run("call UIMainManager.GameStart");
        Assert.True(Active("GameStartPopup"));
        Run("call GameStartPopup.SelectStage 1", "wait 3");
        Assert.True(Printed("Stage 1 is locked"));
        // Stage 1 is locked on a fresh save, so the menu scene (index 1) stays.
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Run("call GameStartPopup.SelectStage -1", "wait 5");
        // The tutorial stage always opens and loads the game scene, index 2.
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.True(Printed("[Analytics] screen Tutorial"));
        Boot();
        PlayerInfo.Instance.ClearStage(1);
        Run("call GameStartPopup.SelectStage 1", "wait 5");
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        // After ClearStage(1), stage 1 starts, at wave 11.
        Assert.Contains("波11", Screen());
    }

    [Fact]
    public void SettingsToggleSoundLinksDebugAndReset()
    {
        Boot();
        Run("call UIMainManager.SettingOn", "call UIMainManager.SoundOff", "call UIMainManager.MusicOff",
            "call UIMainManager.OpenURLFaceBook", "call UIMainManager.OpenURLYoutube", "call UIMainManager.OpenURLMoreGames",
            "call UIMainManager.AddCoin", "call UIMainManager.AddDiamond", "call UIMainManager.AddWeapon", "key escape");
        // Escape leaves the settings popup open, and the sound and music choices are saved off.
        Assert.True(Active("SettingPopup") && Active("SoundOn") && Active("MusicOn"));
        Assert.False(D.isSoundOn || D.isMusicOn);
        Assert.True(Printed("[Sound] pause promotion_001"));
        foreach (var url in new[] { "www.facebook.com/examplestudio", "www.youtube.com/channel/EXAMPLE_CHANNEL_ID", "play.google.com/store/apps/dev?id=EXAMPLE_DEVELOPER_ID" })
            Assert.True(Printed("[OpenURL] https://" + url));
        // Escape in the menu calls Exit through the Android bridge.
        Assert.True(Printed("[Android] com.example.vivounion.ShadowManager.Exit()"));
        // The three debug buttons give 112,854 coins, 2,678 diamonds and SPEAR_01 at level 2.
        Assert.Equal((112854, 2678, 2), (D.coin, D.crystal, Level(EWeapon.SPEAR_01)));
        Run("call UIMainManager.Reset");
        Boot();
        // Reset clears the save, so the next boot shows 0 coins, 0 diamonds, no spear and music on
        // again.
        Assert.Equal((0, 0, true), (D.coin, D.crystal, D.isMusicOn));
        Assert.Equal(0, Level(EWeapon.SPEAR_01));
    }

    [Fact]
    public void RateUsShowsOnceAfterFivePlays()
    {
        Boot();
        D.gamePlayCount = 4;
        Restart();
        Assert.False(Active("RateUsPopup"));
        D.gamePlayCount = 5;
        Restart();
        // Rate us needs a saved play count of 5, and 4 is not enough.
        Assert.Contains("Rate us", Screen());
        Boot();
        // It shows only once, so the next boot skips it.
        Assert.False(Active("RateUsPopup"));
    }

    [Fact]
    public void CrossPromotionAdsQueuedUnlessAdsRemoved()
    {
        Boot();
        Assert.True(Printed("[CrossPromotion] ads queued"));
        Assert.True(Printed("[CrossPromotion] privacy window False"));
        D.isRemoveADS = true;
        Restart();
        // Cross-promotion ads are queued on boot unless isRemoveADS is saved as true.
        Assert.False(Printed("[CrossPromotion] ads queued"));
    }

    [Fact]
    public void ClockHandsFollowTimeAndBlackOutGoesOnAndOff()
    {
        Boot();
        // The time now or a second ago (the last frame may be just before a minute turns).
        bool Shows(string hand, Func<DateTime, int> angle) =>
            new[] { 0, -1 }.Any(s => Obj(hand).transform.localRotation == Quaternion.Euler(0, 0, -angle(DateTime.Now.AddSeconds(s))));
        // Hands turn clockwise, so angles are negated. The hour hand moves 30° per whole hour and
        // the minute hand 6° per minute, so 2:30 gives −60° and −180°.
        Assert.True(Shows("hourTrans", t => 30 * t.Hour));
        Assert.True(Shows("minuteTrans", t => 6 * t.Minute));
        Run("call BlackOut.BlackOutOn", "wait 1");
        // BlackOutOn grows the height to 2208 × 1.2 = 2,649.6, checked to two decimals, and sets
        // blackOutOver. BlackOutOff shrinks it to 0 and clears the flag.
        Assert.Equal(2208 * 1.2f, ((RectTransform)Obj("blackOut").transform).sizeDelta.y, 2);
        Assert.True(BlackOut.Instance.blackOutOver);
        Run("call BlackOut.BlackOutOff", "wait 1");
        Assert.Equal(0, ((RectTransform)Obj("blackOut").transform).sizeDelta.y, 2);
        Assert.False(BlackOut.Instance.blackOutOver);
    }
}
