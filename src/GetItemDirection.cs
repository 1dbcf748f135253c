using System.Collections;
using UnityEngine;

public class GetItemDirection : MonoBehaviour
{
    [SerializeField]
    GameObject coinEffect;
    [SerializeField]
    GameObject diamondEffect;

    public void GetCoin()
    {
        StartCoroutine(Show(coinEffect));
    }

    public void GetDiamond()
    {
        StartCoroutine(Show(diamondEffect));
    }

    // Realtime, so the effect also ends while the game is paused.
    IEnumerator Show(GameObject effect)
    {
        effect.SetActive(true);
        yield return new WaitForSecondsRealtime(1f);
        effect.SetActive(false);
    }
}
