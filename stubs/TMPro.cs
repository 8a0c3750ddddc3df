// Stand-in for TextMeshPro, the game's text renderer: text components that hold what they show.
using System;
using UnityEngine;

namespace TMPro
{
    [Flags] public enum FontStyles { Bold = 1, Italic = 2 }
    public enum TextAlignmentOptions { Left, Center, Right, BottomLeft }
    public enum TextOverflowModes { Ellipsis = 1 }

    public class TMP_Text : Behaviour
    {
        /// <summary>
        /// Setting text here only stores the string; TextMeshPro also rebuilds its mesh and layout.
        /// </summary>
        public string text { get; set; } = "";
        public float fontSize { get; set; } = 36f;
        public float fontSizeMin { get; set; }
        public float fontSizeMax { get; set; }
        public bool enableAutoSizing { get; set; }
        public FontStyles fontStyle { get; set; }
        public TextAlignmentOptions alignment { get; set; }
        public bool enableWordWrapping { get; set; } = true;
        public TextOverflowModes overflowMode { get; set; }
        public Color color { get; set; } = Color.white;
        public float outlineWidth { get; set; }
        public Color32 outlineColor { get; set; }
        public bool raycastTarget { get; set; } = true;
    }

    /// <summary>Text in the world.</summary>
    public class TextMeshPro : TMP_Text { }

    /// <summary>Text on a canvas.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class TextMeshProUGUI : TMP_Text { }
}
