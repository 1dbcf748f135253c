/*
 * A persistent singleton that owns the saved PlayerData and every change to it. Awake loads the
 * JSON record from ObscuredPrefs and falls back to a fresh PlayerData when the stored value is
 * missing or unreadable. Each method that changes myData writes the whole record back at once.
 * Costume ownership consults DataManager prices, and reward-video cool times count from saved
 * local-clock ticks.
 */
using System;
using System.Text.Json;
using Boomlagoon.JSON;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PlayerInfo : MonoBehaviour
{
    public static PlayerInfo Instance;

    const string SAVEKEY = "PlayerData";
    /// <summary>
    /// IncludeFields is required because PlayerData stores everything in public fields.
    /// </summary>
    static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };
    // Cool time in minutes per ERewardVideo: daily diamond, hourly gold box, 90-minute expensive box.
    static readonly int[] rewardCoolMinutes = { 24 * 60, 60, 90 };

    public PlayerData myData;
    /// <summary>
    /// Stage selection sets this before the game scene loads, with -1 for the tutorial.
    /// </summary>
    public int selectStageNum;
    /// <summary>
    /// This and howToGet are filled only by LoadExtraData.
    /// </summary>
    public string facebookURL = "";
    public bool howToGet;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);

        try
        {
            myData = JsonSerializer.Deserialize<PlayerData>(ObscuredPrefs.GetString(SAVEKEY), jsonOptions);
        }
        catch (Exception)
        {
        }
        // This covers both a thrown parse error and a deserializer result of null.
        if (myData == null)
            myData = new PlayerData();
    }

    public void SaveData()
    {
        ObscuredPrefs.SetString(SAVEKEY, JsonSerializer.Serialize(myData, jsonOptions));
    }

    /// <summary>
    /// Only show is used, to log the change. The "+0;-0" format prints 50 as "+50", -30 as "-30"
    /// and 0 as "+0".
    /// </summary>
    public void AddCoin(int amount, bool show = false, float delay = 0, float duration = 0)
    {
        myData.coin += amount;
        SaveData();
        if (show)
            Debug.Log($"coin {amount:+0;-0} -> {myData.coin}");
    }

    public void AddDiamond(int amount, bool show = false, float delay = 0, float duration = 0)
    {
        myData.crystal += amount;
        SaveData();
        if (show)
            Debug.Log($"diamond {amount:+0;-0} -> {myData.crystal}");
    }

    public bool IsClearStage(int stage)
    {
        return myData.clearStages.Contains(stage);
    }

    /// <summary>
    /// The list keeps each stage once, while the save runs either way.
    /// </summary>
    public void ClearStage(int stage)
    {
        if (!IsClearStage(stage))
            myData.clearStages.Add(stage);
        SaveData();
    }

    public void SoundOn()
    {
        myData.isSoundOn = true;
        SaveData();
    }

    public void SoundOff()
    {
        myData.isSoundOn = false;
        SaveData();
    }

    public void MusicOn()
    {
        myData.isMusicOn = true;
        SaveData();
    }

    public void MusicOff()
    {
        myData.isMusicOn = false;
        SaveData();
    }

    // Cross-promotion data: {"facebookURL": "...", "howToGet": true}
    public void LoadExtraData(string json)
    {
        // A null parse result leaves both fields as they were.
        JSONObject obj = JSONObject.Parse(json);
        if (obj == null)
            return;
        facebookURL = obj.GetString("facebookURL");
        howToGet = obj.GetBoolean("howToGet");
    }

    public int GetShowCostumeADCount(string key)
    {
        int count;
        // When the key is absent, TryGetValue leaves count at 0.
        myData.costumeADCounts.TryGetValue(key, out count);
        return count;
    }

    /// <summary>
    /// For an ad costume priced 3, the first two calls return false and the third returns true.
    /// Later calls stay true as the count keeps rising.
    /// </summary>
    public bool ShowCostumeAD(string key)
    {
        int count = GetShowCostumeADCount(key) + 1;
        myData.costumeADCounts[key] = count;
        SaveData();
        return count >= DataManager.Instance.GetCostumePrice(key);
    }

    public void BuyCostume(string key)
    {
        if (!myData.haveCostumes.Contains(key))
            myData.haveCostumes.Add(key);
        SaveData();
    }

    // Free (price 0) default costumes are owned from the start.
    public bool IsHaveCostume(string key)
    {
        return myData.haveCostumes.Contains(key) || DataManager.Instance.GetCostumePrice(key) == 0;
    }

    public void SelectCostume(ECostumeType type, string key)
    {
        // The array has one slot for each of the five ECostumeType values, indexed by enum order.
        myData.selectCostumes[(int)type] = key;
        SaveData();
    }

    public void BuyPackge(EStorePack pack)
    {
        if (!IsBuyPackge(pack))
            myData.buyPacks.Add(pack);
        SaveData();
    }

    public bool IsBuyPackge(EStorePack pack)
    {
        return myData.buyPacks.Contains(pack);
    }

    public bool IsBuyStarterPack()
    {
        return IsBuyPackge(EStorePack.STARTER);
    }

    public bool IsHavePet(EPet pet)
    {
        return myData.pets.Contains(pet);
    }

    public void AddPet(EPet pet)
    {
        if (!IsHavePet(pet))
            myData.pets.Add(pet);
        SaveData();
    }

    public void ShowAdsDiamondRewardVideo(ERewardVideo type, int value)
    {
        // This stamps local time in ticks, which starts that reward's cool-down now.
        myData.rewardVideoTimes[(int)type] = DateTime.Now.Ticks;
        SaveData();
    }

    public string GetRewardVideoLeftCoolTime(ERewardVideo type)
    {
        long taken = myData.rewardVideoTimes[(int)type];
        // A value of 0 means the reward was never taken, so it is ready.
        if (taken == 0)
            return "00:00";
        // For example, an hourly gold box taken 20 min 30 s ago leaves 39 min 30 s, shown as
        // "39:30".
        TimeSpan left = new DateTime(taken).AddMinutes(rewardCoolMinutes[(int)type]) - DateTime.Now;
        if (left <= TimeSpan.Zero)
            return "00:00";
        // The minutes are not capped at two digits, so a daily diamond just taken shows about
        // "1439:59".
        return $"{(int)left.TotalMinutes:00}:{left.Seconds:00}";
    }
}
