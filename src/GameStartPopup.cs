using UnityEngine;

public class GameStartPopup : MonoBehaviour
{
    public void Close()
    {
        gameObject.SetActive(false);
    }

    // Stage s starts at wave s * 10 + 1, and BuildingManager clears stage s when the boss of wave
    // s * 10 falls, so stage 0 and the tutorial (-1) are always open.
    public void SelectStage(int stage)
    {
        if (stage > 0 && !PlayerInfo.Instance.IsClearStage(stage))
        {
            AudioManager.PlayButtonClick();
            Debug.Log("Stage " + stage + " is locked");
            return;
        }

        PlayerInfo.Instance.selectStageNum = stage;
        UIMainManager.Instance.GoGameScene();
    }
}
