/*
 * Gives the scene tests shared steps, then plays the main game scene end to end. PlayTest's
 * helpers move the game only through the script command runner. Until polls in 0.1-second waits.
 * Attack and AttackUntil tap only when InReach finds a building to hit, and Die stands still until
 * the game ends or offers another chance. Each helper gives up silently at its step limit, so the
 * assertions after it catch a timeout. The tests cover the start sequence, waves, attacks, hits,
 * pause, game over, game clear, the tutorial, social screens and settings.
 */
using System;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

// Steps shared by the game scene tests.
public abstract class PlayTest : GameTest
{
    /// <summary>
    /// These are properties, not fields, so each read reaches the singletons of the latest boot.
    /// </summary>
    protected static BuildingManager BM => BuildingManager.Instance;
    protected static PlayerData Data => PlayerInfo.Instance.myData;

    // Boot, then a game on the stage (opened first), with a stronger weapon and the level set before the first spawn when asked.
    protected static void Play(int stage, int level = 0, int weapon = 0)
    {
        Boot();
        // ClearStage on the stage number opens that stage for SelectStage. Stage 0 opens without
        // it.
        if (stage > 0) PlayerInfo.Instance.ClearStage(stage);
        if (weapon > 0) InventoryManager.Instance.AddNewWeapon(InventoryManager.Instance.equipWeapon, weapon);
        // The first building spawns about 4 seconds after SelectStage, so the level set at 2.5
        // seconds is in place before it. The last wait ends 5 seconds in, past that spawn.
        Run("call GameStartPopup.SelectStage " + stage, "wait 2.5");
        if (level > 0) Run("call BuildingManager.SetBuildingLevel " + level);
        Run("wait 2.5");
    }

    /// <summary>
    /// A hit can land only on a building that still has floors and whose bottom has come down to 0
    /// or lower.
    /// </summary>
    protected static bool InReach => BM.spawnBuildingList.Any(b => b.floorList.Count > 0 && b.Bottom <= 0f);

    protected static void Until(Func<bool> done, int tenths = 600)
    {
        // The default of 600 tenths is one minute of game time. On timeout it returns without
        // failing.
        for (int i = 0; i < tenths && !done(); i++) Run("wait 0.1");
    }

    // Attacks whenever a building is in reach, until done.
    protected static void AttackUntil(Func<bool> done, int steps = 3000)
    {
        // Each step is one attack or one 0.1-second wait, so the default allows at most 300
        // seconds of waiting.
        for (int i = 0; i < steps && !done(); i++) Run(InReach ? "call UIGameManager.Attack" : "wait 0.1");
    }

    protected static void Attack(int times = 1)
    {
        Until(() => InReach);
        // Waits up to a minute for reach, then taps the given number of times without checking
        // reach again.
        for (int i = 0; i < times; i++) Run("call UIGameManager.Attack");
    }

    // Stands still until the buildings have taken every heart.
    protected static void Die() => Until(() => GameManager.Instance.isGameOver || Obj("OneMorePopup").activeSelf);
}

public class GameSceneTests : PlayTest
{
    [Fact]
    public void GameStart_DropsPlayerShowsBannerThenUnblocksAndSpawns()
    {
        Boot();
        Run("call GameStartPopup.SelectStage 0", "wait 2.5");
        var s = Screen();
        Assert.Contains("WaveText: 波1", s);
        Assert.Contains("StageNameText: 绿色森林", s);
        Assert.Equal("criticalSkillSprite", Obj("AttackButton").GetComponent<CustomButton>().targetSlideImage.sprite.name);
        Assert.False(PlayerController.Instance.character.rigidbody2D.isKinematic);
        Assert.True(UIGameManager.Instance.isTouchBlock);
        // At 2.5 seconds the player is falling under physics, touch is blocked and nothing has
        // spawned. Touch opens and one building spawns 1.5 seconds later.
        Assert.Empty(BM.spawnBuildingList);
        Run("wait 1.5");
        Assert.False(UIGameManager.Instance.isTouchBlock);
        Assert.Single(BM.spawnBuildingList);
        // Starting a game counts one play in the save.
        Assert.Equal(1, Data.gamePlayCount);
    }

    [Fact]
    public void Waves_ThirdBrokenBuildingRaisesTheWave()
    {
        Play(0);
        // Breaking the third building of wave 1 raises the wave to 2 and the saved best wave with
        // it.
        AttackUntil(() => BM.BUILDINGLEVEL == 2);
        Assert.Contains("WaveNum: 波2", Screen());
        Assert.Equal(2, Data.myBestWave);
    }

    [Fact]
    public void Fighting_AttackShowsDamageHpScoreCoinsAndCombo()
    {
        Play(0, level: 3);
        // This tap comes before any building is in reach, so it damages nothing and no HP readout
        // appears.
        Run("call UIGameManager.Attack");
        Assert.DoesNotContain("FloorHp", Screen());
        Attack();
        var s = Screen();
        Assert.Contains("Number: 1", s);
        // Wave-3 floors have 4 HP. The hit takes 1 and the combo counts only hits, so it stands at
        // 1.
        Assert.Contains("FloorHp: 3/4", s);
        Assert.Contains("ComboText: 1", s);
        Attack(3);
        s = Screen();
        Assert.Contains("FloorHp: 0/4", s);
        // Three more hits break the floor, for 10 score, 10 coins and a combo of 4.
        Assert.Contains("ScoreText: 10", s);
        Assert.Contains("ComboText: 4", s);
        Assert.Contains("CoinText(Clone): +10", s);
        Assert.Equal(10, Data.coin);
    }

    [Fact]
    public void GettingHit_LosesHeartsWithBloodThenGameOverWithCoinRatio()
    {
        Play(0);
        // Waits for the third heart to go. The hit shows the blood screen and turns that slot into
        // the empty Blank2.
        Until(() => !Obj("Heart2").activeSelf);
        Assert.True(Obj("bloodScreenImage").activeSelf);
        var s = Screen();
        Assert.Contains("Heart1: ♥", s);
        Assert.Contains("Blank2: ♡", s);
        Die();
        Run("wait 2");
        s = Screen();
        Assert.Contains("GameOverText: GAME OVER", s);
        // Game over offers a coin ratio of x2, x3 or x4, and there is no second-chance popup on
        // wave 1.
        Assert.Matches("AdsRatio: x[234]", s);
        Assert.False(Obj("OneMorePopup").activeSelf);
    }

    [Fact]
    public void GameOverScreen_ScoreCoinsToastLeaderboardRestartMenuAndPause()
    {
        Play(0);
        Run("call UIGameManager.GamePause");
        Assert.Contains("PausePopup: PAUSE", Screen());
        float y = BM.spawnBuildingList[0].Bottom;
        Run("wait 1");
        // While paused, the front building does not move over a second. A second GamePause resumes
        // the game.
        Assert.Equal(y, BM.spawnBuildingList[0].Bottom);
        Run("call UIGameManager.GamePause");
        Assert.DoesNotContain("PAUSE", Screen());
        AttackUntil(() => GameManager.Instance.SCORE == 10);
        Die();
        Run("wait 2");
        var s = Screen();
        Assert.Contains("EndScore: 10", s);
        Assert.Contains("CoinTotal: +10", s);
        // Reads the digit after "AdsRatio: x". The ad bonus is (ratio − 1) × 10 coins, so x3 gives
        // +20.
        int ratio = int.Parse(s.Split("AdsRatio: x")[1].Substring(0, 1));
        Assert.Contains("AdsValue: +" + (ratio - 1) * 10, s);
        // The game-over score of 10 was reported to the leaderboard.
        Assert.Equal(10, PlayGamesPlatform.Scores[SocialPlatformManager.BEST_SCORE_LEADER_BOARD]);
        Run("call UIGameManager.ShowADSGetCoin");
        // No ad is ready, so a toast is shown instead.
        Assert.True(Printed("[Toast] 广告暂未准备好！"));
        Run("call UIGameManager.GameRestart", "wait 3");
        s = Screen();
        Assert.DoesNotContain("GAME OVER", s);
        Assert.Contains("ScoreText: 0", s);
        // Restart resets the score and counts a second play.
        Assert.Equal(2, Data.gamePlayCount);
        Run("call UIGameManager.GoMainUI", "wait 1");
        Assert.Contains("TopSceneName: 主页", Screen());
    }

    [Fact]
    public void GameClear_CreditsAndFireworksThenGameClearScreen()
    {
        Play(5, level: 60);
        var s = Screen();
        Assert.Contains("CreditRoll: Thanks for playing", s);
        Assert.True(Obj("Fireworks").activeSelf);
        // Wave 60 on stage 5 starts the game-clear sequence at once, and a first-time clearer gets
        // no skip.
        Assert.False(Obj("SkipButton").activeSelf);
        Run("wait 24");
        Assert.Contains("GameOverText: GAME CLEAR", Screen());
        Assert.False(Obj("Fireworks").activeSelf);
        // After 24 seconds of credits the clear screen shows and the clear is saved.
        Assert.True(Data.gameClear);
    }

    [Fact]
    public void TutorialRun_FourPromptsThenRewardAndSavedFlags()
    {
        Boot();
        // Stage −1 starts the tutorial without Play's extra steps.
        Run("call GameStartPopup.SelectStage -1");
        for (int i = 1; i <= 4; i++)
        {
            // Each prompt stops time until its Progress call. Steps 2 to 4 then need a score of
            // 10, a shield and an attack before the next prompt.
            Until(() => Screen().Contains($"Tutorial {i}/4"));
            Assert.Contains($"Tutorial {i}/4", Screen());
            Assert.Equal(0, Time.timeScale);
            Run("call BuildingManager.Tutorial0" + i + "Progress");
            if (i == 2) AttackUntil(() => GameManager.Instance.SCORE == 10);
            if (i == 3) Run("call UIGameManager.ShieldOn");
            if (i == 4) Run("call UIGameManager.Attack");
        }
        Run("wait 1");
        Assert.Contains("TutorialComplete: Tutorial clear!", Screen());
        Assert.Equal(2020, Data.coin);
        Assert.Equal(1000, Data.crystal);
        Boot();
        // A reboot shows that both tutorial flags were saved with the reward.
        Assert.True(Data.isShowTutorials && Data.isShowSecondTutorialsGoShop);
    }

    [Fact]
    public void Social_AchievementsShowWaveClear_LeaderboardShowsScore()
    {
        Play(0, level: 10);
        // Wave 10 is the boss wave. Once wave 11 starts, the wave-10 achievement prints at 100.
        Until(() => BM.BUILDINGLEVEL == 11);
        Run("call UIGameManager.SocialAchievement");
        Assert.True(Printed("[Achievements] " + SocialPlatformManager.ACHIEVEMENT_WAVE10_CLEAR + ": 100"));
        Run("call UIGameManager.SocialLeaderBoard");
        // Before a run ends no score is kept, so the board prints empty. After the death a score
        // of 0 has been reported and is shown.
        Assert.True(Printed("[Leaderboard] empty"));
        Die();
        Run("call UIGameManager.SocialLeaderBoard");
        Assert.True(Printed("[Leaderboard] " + SocialPlatformManager.BEST_SCORE_LEADER_BOARD + ": 0"));
    }

    [Fact]
    public void Settings_SoundMusicSavedCreditsAndLinks()
    {
        Play(0);
        Run("call UIGameManager.SoundOff", "call UIGameManager.MusicOff", "call UIGameManager.Credit");
        // MusicOff pauses the scene's loop, and MusicOn later resumes it.
        Assert.True(Printed("[Sound] pause horror_01_loop"));
        Assert.Contains("Credit: CREDITS", Screen());
        Run("call UIGameManager.CreditOff", "call UIGameManager.OpenURLFacebook", "call UIGameManager.OpenURLYouTube");
        Assert.DoesNotContain("CREDITS", Screen());
        Assert.True(Printed("[OpenURL] https://www.facebook.com/examplegamestudio"));
        Assert.True(Printed("[OpenURL] https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID"));
        Run("call UIGameManager.MusicOn");
        Assert.True(Printed("[Sound] unpause horror_01_loop"));
        Boot();
        Assert.False(Data.isSoundOn);
        // The reboot shows that both choices were saved: sound stays off and music is back on.
        Assert.True(Data.isMusicOn);
    }
}
