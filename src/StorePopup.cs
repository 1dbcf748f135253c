/*
 * A reusable purchase popup. SetPopup fills in the title and price, stores the buy callback and
 * hides both particle effects. Buy runs that callback and closes, so SetPopup must come first for
 * buyAction to be set.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StorePopup : MonoBehaviour
{
    [SerializeField] Text titleText;
    [SerializeField] Text priceText;
    [SerializeField] GameObject particleStar;
    [SerializeField] GameObject particleBgPurple;

    Action buyAction;

    public void SetPopup(StoreInfo info, Action buy)
    {
        titleText.text = info.title;
        priceText.text = info.price;
        buyAction = buy;
        // The effects reset on each setup so one offer's particles do not carry into the next;
        // callers switch them on afterward.
        particleStar.SetActive(false);
        particleBgPurple.SetActive(false);
    }

    public void Buy()
    {
        buyAction();
        Close();
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    public void ParticleStarOn()
    {
        particleStar.SetActive(true);
    }

    public void ParticleBgPurpleOn()
    {
        particleBgPurple.SetActive(true);
    }
}
