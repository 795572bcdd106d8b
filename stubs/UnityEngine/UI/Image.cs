// The engine's plain stand-in for Image and RawImage: the sprite or texture shown, fill and native size.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        [SerializeField] Sprite m_Sprite;
        float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public Type type;
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        /// <summary>
        /// Unity divides by pixelsPerUnit (sliced or tiled: border size); this stub does neither.
        /// </summary>
        public float preferredWidth { get { return sprite == null ? 0 : sprite.rect.width; } }
        public float preferredHeight { get { return sprite == null ? 0 : sprite.rect.height; } }
        public void SetNativeSize() { if (sprite != null) rectTransform.sizeDelta = new Vector2(preferredWidth, preferredHeight); }
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture;
    }
}
