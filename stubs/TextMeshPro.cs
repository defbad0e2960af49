// Stand-in for the TextMeshPro package: text components keep their text, colour and alpha.
namespace TMPro
{
    using UnityEngine;

    public abstract class TMP_Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;

        public float alpha { get => color.a; set => color = new Color(color.r, color.g, color.b, value); }
    }

    public sealed class TextMeshProUGUI : TMP_Text { }

    public sealed class TextMeshPro : TMP_Text { }
}
