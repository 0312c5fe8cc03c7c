// Stand-in for TextMeshPro: texts keep their string, colour and font style.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public enum FontStyles { Normal = 0, Bold = 1, Italic = 2, Strikethrough = 64 }

    public class TMP_Text : Graphic
    {
        public string text { get; set; } = "";
        public FontStyles fontStyle { get; set; }
    }

    public class TextMeshProUGUI : TMP_Text { }

    /// <summary>
    /// Derives from Behaviour here; TextMeshPro's input field is a Selectable.
    /// </summary>
    public class TMP_InputField : Behaviour
    {
        public string text { get; set; } = "";
    }

    public class TMP_Dropdown : Behaviour
    {
        public int value { get; set; }
    }
}
