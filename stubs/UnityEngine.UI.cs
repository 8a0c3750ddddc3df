// Stand-in for Unity's UI module (UnityEngine.UI): images on a canvas that hold their sprite, colour and
// fill, and the canvas scaler.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Image : Behaviour
    {
        public enum Type { Filled = 1 }
        public enum FillMethod { Horizontal }
        public enum OriginHorizontal { Left, Right }

        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Type type { get; set; }
        public FillMethod fillMethod { get; set; }
        public int fillOrigin { get; set; }
        public float fillAmount { get; set; } = 1f;
        public bool preserveAspect { get; set; }
        public bool raycastTarget { get; set; } = true;
    }

    public class CanvasScaler : Behaviour
    {
        public enum ScaleMode { ScaleWithScreenSize = 1 }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public float matchWidthOrHeight { get; set; }
    }
}
