/*
 * Tests the store and dressing room on a booted game: Open adds coin and diamonds and scrolls to a
 * page, then tests call UI handlers through Run and check PlayerData totals, weapon levels and
 * which marks are active. A weapon counts as owned when its level is above zero, and Weapons sums
 * all levels, so a repeated draw still adds one. Purchases only succeed inside Paid, which clears
 * the test flag again even when a step throws. FixedRoll is put into UnityEngine.Random's private
 * generator by reflection to pin gacha results at chosen roll boundaries.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// The store and the dressing room, and the store's rules.
public class StoreTests : GameTest
{
    /// <summary>
    /// The diamond total is kept in crystal: AddDiamond raises it, and the store tests read it back
    /// there.
    /// </summary>
    static PlayerData D => PlayerInfo.Instance.myData;

    static int Level(EWeapon w) => InventoryManager.Instance.GetWeaponData(w).Level;

    static EObjectClass Rank(EWeapon w) => InventoryManager.Instance.GetWeaponData(w).baseData.weaponClass;

    static EWeapon[] Owned() => Enum.GetValues<EWeapon>().Where(w => Level(w) > 0).ToArray();

    /// <summary>
    /// Levels, not distinct weapons, so ten draws that repeat a weapon still add ten.
    /// </summary>
    static int Weapons() => Enum.GetValues<EWeapon>().Sum(Level);

    static bool Active(string name) => Obj(name).activeInHierarchy;

    // Boot with these totals, on the given page (4 = store, 1 = dressing room).
    static void Open(int coin, int diamond, int page = 4)
    {
        Boot();
        PlayerInfo.Instance.AddCoin(coin);
        PlayerInfo.Instance.AddDiamond(diamond);
        // The one-second wait follows the page scroll before any handler on that page is called.
        Run("call UIMainManager.ScrollMoveIndex " + page, "wait 1");
    }

    static void Paid(params string[] lines)
    {
        UnityPurchasing.TestPurchasesPaid = true;
        try { Run(lines); }
        finally { UnityPurchasing.TestPurchasesPaid = false; }
    }

    // Every roll of UnityEngine.Random gives this sample: Range(0, 100f) = 100 * sample, Range(int a, b) = a.
    class FixedRoll : System.Random
    {
        readonly double sample;
        public FixedRoll(double sample) { this.sample = sample; }
        public override double NextDouble() => sample;
        /// <summary>
        /// Always the lower bound, so a pick from a rank pool takes that pool's first weapon.
        /// </summary>
        public override int Next(int min, int max) => min;
    }

    [Fact]
    public void CoinGachaPaysAndRevealsWeapons()
    {
        Open(62000, 0);
        Run("call UI_Store.WoodBox");
        Assert.Contains("priceText: 1,000 coins", Screen());
        Run("call StorePopup.Buy", "call UI_Store.ShowNext");
        var won = Assert.Single(Owned());
        Assert.Contains($"weaponText: {LanguageManager.instance.translate(won.ToString())} ({Rank(won)})", Screen());
        Run("call UI_Store.Wood10Box", "call StorePopup.Buy", "call UI_Store.Silver10Box", "call StorePopup.Buy");
        // Read before the tutorial box so the check isolates that box's one level on SWORD_01 from
        // whatever the earlier draws gave it.
        int swords = Level(EWeapon.SWORD_01);
        Run("call UI_Store.WoodBoxTutorial");
        Assert.Equal((0, 24, swords + 1), (D.coin, Weapons(), Level(EWeapon.SWORD_01)));
    }

    [Fact]
    public void DiamondGachaGivesOnlySWeapons()
    {
        Open(0, 1100);
        // The 1,100 diamonds buy exactly one single box and one ten-box, which yield twelve weapon
        // levels in all.
        Run("call UI_Store.GoldBox", "call StorePopup.Buy", "call UI_Store.Gold10Box", "call StorePopup.Buy");
        Assert.Equal(0, D.crystal);
        Assert.Equal(12, Weapons());
        Assert.All(Owned(), w => Assert.Equal(EObjectClass.S, Rank(w)));
        Assert.Contains("boxText: Gold Box", Screen());
        Assert.True(Printed("[PlayGames] achievement " + SocialPlatformManager.ACHIEVEMENT_LEGENDARYWEAPON));
    }

    [Fact]
    public void DiamondsBuyCoinsInThreeSizes()
    {
        Open(0, 1110);
        // The three coin packs use all 1,110 diamonds and together give 660,000 coins.
        Run("call UI_Store.GoldSmall", "call StorePopup.Buy", "call UI_Store.GoldMiddle", "call StorePopup.Buy",
            "call UI_Store.GoldLarge", "call StorePopup.Buy");
        Assert.Equal((660000, 0), (D.coin, D.crystal));
    }

    [Fact]
    public void PaidPurchasesGiveGoodsAndSoldOutMarks()
    {
        Open(0, 0);
        Paid("call UI_Store.BuyDiamondSmall", "call UI_Store.BuyNoADS", "call UI_Store.BuyStarterPack", "call StorePopup.Buy",
            "wait 3", "call UI_Store.ShowNext", "call UI_Store.ShowNext", "call UI_Store.ShowNext", "call UI_Store.ShowNext",
            "call UI_Store.BuyRoyalPack", "call StorePopup.Buy", "wait 3");
        Assert.True(Active("GachaSystem")); // the royal pack's reveal shows after an earlier reveal closed
        // Nine ShowNext calls step past the royal pack's reveal cards before the super royal pack
        // is bought.
        Paid(Enumerable.Repeat("call UI_Store.ShowNext", 9).Concat(["call UI_Store.BuySuperRoyalPack", "call StorePopup.Buy", "wait 3"]).ToArray());
        Assert.Equal((400000, 250 + 50 + 250 + 750), (D.coin, D.crystal));
        Assert.Equal(3 + 8 + 20, Weapons()); // each pack gives only its own S weapons
        Assert.All(Owned(), w => Assert.Equal(EObjectClass.S, Rank(w)));
        Assert.True(Active("noAdsSoldout") && Active("packStarterSoldout") && Active("packRoyalSoldout") && Active("packSuperRoyalSoldout"));
        // The knight pack was never bought, and the Loading overlay has closed after the
        // purchases.
        Assert.False(Active("packKnightSoldout") || Active("Loading"));
        Assert.True(Active("PetWindow"));
        Assert.Single(D.pets);
    }

    [Fact]
    public void UnpaidPurchasesGiveNothing()
    {
        Open(0, 0);
        // Outside Paid the test flag is false, so each billing request is declined and prints a
        // message.
        Run("call UI_Store.BuyDiamondLarge3", "call UI_Store.BuyCoinDouble", "call UI_Store.BuyKnightPack", "call StorePopup.Buy");
        Assert.True(Printed("[Billing] purchase of diamond_large3 declined"));
        Assert.True(Printed("[Billing] purchase of pack_knight declined"));
        Assert.Equal((0, 0, 0), (D.coin, D.crystal, Weapons()));
        Assert.False(D.isDoubleCoin || Active("coinDoubleSoldout") || Active("packKnightSoldout") || Active("Loading"));
        // Restore shows the Loading overlay, which closes again within 1.1 seconds.
        Run("call UI_Store.Restore");
        Assert.True(Active("Loading"));
        Run("wait 1.1");
        Assert.False(Active("Loading"));
    }

    [Fact]
    public void AdRewardsShowToastAndCoolMarks()
    {
        Open(0, 0);
        // No ad is ready during tests, so the handler prints the toast instead of granting a
        // reward.
        Run("call UI_Store.ShowADSDiamond");
        Assert.True(Printed("[Toast] 广告暂未准备好！"));
        D.rewardVideoTimes[(int)ERewardVideo.FREE_GOLDBOX] = DateTime.Now.Ticks;
        // Scrolling away and back refreshes the cool marks, and only the reward type stamped just
        // now shows one.
        Run("call UIMainManager.ScrollMoveIndex 2", "wait 1", "call UIMainManager.ScrollMoveIndex 4", "wait 1");
        Assert.True(Active("freeGoldBoxCool"));
        Assert.False(Active("freeDiaCool") || Active("freeExpenGoldBoxCool"));
    }

    [Fact]
    public void CostumesBoughtWithDiamondsCoinsOrAdViews()
    {
        Open(3000, 100, 1);
        Run("call Slot_clothes_03.OnClick");
        var s = Screen();
        Assert.Contains("Price: 100", s);
        Assert.Contains("Diamond: DIAMOND", s);
        Assert.DoesNotContain("Gold: GOLD", s);
        // clothes_03 costs the 100 diamonds and pants_02 the 3,000 coins, since both totals end at
        // zero.
        Run("call CostumeBuyPopup.Buy", "call Slot_pants_02.OnClick", "call CostumeBuyPopup.Buy", "call Slot_head_04.OnClick");
        Assert.Contains("Price: 3 剩余", Screen());
        // head_04 shows a count of 3 and takes three Buy calls, so each call records one ad view.
        Run("call CostumeBuyPopup.Buy", "call CostumeBuyPopup.Buy", "call CostumeBuyPopup.Buy");
        Assert.Equal((0, 0), (D.coin, D.crystal));
        Assert.Equal(new[] { "clothes_03", "pants_02", "head_04" }, D.haveCostumes);
        // selectCostumes is indexed by ECostumeType, so its first three follow slot order rather
        // than the order of purchase.
        Assert.Equal(new[] { "clothes_03", "head_04", "pants_02" }, D.selectCostumes.Take(3));
        Assert.False(Active("CostumeBuyPopup"));
    }

    [Theory]
    [InlineData("GoldGacha1000", 0.045, EObjectClass.A)]
    [InlineData("GoldGacha1000", 0.0450001, EObjectClass.B)]
    [InlineData("GoldGacha1000", 0.29999998, EObjectClass.B)]
    [InlineData("GoldGacha1000", 0.3, EObjectClass.C)]
    [InlineData("GoldGacha5000Expensive", 0.03, EObjectClass.S)]
    [InlineData("GoldGacha5000Expensive", 0.0300001, EObjectClass.A)]
    [InlineData("GoldGacha5000Expensive", 0.35, EObjectClass.A)]
    [InlineData("GoldGacha5000Expensive", 0.3500001, EObjectClass.B)]
    public void GachaRollBoundariesPickFromFilledRankPools(string gacha, double sample, EObjectClass rank)
    {
        Open(5000, 0);
        // With Range(0, 100f) equal to 100 times the sample, GoldGacha1000 gives A up to a roll of
        // 4.5, B below 30 and C from 30; the expensive box gives S up to 3, A up to 35 and B
        // above.
        typeof(UnityEngine.Random).GetField("rng", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
            .SetValue(null, new FixedRoll(sample));
        Run("call UI_Store." + gacha);
        Assert.Equal(rank, Rank(Assert.Single(Owned())));
    }

    [Theory]
    [InlineData(4, "UI_Store.WoodBox", "StorePopup.Buy", "金币不足！")]
    [InlineData(4, "UI_Store.GoldBox", "StorePopup.Buy", "钻石不足！")]
    [InlineData(4, "UI_Store.GoldSmall", "StorePopup.Buy", "钻石不足！")]
    [InlineData(1, "Slot_clothes_03.OnClick", "CostumeBuyPopup.Buy", "钻石不足！")]
    [InlineData(1, "Slot_clothes_02.OnClick", "CostumeBuyPopup.Buy", "金币不足！")]
    public void NotEnoughSpendsNothing(int page, string open, string buy, string message)
    {
        // 999 coins and 9 diamonds fall short of every price tried, so the message shows and no
        // total, weapon or costume changes.
        Open(999, 9, page);
        Run("call " + open, "call " + buy);
        Assert.Contains("Message(Clone): " + message, Screen());
        Assert.Equal((999, 9, 0), (D.coin, D.crystal, Weapons()));
        Assert.Empty(D.haveCostumes);
    }

    [Theory]
    [InlineData(ERewardVideo.FREE_DIAMOND, 30, "1410:30")]
    [InlineData(ERewardVideo.FREE_GOLDBOX, 30, "30:30")]
    [InlineData(ERewardVideo.FREE_EXPENSIVEGOLDBOX, 30, "60:30")]
    [InlineData(ERewardVideo.FREE_EXPENSIVEGOLDBOX, 91, "00:00")]
    public void RewardVideoCoolTimeText(ERewardVideo type, int minutesAgo, string text)
    {
        Boot();
        // Taken half a minute less than minutesAgo ago, so the seconds read 30.
        D.rewardVideoTimes[(int)type] = DateTime.Now.AddMinutes(-minutesAgo).AddSeconds(30.5).Ticks;
        Run("call PlayerInfo.GetRewardVideoLeftCoolTime " + type);
        Assert.True(Printed("= " + text));
    }

    [Fact]
    public void SavedTotalsSurviveRestart()
    {
        Open(1000, 100, 1);
        // The stage is cleared before the purchases, so its saved flag can be checked after the
        // restart along with the totals.
        PlayerInfo.Instance.ClearStage(2);
        Run("call UI_Store.WoodBoxTutorial", "call Slot_hat_03.OnClick", "call CostumeBuyPopup.Buy", "call Slot_hat_04.OnClick", "call CostumeBuyPopup.Buy");
        // A second Boot reloads from saved data, so everything asserted after it must have been
        // persisted.
        Boot();
        Assert.Equal((0, 0, 1), (D.coin, D.crystal, Level(EWeapon.SWORD_01)));
        Assert.Equal("hat_03", D.selectCostumes[(int)ECostumeType.HAT]);
        Assert.True(PlayerInfo.Instance.IsClearStage(2));
        // The one hat_04 Buy recorded one view, so after the restart its count reads 2 instead of
        // 3.
        Run("call UIMainManager.ScrollMoveIndex 1", "wait 1", "call Slot_hat_04.OnClick");
        Assert.Contains("Price: 2 剩余", Screen());
    }
}
