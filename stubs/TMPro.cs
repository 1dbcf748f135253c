// Stand-in for TextMesh Pro: TextMeshProUGUI with text, color, a colour gradient preset and a font material.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_ColorGradient : Object
    {
        public Color bottomLeft = Color.white, bottomRight = Color.white;
    }

    public class TMP_Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public TMP_ColorGradient colorGradientPreset { get; set; } = new TMP_ColorGradient();
        public Material fontMaterial { get; set; } = new Material();
    }

    public class TextMeshProUGUI : TMP_Text { }
}
