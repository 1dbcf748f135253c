using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// Full-screen blackout made by growing a RectTransform's size delta; only the height is tweened,
/// width stays at zero.
/// </summary>
public class BlackOut : MonoBehaviour
{
    public static BlackOut Instance;

    [SerializeField] RectTransform blackOut;
    [SerializeField] RectTransform myCanvasRect;

    /// <summary>
    /// True from the moment the blackout starts growing until the shrink tween completes.
    /// </summary>
    public bool blackOutOver;

    private void Awake()
    {
        Instance = this;
    }

    public void BlackOutOn()
    {
        blackOutOver = true;
        // A shrink still running from BlackOutOff is killed, so its completion cannot clear the flag.
        blackOut.DOKill();
        // Height is 1.2 times the canvas height so the cover overruns the screen edges;
        // SetUpdate(true) keeps it running while time scale is zero.
        blackOut.DOSizeDelta(new Vector2(0, myCanvasRect.sizeDelta.y * 1.2f), 0.8f).SetUpdate(true);
    }

    public void BlackOutOff()
    {
        // The flag clears only in OnComplete, so callers polling it see the blackout as active for
        // the whole 0.8 s shrink.
        blackOut.DOSizeDelta(new Vector2(0, 0), 0.8f).SetUpdate(true).OnComplete(() =>
        {
            blackOutOver = false;
        });
    }

}
