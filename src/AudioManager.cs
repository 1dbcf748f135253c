/*
 * Keeps one persistent sound-effect player: the first instance becomes Instance and survives scene
 * loads, later ones destroy their object. Clips load from Resources under Sound by name and are
 * skipped after SFXStop.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager Instance;

    AudioSource source;
    bool sfxStopped;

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
    }

    public static void PlayButtonClick()
    {
        Instance.PlaySFX("ui_button_click");
    }

    public void PlaySFX(string name)
    {
        if (sfxStopped)
            return;
        source.PlayOneShot(Resources.Load<AudioClip>("Sound/" + name));
    }

    public void SFXStart()
    {
        sfxStopped = false;
    }

    public void SFXStop()
    {
        sfxStopped = true;
    }
}
