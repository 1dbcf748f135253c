/*
 * Keeps one persistent Google Play Games manager that signs the player in at startup and reports
 * leaderboard scores and achievements. Start activates PlayGamesPlatform as the Social backend and
 * starts authentication when the local user is not signed in. Score and achievement reports are
 * sent only while the user is authenticated and are otherwise dropped. The achievement and
 * leaderboard screens trigger a sign-in instead of opening when the user is signed out.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

/// <summary>
/// 구글 지피지에서의 싱글톤 만들기.
/// </summary>
public class SocialPlatformManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies destroy themselves in Awake.
    /// </summary>
    private static SocialPlatformManager sInstance;


    public const string BEST_SCORE_LEADER_BOARD = "YOUR_LEADERBOARD_ID";

    public const string ACHIEVEMENT_WAVE10_CLEAR = "YOUR_ACHIEVEMENT_WAVE10_ID";
    public const string ACHIEVEMENT_WAVE20_CLEAR = "YOUR_ACHIEVEMENT_WAVE20_ID";
    public const string ACHIEVEMENT_WAVE30_CLEAR = "YOUR_ACHIEVEMENT_WAVE30_ID";
    public const string ACHIEVEMENT_WAVE40_CLEAR = "YOUR_ACHIEVEMENT_WAVE40_ID";

    public const string ACHIEVEMENT_LEGENDARYWEAPON = "YOUR_ACHIEVEMENT_LEGENDARYWEAPON_ID";

    private StringBuilder sb = new StringBuilder();



    public static SocialPlatformManager Instance
    {
        get { return sInstance; }
        private set { }
    }

    void Awake()
    {
        ///이미 초기화 되어있음에만 지우지 말고 초기화 시킨다.
        if(sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }            
    }

    void Start()
    {
        PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
            .Build();
        // Makes Play Games the Social backend, so the Social calls below go to Google Play Games.
        PlayGamesPlatform.Activate();

        if (!Social.localUser.authenticated)
        {
            /// 유저가 인증에 사용하는 시스템
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("GPGS Login yesyes");
                }
                else
                {
                    Debug.Log("GPGS Login nonono");
                }
            });
        }
    }


    #region SocialPlatform


    void HandleAuthenticated(bool success)
    {
        if (success)
        {
            Debug.Log("**** Handle Authenticated " + "Success" + success);
        }
        else
        {
            Debug.Log("**** Handle Authenticated " + "FAILED" + success);
        }
    }

    /// <summary>
    /// 점수를 보고합니다.
    /// </summary>
    /// <param name="score">점수</param>
    public void ScoreReport(int score)
    {
        // Calls the int overload with no decimal scaling, so the score is reported unchanged.
        LeaderBoardReport(score);
    }


    public void LeaderBoardReport(float score, int demical =0)
    {
        // r becomes 10 to the power demical; with demical 0 it stays 1.
        int r = 1;
        for (int i=0;i<demical; i++)
        {
            r *= 10;
        }
        Debug.Log("LeaderBoard Report Score: " + score);
        // Scales and rounds to a whole number because leaderboard scores are long values. Example:
        // score 3.14159 with demical 2 gives r 100 and reports 314.
        this.ReportLeaderBoardScore(BEST_SCORE_LEADER_BOARD, (long)System.Math.Round(score*r));
    }

    public void LeaderBoardReport(int score, int demical = 0)
    {
        int r = 1;
        for (int i = 0; i < demical; i++)
        {
            r *= 10;
        }
        Debug.Log("LeaderBoard Report Score: " + score);
        // Example: score 7 with demical 3 gives r 1000 and reports 7000.
        this.ReportLeaderBoardScore(BEST_SCORE_LEADER_BOARD, (long)(score * r));
    }

    public void ReportLeaderBoardScore(string leaderboardID, long score)    //점수 보고
    {
        // Scores sent while signed out are discarded without retry or log.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportScore(score, leaderboardID, (bool success) =>
            {
                if (success)
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Success****");
                }
                else
                {
                    Debug.Log("****GoogleplayService Leaderboard Report Failed****");
                }
            });
        }
    }


    /// <summary>
    /// 전설 무기 체크
    /// </summary>
    public void GetLegendaryWeapon()
    {
        // Progress 100 reports the achievement as fully complete.
        this.ReportAchievementProgress(ACHIEVEMENT_LEGENDARYWEAPON, 100);
    }


    /// <summary>
    /// 웨이브 클리어
    /// </summary>
    /// <param name="num">몇 번째 웨이브 클리어</param>
    public void WaveClearAchievementCheck(int num)
    {
        string achievement_str = string.Empty;
        // Maps the wave stage index to an achievement: 1 to wave 10, 2 to wave 20, 3 to wave 30, 4
        // to wave 40.
        switch(num)
        {
            case 1:
                achievement_str = ACHIEVEMENT_WAVE10_CLEAR;
                break;
            case 2:
                achievement_str = ACHIEVEMENT_WAVE20_CLEAR;
                break;
            case 3:
                achievement_str = ACHIEVEMENT_WAVE30_CLEAR;
                break;
            case 4:
                achievement_str = ACHIEVEMENT_WAVE40_CLEAR;
                break;
            default:
                break;
        }

        // Any other num leaves the ID empty and nothing is reported.
        if(achievement_str == string.Empty)
        {
            return;
        }

        this.ReportAchievementProgress(achievement_str, 100);
    }


    public void ReportAchievementProgress(string achievementId, double progress)
    {
        // Reports while signed out are discarded, and the callback ignores the result.
        if (Social.localUser.authenticated)
        {
            PlayGamesPlatform.Instance.ReportProgress(achievementId, progress, (bool success) =>
            {
            });
        }
    }

    void HandleAchievementReported(bool success)
    {
        if (success)
        {
            Debug.Log("**** HandleAchievementReported " + "Success" + success);
        }
        else
        {
            Debug.Log("**** HandleAchievementReported " + "FAILED" + success);
        }
    }

    void HandleProgressReported(bool success)
    {
    }

    public void ShowAchievements()
    {
        if (Social.localUser.authenticated)
        {
            Social.ShowAchievementsUI();
        }
        else
        {
            // Only signs in; the achievements screen is not opened afterwards, so the player has
            // to tap again.
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }

    public void ShowLeaderBoard()
    {
        if (Social.localUser.authenticated)
        {
            UnityEngine.Social.ShowLeaderboardUI();
        }
        else
        {
            // Only signs in; the leaderboard is not opened afterwards, so the player has to tap
            // again.
            Social.localUser.Authenticate(HandleAuthenticated);
        }
    }


    #endregion

}
