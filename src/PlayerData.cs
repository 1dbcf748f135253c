using System.Collections.Generic;

public class PlayerData
{
    public int coin;
    public int crystal;
    public int myBestWave;
    public bool isSoundOn = true;
    public bool isMusicOn = true;
    public bool isShowTutorials;
    public bool isShowSecondTutorialsGoShop;
    public bool isShowSecondTutorialsGacha;
    public bool isShowSecondTutorialsGoInventory;
    public bool isShowSecondTutorialsUpgrade;
    public bool isDoubleCoin;
    public bool isRemoveADS;
    public bool gameClear;
    public int gamePlayCount;
    public bool watchedRateUs;

    public List<int> clearStages = new List<int>();
    public Dictionary<string, int> costumeADCounts = new Dictionary<string, int>();
    public List<string> haveCostumes = new List<string>();
    // Selected costume key per ECostumeType; null means the type's default costume.
    public string[] selectCostumes = new string[5];
    public List<EStorePack> buyPacks = new List<EStorePack>();
    public List<EPet> pets = new List<EPet>();
    // DateTime ticks when each ERewardVideo reward was last taken; 0 = never.
    public long[] rewardVideoTimes = new long[3];
}
