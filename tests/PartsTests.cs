/*
 * Drives the game's UI parts through scripted play: a custom press button, a collider-based touch
 * area, the floating damage number, and the startup hooks for analytics and receipt validation.
 * The touch tests start a level with Play, wait until InReach, send pointer or touch commands
 * through Run, and count attacks by the drop in the floor's hit-point label. Listener keeps the
 * store controller and the last processed purchase, so a real purchase result can be passed to
 * Startup.ValidateReceipt.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class PartsTests : PlayTest
{
    /// <summary>
    /// Reads the label as "current/max" text, so assertions compare whole strings such as
    /// "127/128".
    /// </summary>
    static string FloorHp => Obj("FloorHp").GetComponent<UnityEngine.UI.Text>().text;

    [Fact]
    public void CustomButton_PressTintsAndFires_ReleaseRestores_LongSlideFiresSlide()
    {
        Play(0, level: 8);
        var button = Obj("AttackButton").GetComponent<CustomButton>();
        Until(() => InReach);
        // Pressing alone already lands one hit (128 to 127) and tints the image, before any
        // release.
        Run("pointer AttackButton down 900 200");
        Assert.Equal(button.onDownColor, button.targetImage.color);
        Assert.Equal("127/128", FloorHp);
        Run("pointer AttackButton up 900 200");
        Assert.Equal(Color.white, button.targetImage.color);
        // Nine more tap pairs take 127 to 118, one hit per tap.
        for (int i = 0; i < 9; i++) Run("pointer AttackButton down 900 200", "pointer AttackButton up 900 200");
        Assert.Equal("118/128", FloorHp);
        // A 150-pixel drag is too short to count as a slide, so it costs only the press's hit (118
        // to 117).
        Run("pointer AttackButton down 900 200", "pointer AttackButton drag 900 350", "pointer AttackButton up 900 350", "wait 0.3");
        Assert.Equal("117/128", FloorHp);
        // A 300-pixel drag takes 11 off (117 to 106), so the slide's action fires on top of the
        // press's hit.
        Run("pointer AttackButton down 900 200", "pointer AttackButton drag 900 500", "pointer AttackButton up 900 500");
        Assert.Equal("106/128", FloorHp);
    }

    [Fact]
    public void CustomButtonCollider2d_TouchOnItsColliderAttacks_UnlessBlocked()
    {
        Play(0, level: 3);
        Until(() => InReach);
        // The first touch at y 1800 lands outside the attack area, and the touch at 300 comes
        // while touches are blocked.
        Run("touch 540 1800 began", "call UIGameManager.TouchBlockOn", "touch 540 300 began");
        Assert.DoesNotContain("FloorHp", Screen());
        Run("call UIGameManager.TouchBlockOff", "touch 540 300 began");
        Assert.Equal("3/4", FloorHp);
        var area = Obj("AttackArea").GetComponent<CustomButtonCollider2d>();
        // The area's own block flag stops presses and releases even when touches are unblocked, so
        // the label stays at 3/4.
        area.isButtonBlock = true;
        Run("touch 540 300 began 1", "touch 540 300 ended 1");
        Assert.Equal("3/4", FloorHp);
        area.isButtonBlock = false;
        // Release fires the up event, and only for the finger that pressed.
        var up = (UnityEngine.Events.UnityEvent)typeof(CustomButtonCollider2d)
            .GetField("onUpEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(area);
        // Attack is added as a persistent listener, so each release that reaches onUpEvent costs
        // one more hit.
        up.AddPersistentListener(UIGameManager.Instance, "Attack");
        // Finger 2 presses (3 to 2), but finger 3 ending elsewhere does not release it, so the
        // tint stays.
        Run("touch 540 300 began 2", "touch 540 1800 ended 3");
        Assert.Equal(("2/4", area.onDownColor), (FloorHp, area.targetImage.color));
        // Ending finger 2 fires the up event, which attacks (2 to 1) and restores white.
        Run("touch 540 300 ended 2");
        Assert.Equal(("1/4", Color.white), (FloorHp, area.targetImage.color));
    }

    [Fact]
    public void DamageText_ThousandsSeparators_AndSetColor()
    {
        Play(0, level: 12, weapon: 11);
        Attack();
        // One hit at level 12 with weapon 11 shows 1,024, which checks the group separator.
        Assert.Contains("Number: 1,024", Screen());
        // SetColor returns the DamageText itself, so the call can be chained before reading the
        // child text colour.
        var number = Obj("DamageText(Clone)").GetComponent<DamageText>().SetColor(Color.red);
        Assert.Equal(Color.red, number.GetComponentInChildren<TMPro.TextMeshProUGUI>().color);
    }

    /// <summary>
    /// Stores the controller from OnInitialized and the arguments of the last purchase, and reports
    /// Complete so each purchase finishes at once.
    /// </summary>
    class Listener : IStoreListener
    {
        public PurchaseEventArgs paid;
        public IStoreController store;
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions) => store = controller;
        public void OnInitializeFailed(InitializationFailureReason error) { }
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) { paid = args; return PurchaseProcessingResult.Complete; }
        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason) { }
    }

    [Fact]
    public void Startup_AppsFlyerSetUp_ReceiptRead_StageClearEvent()
    {
        Play(0, level: 10);
        Assert.True(Printed("[AppsFlyer] started"));
        // The stage-clear event is only expected after the building level has moved from 10 to 11.
        Until(() => BM.BUILDINGLEVEL == 11);
        Assert.True(Printed("_Stage_stage1"));

        var listener = new Listener();
        UnityPurchasing.Initialize(listener, ConfigurationBuilder.Instance(StandardPurchasingModule.Instance()).AddProduct("diamond_small", ProductType.Consumable, new IDs()));
        // store is set by Initialize through OnInitialized, and the paid flag lets
        // InitiatePurchase reach ProcessPurchase, which fills paid before ValidateReceipt reads
        // it.
        UnityPurchasing.TestPurchasesPaid = true;
        listener.store.InitiatePurchase("diamond_small");
        Startup.Instance.ValidateReceipt("KEY", listener.paid, "0.99", "diamond");
        Assert.True(Printed("[AppsFlyer] receipt {\"orderId\":\"GPA.0000-1\",\"packageName\":\"com.example.towergame\",\"productId\":\"diamond_small\","
            + "\"purchaseState\":0,\"purchaseToken\":\"token.diamond_small.1\"} signature c2lnbmF0dXJl 0.99 USD"));
    }
}
