/*
 * Scene-level game state: it starts building spawns, toggles pause by setting Time.timeScale to 0
 * or 1, and accumulates the score, pushing each new total to the game UI.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance;

    public bool isGameOver;
    public int SCORE { get; private set; }

    bool isPause;

    void Awake()
    {
        Instance = this;
    }

    public void GameStart()
    {
        BuildingManager.Instance.SpawnStart();
    }

    /// <summary> Toggles the pause; true when the game is now paused. </summary>
    public bool GamePause()
    {
        isPause = !isPause;
        Time.timeScale = isPause ? 0f : 1f;
        return isPause;
    }

    public void AddScore(int score)
    {
        SCORE += score;
        UIGameManager.Instance.SetScore(SCORE);
    }
}
