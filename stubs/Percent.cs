// Stand-in for the publisher's Percent SDK: cross-promotion data read from the file named by CROSSPROMOTION_DATA, tracker, game id, UUID.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

namespace Percent
{
    public class CrossPromotion : MonoBehaviour
    {
        public static CrossPromotion instance;
        public event Action<string> onLoadData;

        void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start() { StartCoroutine(LoadData()); }

        IEnumerator LoadData()
        {
            yield return new WaitForSecondsRealtime(1);
            string file = Environment.GetEnvironmentVariable("CROSSPROMOTION_DATA");
            if (!string.IsNullOrEmpty(file) && File.Exists(file) && onLoadData != null)
                onLoadData(File.ReadAllText(file));
        }

        public static void addShowAdsToQueue() { EngineHost.Print("[CrossPromotion] ads queued"); }
        public static void showPrivacyWindow(bool show) { EngineHost.Print("[CrossPromotion] privacy window " + show); }
    }

    public static class Config { public const int GAME_ID = 0; }

    public static class UUIDLoader
    {
        public static bool hasUUID() => false;
        public static string tryGetUUID() => string.Empty;
    }
}

namespace Percent.Event
{
    public class PercentTracker : MonoBehaviour { }
}

namespace Percent.Constants
{
    internal static class Keys { }
}
