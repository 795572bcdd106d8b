// The engine's plain stand-in for Graphic and MaskableGraphic: colour, material and the rect, nothing drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        /// <summary>
        /// Setting the colour only stores it, where Unity also marks the graphic to be rebuilt.
        /// </summary>
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
        static Material s_DefaultMaterial;
        public static Material defaultGraphicMaterial { get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material(null) { name = "Default UI Material" }); } }
        public virtual Material material { get { return m_Material != null ? m_Material : defaultGraphicMaterial; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform ?? gameObject.AddComponent<RectTransform>(); } }

        internal static T Child<T>(Component parent, string name) where T : Component
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            go.AddComponent<RectTransform>();
            return go.AddComponent<T>();
        }
    }

    public abstract class MaskableGraphic : Graphic { }
}
