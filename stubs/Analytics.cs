// Stand-in for the AppsFlyer, Google Analytics, ad network and Facebook SDKs: they print what they are told.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { EngineHost.Print("[AppsFlyer] key " + key); }
    public static void setAppID(string appID) { EngineHost.Print("[AppsFlyer] app " + appID); }
    public static void init(string key, string callbackObject) { EngineHost.Print("[AppsFlyer] started"); }

    public static void validateReceipt(string publicKey, string purchaseData, string signature, string price, string currency, Dictionary<string, string> extra)
    {
        EngineHost.Print("[AppsFlyer] receipt " + purchaseData + " signature " + signature + " " + price + " " + currency);
    }

    public static void trackRichEvent(string eventName, Dictionary<string, string> values)
    {
        EngineHost.Print("[AppsFlyer] event " + eventName);
    }
}

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LogEvent(string category, string action, string label, long value)
    {
        EngineHost.Print("[Analytics] event " + category + " / " + action + " / " + label + " " + value);
    }

    public void LogScreen(string title) { EngineHost.Print("[Analytics] screen " + title); }
}

public class ADManager : MonoBehaviour
{
    public static ADManager Instance;

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void ShowInterstitialAd() { EngineHost.Print("[Ads] interstitial shown"); }

    public void ShowRewardedVideo(Action onWatched)
    {
        EngineHost.Print("[Ads] rewarded video watched");
        onWatched();
    }
}

namespace Facebook.Unity
{
    /// <summary>
    /// The class is empty here, while the Facebook SDK's static FB class carries members such as
    /// Init and event logging.
    /// </summary>
    internal static class FB { }
}
