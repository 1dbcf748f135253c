/*
 * Serializable outline and owned-fill colours that a costume slot hands to the buy popup.
 */
using System;
using UnityEngine;

[Serializable]
public class SlotColor
{
    public Color outlineColor;
    public Color insideHaveColor;
}
