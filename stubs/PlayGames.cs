// Stand-in for Google Play Games and Unity's Social API: the local user signs in; scores and achievement progress are kept and printed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static ISocialPlatform Active { get; set; }
        public static ILocalUser localUser => Active.localUser;
        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }
        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    internal class SavedGames { }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();
        static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        static readonly Dictionary<string, double> progress = new Dictionary<string, double>();
        // Best score per leaderboard and progress per achievement of this sign-in (cleared by Activate).
        public static IReadOnlyDictionary<string, long> Scores => scores;
        public static IReadOnlyDictionary<string, double> Progress => progress;

        public bool authenticated { get; private set; }
        public ILocalUser localUser => this;

        public static PlayGamesPlatform Activate()
        {
            scores.Clear();
            progress.Clear();
            Instance.authenticated = false;
            Social.Active = Instance;
            return Instance;
        }

        /// <summary>
        /// Signs in at once and always reports success, calling back before returning; the real
        /// Play Games sign-in runs through the device account and can fail.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            authenticated = true;
            EngineHost.Print("[PlayGames] signed in");
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            // Keeps only the highest score per board in memory, where the real client sends each
            // report to the Play Games servers.
            scores[board] = scores.TryGetValue(board, out long best) ? Math.Max(best, score) : score;
            EngineHost.Print("[PlayGames] score " + score + " reported to " + board);
            callback(true);
        }

        public void ReportProgress(string achievementID, double value, Action<bool> callback)
        {
            progress[achievementID] = value;
            EngineHost.Print("[PlayGames] achievement " + achievementID + " at " + value);
            callback(true);
        }

        /// <summary>
        /// Prints the kept entries instead of opening the native Play Games screens;
        /// ShowAchievementsUI below does the same.
        /// </summary>
        public void ShowLeaderboardUI() { Show("[Leaderboard] ", scores); }
        public void ShowAchievementsUI() { Show("[Achievements] ", progress); }

        static void Show<T>(string tag, Dictionary<string, T> kept)
        {
            if (kept.Count == 0)
                EngineHost.Print(tag + "empty");
            foreach (var pair in kept)
                EngineHost.Print(tag + pair.Key + ": " + pair.Value);
        }
    }
}
