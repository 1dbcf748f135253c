/*
 * Runs the waves of falling blocks the player breaks, through a single scene instance reached by
 * the static Instance. Awake sets the starting wave from the chosen stage and picks the
 * background. SpawnStart then starts either the stage spawn coroutine or the tutorial coroutine
 * (selectStageNum -1). After that, the next spawn starts only when RemoveBuilding empties
 * spawnBuildingList. For each spawn, SpawnBuilding reads the last digit of BUILDINGLEVEL: 0 means
 * a stage change or a boss, and other digits raise the level after every fourth group, may drop a
 * bonus box, or spawn a normal or special field from selectStageInfo.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BuildingManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so other scripts must not use it before this object has woken.
    /// </summary>
    public static BuildingManager Instance;

    //Not Boss Spawn Height
    const float spawnHeight = 16f;

    /// <summary>
    /// Every block, box or boss still alive; the next spawn waits until this list is empty.
    /// </summary>
    public List<Building> spawnBuildingList = new List<Building>();

    //현재 화면느 ㄴ블럭을 몇 갱신했는가
    int breakBuildingCount; //limit 0 ~ 3

    /// <summary>
    /// SpawnBuilding does nothing until this is false.
    /// </summary>
    public bool buildingSpawnPause;

    public StageInfo selectStageInfo { get; set; }

    [SerializeField]
    GameObject[] backGroundObjs;
    /// <summary>
    /// Index of the one active entry in backGroundObjs; IsLast and NextBackGround read and advance
    /// it.
    /// </summary>
    int selectBackGroundNum = 0;

    [SerializeField]
    GameObject tutorialBuildingSrc;
    /// <summary>
    /// Counts tutorial spawn calls: 1 uses panels 01/02, 2 uses panels 03/04, and 3 ends the
    /// tutorial without spawning.
    /// </summary>
    int tutorialBuildingSpawnNum;
    [SerializeField]
    GameObject tutorial01;
    [SerializeField]
    GameObject tutorial02;
    [SerializeField]
    GameObject tutorial03;
    [SerializeField]
    GameObject tutorial04;

    [SerializeField]
    GameObject tutorialCompletePopup;

    /// <summary>
    /// The last digit 1 to 9 is a regular wave and 0 is the boss wave of stage BUILDINGLEVEL / 10;
    /// for example 23 is wave 3 of stage 2.
    /// </summary>
    public int BUILDINGLEVEL { get; private set; }

    public int BuildingMaxLevel { get; set; }

    /// <summary>
    /// Float casts avoid integer division: level 21 of 60 gives 0.35.
    /// </summary>
    public float BuildingRatio            { get { return (float)BUILDINGLEVEL / (float)BuildingMaxLevel; } }
    public BigInteger BUILDINGHP
    {
        get
        {
            BigInteger hp = 1;
            // Doubles once for each level above 1, giving 2^(level-1): level 1 skips the loop and
            // gives 1, level 4 runs with j = 1, 2, 3 and gives 8; levels of 0 or below also give
            // 1.
            for (int i = BUILDINGLEVEL, j = 1; j < i; j++)
            {
                hp *= 2;
            }
            return hp;
        }
    }

    bool tutorial01Progress;
    bool tutorial02Progress;
    bool tutorial03Progress;
    bool tutorial04Progress;

    /// <summary>
    /// Level-ups since the last bonus box; it raises the box chance in SpawnBuilding.
    /// </summary>
    int wavePlusCount;

    [SerializeField]
    GameObject itemSrc;

    /// <summary>
    /// Stage n starts at wave n*10+1, so stage 2 starts at 21, and the best wave is saved if this
    /// beats it. The background index is clamped, so -1 (tutorial) shows background 0 and an index
    /// that is too large shows the last one.
    /// </summary>
    private void Awake()
	{
        Instance = this;

        //현재 스테이지에 맞게 초기화
        //초 스테이지 -> 1
        if (PlayerInfo.Instance.selectStageNum != -1)
        {
            //뒤로가기 = 스테이지 시작과 같음
            SetBuildingLevel(PlayerInfo.Instance.selectStageNum * 10 + 1);

            if(PlayerInfo.Instance.myData.myBestWave < BUILDINGLEVEL)
            {
                PlayerInfo.Instance.myData.myBestWave = BUILDINGLEVEL;
                PlayerInfo.Instance.SaveData();

                //첫 시작 -> B wave 진입시 
                GoogleAnalyticsV3.instance.LogEvent("진행도", "진행도", string.Format("First Start Wave {0}", BUILDINGLEVEL), 1);
            }
        }
        else
            SetBuildingLevel(1);

        foreach(var backObj in backGroundObjs)
            backObj.SetActive(false);
        selectBackGroundNum = Mathf.Clamp(PlayerInfo.Instance.selectStageNum, 0, backGroundObjs.Length - 1);
        backGroundObjs[selectBackGroundNum].SetActive(true);
    }

    /// <summary>
    /// At a wave ending in 0, SpawnBuilding uses this to choose between game clear and moving on to
    /// the next stage.
    /// </summary>
    bool IsLast()
    {
        if (selectBackGroundNum + 1 == backGroundObjs.Length)
            return true;

        return false;
    }

    /// <summary>
    /// Returns false and changes nothing when already on the last background. Reaching the last one
    /// cross-fades the music, but only if music is on.
    /// </summary>
    bool NextBackGround()
    {
        if (selectBackGroundNum + 1 >= backGroundObjs.Length)
            return false;

        backGroundObjs[selectBackGroundNum].SetActive(false);
        backGroundObjs[++selectBackGroundNum].SetActive(true);
        if (selectBackGroundNum == backGroundObjs.Length - 1 && PlayerInfo.Instance.myData.isMusicOn)
            BGMManager.Instance.CrossFadeBGM("Hollywood_Traffic_Jam", 0.2f);

        Debug.Log(selectBackGroundNum + "번째 맵 오픈");
        return true;
    }

    /// <summary>
    /// Resets the maximum to 60 each time, so progress is level / 60.
    /// </summary>
    public void SetBuildingLevel(int startLevel)
    {
        BUILDINGLEVEL = startLevel;
        BuildingMaxLevel = 60;
        UIGameManager.Instance.SetWaveNum(BUILDINGLEVEL);
        UIGameManager.Instance.SetGameProgress((float)BUILDINGLEVEL / (float)BuildingMaxLevel);
        UIGameManager.Instance.KillIconRefresh();
    }

	/// <summary>
	/// Does the same UI refresh as SetBuildingLevel and records a new best wave; nothing here stops
	/// the level at BuildingMaxLevel.
	/// </summary>
	void BuildingLevelUp()
    {
        BUILDINGLEVEL++;

        if (PlayerInfo.Instance.myData.myBestWave < BUILDINGLEVEL)
        {
            PlayerInfo.Instance.myData.myBestWave = BUILDINGLEVEL;
            PlayerInfo.Instance.SaveData();

            GoogleAnalyticsV3.instance.LogEvent("진행도", "진행도", string.Format("First Start Wave {0}", BUILDINGLEVEL), 1);
        }

        UIGameManager.Instance.SetWaveNum(BUILDINGLEVEL);
        UIGameManager.Instance.SetGameProgress((float)BUILDINGLEVEL / (float)BuildingMaxLevel);
        UIGameManager.Instance.KillIconRefresh();
    }

    /// <summary>
    /// Starts only the first spawn; RemoveBuilding starts every later one.
    /// </summary>
    public void SpawnStart()
    {
        if (PlayerInfo.Instance.selectStageNum != -1)
            StartCoroutine(SpawnBuilding());
        else
            StartCoroutine(SpawnTutorialBuilding());
    }

    /// <summary>
    /// Starts again each time the list empties. Each pass drops one block, freezes time while a
    /// panel waits for its progress flag, unfreezes, then shows a second panel. The third call
    /// restores time and stops.
    /// </summary>
    IEnumerator SpawnTutorialBuilding()
    {
        Debug.LogError("--T1--");
        tutorialBuildingSpawnNum++;
        if (tutorialBuildingSpawnNum >= 3)
        {
            Time.timeScale = 1f;
            yield break;
        }

        GameObject block = Instantiate(tutorialBuildingSrc, PlayerController.Instance.transform.position + Vector3.up * spawnHeight, Quaternion.identity);
        Building build = block.GetComponent<Building>();
        AddBuilding(build);

        // The two blocks stop for the lesson at different heights, 6 for the first and -1 for the
        // second.
        if (tutorialBuildingSpawnNum == 1)
            yield return new WaitUntil(() => build.transform.position.y <= 6f);
        else
            yield return new WaitUntil(() => build.transform.position.y <= -1f);

        Time.timeScale = 0;

        if (tutorialBuildingSpawnNum == 1)
            tutorial01.SetActive(true);
        else
            tutorial03.SetActive(true);

        // WaitUntil is still checked while timeScale is 0, so these waits end as soon as the
        // matching Tutorial0xProgress method sets the flag. The flags are never reset.
        if (tutorialBuildingSpawnNum == 1)
            yield return new WaitUntil(() => tutorial01Progress);
        else
            yield return new WaitUntil(() => tutorial03Progress);

        if (tutorialBuildingSpawnNum == 1)
            tutorial01.SetActive(false);
        else
            tutorial03.SetActive(false);

        // Time has to run again here, because the scaled WaitForSeconds below would never finish
        // at timeScale 0.
        Time.timeScale = 1;

        //돌아오는 타이밍 중요
        if(tutorialBuildingSpawnNum == 1)
            yield return new WaitForSeconds(0.3f);
        else
            yield return new WaitForSeconds(1f);

        Time.timeScale = 0;

        if (tutorialBuildingSpawnNum == 1)
            tutorial02.SetActive(true);
        else
            tutorial04.SetActive(true);

        if (tutorialBuildingSpawnNum == 1)
            yield return new WaitUntil(() => tutorial02Progress);
        else
            yield return new WaitUntil(() => tutorial04Progress);

        if (tutorialBuildingSpawnNum == 1)
        {
            tutorial02.SetActive(false);
            Time.timeScale = 1;
            yield return null;
        }
        else
        {
            tutorial04.SetActive(false);
            // This scaled wait runs with timeScale 0, as it was set before the fourth panel.
            yield return new WaitForSeconds(0.8f);

            //튜토리얼 끝 됐다 보상 최고 
            tutorialCompletePopup.SetActive(true);
            UIGameManager.Instance.getItemDirectionManager.GetCoin();
            PlayerInfo.Instance.AddCoin(2000, true, 1.6f, 0.6f);
            PlayerInfo.Instance.AddDiamond(1000, true, 1.6f, 0.6f);

            PlayerInfo.Instance.myData.isShowTutorials = true;
            PlayerInfo.Instance.myData.isShowSecondTutorialsGoShop = true;
            PlayerInfo.Instance.SaveData();

            // Holds the coroutine open for good after the reward, so the tutorial never spawns
            // again.
            while (true)
                yield return null;
        }
    }

    public void Tutorial01Progress() { tutorial01Progress = true; }
    public void Tutorial02Progress() { tutorial02Progress = true; }
    public void Tutorial03Progress() { tutorial03Progress = true; }
    public void Tutorial04Progress() { tutorial04Progress = true; }
    
    /// <summary>
    /// Example: at level 15 breakBuildingCount rises, and on every fourth such call the level goes
    /// up. At level 20, if this is not the last background, the stage is cleared, the player is
    /// carried to the next background, and the level becomes 21.
    /// </summary>
    IEnumerator SpawnBuilding()
    {
        //Pause가 꺼질때 까지 일단 대기
        yield return new WaitUntil(()=> !buildingSpawnPause);

        //다음 스테이지 진행?
        int currentNum = (BUILDINGLEVEL % 10);
        int currentStage = BUILDINGLEVEL / 10;

        if (currentNum == 0)
        {
            //마지막 보스가 아닐때
            if (!IsLast())
            {
                if (!PlayerInfo.Instance.IsClearStage(currentStage))
                {
                    PlayerInfo.Instance.ClearStage(currentStage);
                    Startup.Instance.SendEvent("Stage_stage"+ currentStage);
                }
                SocialPlatformManager.Instance.WaveClearAchievementCheck(currentStage);

                // Touch stays blocked and the camera stays paused until the player lands again
                // after the drop below.
                UIGameManager.Instance.TouchBlockOn();
                yield return new WaitUntil(() => !PlayerController.Instance.character.isJump);
                CameraFollow.Instance.isPause = true;

                // Realtime waits keep these timings independent of Time.timeScale.
                yield return new WaitForSecondsRealtime(0.6f);
                UIGameManager.Instance.JumpReady();
                yield return new WaitForSecondsRealtime(0.6f);
                UIGameManager.Instance.Jump();
                yield return new WaitForSecondsRealtime(0.8f);
                FrontUI.Instance.LoadingOn();
                // The player is made kinematic and stopped before the teleport to (0, 17, 0), so
                // physics cannot move them while the loading screen covers the background change.
                PlayerController.Instance.character.rigidbody2D.isKinematic = true;

                PlayerController.Instance.character.rigidbody2D.velocity = Vector3.zero;
                PlayerController.Instance.transform.position = new Vector3(0, 17, 0);
                PlayerController.Instance.character.collider2D.isTrigger = false;
                PlayerController.Instance.character.InAir();
                yield return new WaitForSecondsRealtime(0.4f);
                NextBackGround();

                FrontUI.Instance.LoadingOff();
                yield return new WaitForSeconds(0.6f);

                PlayerController.Instance.character.rigidbody2D.isKinematic = false;

                // The player is released falling at 20 units, and the wait below ends control lock
                // once they land.
                PlayerController.Instance.character.rigidbody2D.velocity = Vector3.down * 20f;

                UIGameManager.Instance.StageMessage();

                yield return new WaitUntil(() => !PlayerController.Instance.character.isJump);
                CameraFollow.Instance.isPause = false;
                UIGameManager.Instance.TouchBlockOff();
                BuildingLevelUp();
            }
            else
            {
                // This is the last background, so no level-up follows and no spawn is made.
                SocialPlatformManager.Instance.WaveClearAchievementCheck(currentStage);  //Achievement 1~6 

                yield return new WaitUntil(() => !PlayerController.Instance.character.isJump);
                UIGameManager.Instance.GameClear();
                Debug.Log("모든 보스를 죽였다 게임 클리어~~");
                yield break;
            }
        }
        else
        {
            breakBuildingCount++;

            // Raises the level once for every four emptied lists on regular waves; when that
            // reaches a digit 0, the boss spawns below.
            if (breakBuildingCount % 4 == 0)
            {
                breakBuildingCount = 0;
                BuildingLevelUp(); //보직 상승
                wavePlusCount++;
            }
        }

        //여기서 보석상자 소환
        float chance = 0;

        // Up to two level-ups leave the chance at 0; 3 gives 35, 4 gives 45 and 5 gives 55.
        if(wavePlusCount > 2)
        {
            //3번째 부터 35, 이후 10씩 증가
            chance = 25 + ((wavePlusCount - 2) * 10);
        }

        // Read again because the level may have just gone up above.
        currentNum = (BUILDINGLEVEL % 10);
        currentStage = BUILDINGLEVEL / 10;
        // This draw chooses normal or special later on; the bonus check makes its own separate
        // draw.
        float rand = Random.Range(0f, 100f);

        // No box on boss waves. A box replaces the normal spawn, and because the box is tracked,
        // clearing it starts the next spawn.
        if (currentNum != 0 && Random.Range(0f, 100f) < chance)
        {
            wavePlusCount = 0;
            SpawnBonusBox();
            yield break;
        }

        // A draw of 65 or less gives the normal field, so about 65 percent.
        float bossNormalRule = 65f;

        currentNum = (BUILDINGLEVEL % 10);

        //Select Stage 
        if (0 < currentNum && currentNum <= 3)
        {
            //65퍼센트 확률로 Nomral 필드 , 35퍼센트 확률로 Special Field
            if (rand <= bossNormalRule)
                selectStageInfo.SpawnFirstNormal();
            else
                selectStageInfo.SpawnFirstSpecial();
        }
        else if (3 < currentNum && currentNum <= 6)
        {
            if (rand <= bossNormalRule)
                selectStageInfo.SpawnSecondNormal();
            else
                selectStageInfo.SpawnSecondSpecial();
        }
        else if (6 < currentNum && currentNum <= 9)
        {
            if (rand <= bossNormalRule)
                selectStageInfo.SpawnThirdNormal();
            else
                selectStageInfo.SpawnThirdSpecial();
        }
        else if (currentNum == 0)
        {
            // Runs as its own coroutine so the boss can wait for the player's fall without holding
            // this one.
            StartCoroutine(SpawnBossCorutine());
        }
    }

    /// <summary>
    /// Waits for the player to drop to -2.9, shows the boss message, waits 0.8 real seconds, then
    /// spawns the boss.
    /// </summary>
    IEnumerator SpawnBossCorutine()
    {
        //플레이어가 대략 -3 이하로떨어지면 시작해야 자연스러움

        Debug.Log("Waiting~");

        yield return new WaitUntil(() => PlayerController.Instance.transform.position.y <= -2.9f);

        UIGameManager.Instance.BossMessage();

        yield return new WaitForSecondsRealtime(0.8f);

        selectStageInfo.SpawnBoss();
    }

    void SpawnBonusBox()
    {
        // Spawned spawnHeight above the player, like the tutorial block, and tracked so that
        // clearing it starts the next spawn.
        GameObject block = Instantiate(itemSrc, PlayerController.Instance.transform.position + Vector3.up * spawnHeight, Quaternion.identity);
        Building build = block.GetComponent<Building>();
        AddBuilding(build);
    }

    //건물들이 보스가 다 터지고, 건물이 다 터졌을때(보스도 배열에 포함되어 있음) 이니깐 체크 조건만 건물이 없을때로 
    public void RemoveBuilding(Building building)
    {
        // Objects not in the list are ignored, so removing the same one twice cannot start a
        // second spawn.
        if (spawnBuildingList.Contains(building))
        {
            spawnBuildingList.Remove(building);

			if (spawnBuildingList.Count <= 0)
			{
                //Building Spawn
                if (PlayerInfo.Instance.selectStageNum != -1)
                    StartCoroutine(SpawnBuilding());
                else
                    StartCoroutine(SpawnTutorialBuilding());
                
                UIGameManager.Instance.FloorSetActive(false);
            }
		}
    }

    //보스는 죽어도 List에서 제거하면 안됨 , 보스는 죽어도 제거하면 안되며, 스테이지가 강제로 넘어갈 수 있기 때문에 클리어여부조차 불확실함
    //클리어는 건물이 다 터져야함
    public void AddBuilding(Building building)
    {
        // Skipping duplicates keeps one removal per object enough to empty the list.
        if (!spawnBuildingList.Contains(building))
        {
            spawnBuildingList.Add(building);
        }
    }

    //가장 가까운 블럭인지 비교 , TopBlock인지가 아니라 OnlyPlayer에 bullet만 적용
    public bool IsBetterNearBuilding(Building building)
    {
        //에러 방지
		if(spawnBuildingList.Count == 1 && spawnBuildingList.Contains(building))
		{
            // With one tracked object this returns true even if it is below the player.
            return true;
		}

        float dist = float.PositiveInfinity;
        Building nearBuilding = null;

        //플레이어와 붙은 블럭
        for(int i = 0; i < spawnBuildingList.Count; i++)
        {
            Vector3 offset = spawnBuildingList[i].transform.position - PlayerController.Instance.transform.position;

            // Skips objects below the player, so only objects at or above the player compete.
            if (offset.y < 0)
                continue;

            float currentDist = offset.sqrMagnitude;
            // The strict comparison lets the earliest entry win a tie. If nothing is above the
            // player, nearBuilding stays null and a tracked building gets false.
            if (currentDist < dist)
            {
                nearBuilding = spawnBuildingList[i];
                dist = currentDist;
            }
        }

        if (nearBuilding == building)
            return true;

        return false;
    }
}
