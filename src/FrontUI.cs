/*
 * A persistent singleton loading overlay. It turns the loading screens on and off. It can also run
 * a callback after a delay counted in unscaled real time, so the wait still ends while
 * Time.timeScale is 0.
 */
using System;
using System.Collections;
using UnityEngine;

public class FrontUI : MonoBehaviour
{
    public static FrontUI Instance;

    [SerializeField] GameObject loadingObj;
    [SerializeField] GameObject gameStartLoadingObj;

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadingOn()
    {
        loadingObj.SetActive(true);
    }

    public void LoadingOn(Action action, float delay)
    {
        LoadingOn();
        // Only the callback runs after the delay; nothing here turns the overlay off again.
        StartCoroutine(CallAfter(action, delay));
    }

    IEnumerator CallAfter(Action action, float delay)
    {
        yield return new WaitForSecondsRealtime(delay);
        action();
    }

    public void LoadingOff()
    {
        loadingObj.SetActive(false);
    }

    public void GameStartLoadingOff()
    {
        gameStartLoadingObj.SetActive(false);
    }
}
