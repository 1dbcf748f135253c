/*
 * Floating damage number: SetDamage writes the value via ToStringN0 and SetColor tints it, and
 * each returns this so the calls chain.
 */
using UnityEngine;

using UnityEngine.UI;

using UnityEngine.Events;

using UnityEngine.EventSystems;

using DG.Tweening;
using TMPro;

public class DamageText : MonoBehaviour
{
    [SerializeField] Text myText;
    [SerializeField] TextMeshProUGUI myTextPro;

    private void Awake()
    {
        // The serialized text is replaced by the first TextMeshProUGUI found on this object or its
        // children.
        myTextPro = GetComponentInChildren<TextMeshProUGUI>();
    }

    public DamageText SetDamage(BigInteger num)
    {
        myTextPro.text = num.ToStringN0();

        return this;
    }

    /// <summary>
    /// Sets the number's colour; returns this for chaining.
    /// </summary>
    public DamageText SetColor(Color color)
    {
        myTextPro.color = color;
        return this;
    }



}
