/*
 * Shows a gained coin amount as a plus sign with thousands separators, then destroys itself after
 * one second.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinText : MonoBehaviour
{
    public void SetCoin(int coin)
    {
        GetComponentInChildren<Text>().text = "+" + coin.ToString("N0");
        Destroy(gameObject, 1f);
    }
}
