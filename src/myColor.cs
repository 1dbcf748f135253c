using UnityEngine;

public static class myColor
{
    /// <summary> The colour at ratio 0..1 along the array, blending neighbouring entries. </summary>
    public static Color LerpArray(float ratio, Color[] colors)
    {
        if (colors.Length < 2)
            return colors[0];
        float pos = Mathf.Clamp01(ratio) * (colors.Length - 1);
        int i = Mathf.Min(Mathf.FloorToInt(pos), colors.Length - 2);
        return Color.Lerp(colors[i], colors[i + 1], pos - i);
    }
}
