/*
 * Plays looping background music from one persistent AudioSource kept as Instance, while
 * duplicates destroy themselves. volume is the master level, read from the source at start; fades
 * lower the source below it, and each play, pause or same-track crossfade restores it. Every
 * public play or pause first stops any running fade.
 */
using System.Collections;
using UnityEngine;

public class BGMManager : MonoBehaviour
{
    public static BGMManager Instance;

    AudioSource source;
    float volume = 1f;
    bool paused;
    string current;

    public float masterVolume
    {
        get { return volume; }
        set
        {
            volume = value;
            source.volume = value;
        }
    }

    void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        source = GetComponent<AudioSource>();
        source.loop = true;
        volume = source.volume;
    }

    public void PlayBGM(string name)
    {
        StopAllCoroutines();
        Play(name);
    }

    // Fades the playing track out over time, then starts the new one at full volume.
    public void CrossFadeBGM(string name, float time)
    {
        StopAllCoroutines();
        // Asking for the track already playing only restores the volume a cut-off fade may have
        // lowered.
        if (name == current && source.isPlaying)
        {
            source.volume = volume;
            return;
        }
        if (!source.isPlaying || time <= 0)
            Play(name);
        else
            StartCoroutine(FadeTo(name, time));
    }

    IEnumerator FadeTo(string name, float time)
    {
        // Unscaled time keeps the fade running while Time.timeScale is 0; with time 2, at t 0.5
        // the volume is three quarters of master.
        for (float t = 0; t < time; t += Time.unscaledDeltaTime)
        {
            source.volume = volume * (1 - t / time);
            yield return null;
        }
        Play(name);
    }

    void Play(string name)
    {
        current = name;
        paused = false;
        source.clip = Resources.Load<AudioClip>("Sound/" + name);
        source.volume = volume;
        source.Play();
    }

    public void PauseBGM()
    {
        StopAllCoroutines();
        source.volume = volume;
        if (source.isPlaying)
        {
            source.Pause();
            paused = true;
        }
    }

    public bool UnPauseBGM()
    {
        // True only when PauseBGM actually paused a playing track.
        if (!paused)
            return false;
        paused = false;
        source.UnPause();
        return true;
    }
}
