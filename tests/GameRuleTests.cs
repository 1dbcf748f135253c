/*
 * Checks the game's rules by playing them: each test boots on a fresh save folder, starts a stage
 * through Play with an optional wave and weapon level, then moves time and taps through script
 * commands and asserts on the text screen dump, the saved PlayerData and the progress kept by
 * PlayGamesPlatform. Floor HP in these checks is 2^(wave−1): wave 3 shows 4, wave 8 shows 128 and
 * wave 21 shows 1,048,576. Boss wave 10 shows 5,120, which is ten times 512.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class GameRuleTests : PlayTest
{
    [Fact]
    public void StartLevelFromStage_FloorHpDoublesPerLevel_BestWaveOnlyRaised()
    {
        // Stage 2 opens at wave 21, and starting there raises the saved best wave to 21.
        Play(2);
        var s = Screen();
        Assert.Contains("WaveNum: 波21", s);
        Assert.Contains("BossKill1: ☠", s);
        Assert.DoesNotContain("BossKill2", s);
        Assert.Equal(21, Data.myBestWave);
        Attack();
        // The default weapon takes 1 HP per hit, so 1,048,576 drops to 1,048,575.
        Assert.Contains("FloorHp: 1,048,575/1,048,576", Screen());

        // Play boots again on the same save folder, and going back to wave 1 of stage 0 must not
        // lower the saved best wave of 21.
        Play(0);
        Assert.Equal(21, Data.myBestWave);
        Attack();
        Assert.Contains("FloorHp: 0/1", Screen());
    }

    [Theory]
    [InlineData(2, "First")]
    [InlineData(5, "Second")]
    [InlineData(8, "Third")]
    public void SpawnPicksTheBuildingsOfTheWavesThird(int level, string kind)
    {
        // Waves 2, 5 and 8 fall in the first, second and last third of the stage's waves. The
        // first building spawned has a name that starts with that third's word.
        Play(0, level: level);
        Assert.StartsWith(kind, BM.spawnBuildingList[0].name);
    }

    [Fact]
    public void WaveStepsEveryFourthBuilding_BonusBoxOnlyAfterTheThirdStep()
    {
        Play(0, weapon: 12);
        var spawned = new List<(string name, int level)>();
        Building last = null;
        // The loop stops after 4000 steps, once the bonus box has paid crystals, or after 24
        // distinct buildings. The level-12 weapon lets the run get well past wave 4 within that
        // limit.
        for (int i = 0; i < 4000 && Data.crystal == 0 && spawned.Count < 24; i++)
        {
            var now = BM.spawnBuildingList.FirstOrDefault();
            // Compares references, so each building is recorded once, with the wave number it had
            // when it first reached the front of the list.
            if (now != null && now != last) spawned.Add((now.name, BM.BUILDINGLEVEL));
            last = now;
            Run(InReach ? "call UIGameManager.Attack" : "wait 0.1");
        }
        // Wave 1 lasts three buildings and each later wave lasts four, so index 11 is the first
        // building of wave 4.
        Assert.Equal(new[] { 1, 1, 1, 2, 2, 2, 2, 3, 3, 3, 3, 4 }, spawned.Take(12).Select(b => b.level));
        int box = spawned.FindIndex(b => b.name.StartsWith("BonusBox"));
        // The box never comes before index 11, the first building after the third wave step.
        // Breaking it pays 10 crystals.
        Assert.InRange(box, 11, 23);
        Assert.Equal(10, Data.crystal);
    }

    [Fact]
    public void BossWave_ClearsStage_ThenNextBackgroundAndWave()
    {
        Play(0, level: 9, weapon: 9);
        AttackUntil(() => BM.BUILDINGLEVEL == 10);
        // The BOSS banner can take up to two seconds after wave 10 begins, and no boss mark shows
        // before the boss is beaten.
        Until(() => Screen().Contains("BossMessage: BOSS"), 20);
        Assert.Contains("BossMessage: BOSS", Screen());
        Assert.False(Obj("BossKill0").activeSelf);
        Attack();
        // The level-9 weapon hits for 256, so 5,120 − 256 = 4,864.
        Assert.Contains("FloorHp: 4,864/5,120", Screen());
        // Breaking the boss blocks touch for the stage-clear sequence. By then stage 1 is opened
        // and the wave-10 achievement is at 100, but the wave still reads 10 until the next stage
        // starts at 11.
        AttackUntil(() => UIGameManager.Instance.isTouchBlock);
        Assert.Contains(1, Data.clearStages);
        Assert.Equal(100, PlayGamesPlatform.Progress[SocialPlatformManager.ACHIEVEMENT_WAVE10_CLEAR]);
        Assert.Equal(10, BM.BUILDINGLEVEL);
        Until(() => BM.BUILDINGLEVEL == 11);
        var s = Screen();
        Assert.Contains("WaveText: 波11", s);
        Assert.Contains("StageNameText: 深蓝海洋", s);
        Assert.Contains("BossKill0: ☠", s);
        // The new stage brings its name, its background set and a boss mark. No building is in
        // reach yet, so no floor HP shows.
        Assert.DoesNotContain("FloorHp", s);
        Assert.True(Obj("backGroundObjs1").activeSelf);
        Assert.False(Obj("backGroundObjs0").activeSelf);
        Assert.False(UIGameManager.Instance.isTouchBlock);
        Assert.Equal(11, Data.myBestWave);
    }

    [Fact]
    public void OneMorePopup_OnBossWave_YesRevivesWithOneHeartAndBossHp_OnlyOnce()
    {
        Play(0, level: 9, weapon: 9);
        AttackUntil(() => BM.BUILDINGLEVEL == 10);
        Attack();
        // One hit leaves the boss at 4,864. Standing still then costs every heart on a boss wave,
        // which offers the one-more popup and stops time.
        Die();
        Assert.Contains("OneMorePopup: One more chance?", Screen());
        Assert.Equal(0, Time.timeScale);
        // The No Thanks choice appears only after 2.5 seconds, even with time stopped.
        Run("wait 2.5");
        Assert.Contains("NoThanks: No Thanks", Screen());
        Run("call UIGameManager.OneMoreYes", "wait 1.5");
        Assert.True(Printed("[Ads] rewarded video watched"));
        Assert.True(Obj("Heart0").activeSelf && !Obj("Heart1").activeSelf);
        Attack();
        // The revived run keeps the boss's earlier damage: 4,864 − 256 = 4,608.
        Assert.Contains("FloorHp: 4,608/5,120", Screen());
        // A second death in the same run gets no popup and ends the game.
        Die();
        Run("wait 2");
        Assert.False(Obj("OneMorePopup").activeSelf);
        Assert.Contains("GameOverText: GAME OVER", Screen());
    }

    [Theory]
    [InlineData("call UIGameManager.OneMoreNoThanks")]
    [InlineData("wait 5")]
    public void OneMorePopup_NoThanksOrCountdown_EndsTheRun(string answer)
    {
        Play(0);
        // Setting wave 10 after the start makes the loss fall on a boss wave, so the popup is
        // offered.
        Run("call BuildingManager.SetBuildingLevel 10");
        Die();
        Run(answer, "wait 2");
        Assert.False(Obj("OneMorePopup").activeSelf);
        Assert.Contains("GameOverText: GAME OVER", Screen());
        // Neither declining nor letting five seconds pass plays a rewarded video.
        Assert.False(Printed("[Ads] rewarded video"));
    }

    [Fact]
    public void Skill_OnlyWithAFullGauge_HitsTenfoldThenEmpties()
    {
        Play(0, level: 8);
        Attack();
        // The gauge is not full after one hit, so this does nothing and HP stays at 127/128.
        Run("call UIGameManager.SkillOn");
        Assert.Contains("FloorHp: 127/128", Screen());
        Attack(9);
        // After ten hits HP is 127 − 9 = 118 and the gauge is full. The first SkillOn hits for 10
        // (118 → 108) and empties the gauge, so the second SkillOn does nothing.
        Run("call UIGameManager.SkillOn", "call UIGameManager.SkillOn");
        Assert.Contains("FloorHp: 108/128", Screen());
        Assert.Contains("DamageCriticalText(Clone)", EngineHost.Objects.Select(g => g.name));
    }

    [Fact]
    public void Shield_GuardsAHit_ThenCoolsDownBeforeTheNext()
    {
        Play(0);
        var shield = Obj("ShieldButton").GetComponent<CustomButton>();
        // Lets the button take more than one pointer, so the second finger below reaches its
        // handlers.
        shield.isMultiTouchActive = true;
        // Waits until the front building has come down near the player before the shield is held.
        Until(() => BM.spawnBuildingList[0].Bottom < -1.5f);
        Run("pointer ShieldButton down 540 200", "wait 0.1");
        // A second finger's tap on the blocked button is rejected, release included.
        var tap = new UnityEngine.EventSystems.PointerEventData(null) { pointerId = 1 };
        shield.OnPointerDown(tap);
        shield.OnPointerUp(tap);
        Run("wait 0.2", "pointer ShieldButton up 540 200");
        // The held shield took the hit: the third heart is kept, the building is knocked back
        // above 0, and the cooldown runs with the button blocked.
        Assert.True(Obj("Heart2").activeSelf);
        Assert.True(BM.spawnBuildingList[0].Bottom > 0);
        Assert.True(Obj("shieldCooltimeImage").activeSelf);
        Assert.True(shield.isButtonBlock);
        Until(() => BM.spawnBuildingList[0].Bottom < -1.5f);
        // ShieldOn during the cooldown does not guard, so this hit costs the third heart. Three
        // seconds later the cooldown is over.
        Run("call UIGameManager.ShieldOn", "wait 0.3");
        Assert.False(Obj("Heart2").activeSelf);
        Run("wait 3");
        Assert.False(Obj("shieldCooltimeImage").activeSelf);
        Assert.False(shield.isButtonBlock);
    }

    [Fact]
    public void JumpLeavesTheGroundAndLands_SideMoveSteps()
    {
        Play(0);
        Run("call UIGameManager.Jump", "wait 0.3");
        // The player rises above −2 within 0.3 seconds and lands back at −3 within two more
        // seconds.
        Assert.True(PlayerController.Instance.transform.position.y > -2);
        Run("wait 2");
        Assert.False(PlayerController.Instance.character.isJump);
        Assert.InRange(PlayerController.Instance.transform.position.y, -3.01f, -2.99f);
        Run("call PlayerController.MoveLeft");
        // One side step is 1.5 units. Turning side move on and off then brings x from −1.5 back to
        // 0, and time scale is back to 1 a second later.
        Assert.Equal(-1.5f, PlayerController.Instance.transform.position.x);
        Run("call UIGameManager.SideMoveOn", "call UIGameManager.SideMoveOff");
        Assert.Equal(0f, PlayerController.Instance.transform.position.x);
        Run("wait 1");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void PetOwner_StartsWithABonusHeart()
    {
        Boot();
        PlayerInfo.Instance.AddPet(EPet.CAT);
        StartGame(0);
        // Owning a pet adds a fourth heart, Heart3, at the start of the game.
        Assert.Contains("Heart3: ♥", Screen());
    }

    [Fact]
    public void GameClear_SkipOnlyForPlayersWhoClearedBefore()
    {
        Boot();
        Data.gameClear = true;
        // Play boots again from the save folder, so the flag is written to it first.
        PlayerInfo.Instance.SaveData();
        Play(5, level: 60);
        // A player who has cleared the game before may skip the credits, and skipping shows the
        // clear screen within two seconds.
        Assert.True(Obj("SkipButton").activeSelf);
        Run("call UIGameManager.GameClearSkip", "wait 2");
        Assert.Contains("GameOverText: GAME CLEAR", Screen());
        Assert.False(Obj("Fireworks").activeSelf);
    }
}
