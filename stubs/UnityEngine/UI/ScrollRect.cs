// The engine's plain stand-in for ScrollRect: scroll state only; setting the position raises onValueChanged.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public class ScrollRectEvent : UnityEvent<Vector2> { }
        public ScrollRectEvent onValueChanged = new ScrollRectEvent();
        public bool horizontal = true, vertical = true;
        public Vector2 velocity;
        RectTransform m_Content;
        bool m_ContentSet;
        Vector2 m_NormalizedPosition = new Vector2(0f, 1f);
        Scrollbar m_HorizontalScrollbar, m_VerticalScrollbar;

        public RectTransform content
        {
            // The first read makes a Content child when content was never set, where Unity returns
            // the assigned reference, which may be null.
            get { if (!m_ContentSet) { m_ContentSet = true; m_Content = Graphic.Child<RectTransform>(this, "Content"); } return m_Content; }
            set { m_ContentSet = true; m_Content = value; }
        }
        public Scrollbar horizontalScrollbar { get { return m_HorizontalScrollbar; } set { m_HorizontalScrollbar = value; } }
        public Scrollbar verticalScrollbar { get { return m_VerticalScrollbar; } set { m_VerticalScrollbar = value; } }
        public Vector2 normalizedPosition { get { return m_NormalizedPosition; } set { if (m_NormalizedPosition == value) return; m_NormalizedPosition = value; onValueChanged.Invoke(value); } }
        public float verticalNormalizedPosition { get { return m_NormalizedPosition.y; } set { normalizedPosition = new Vector2(m_NormalizedPosition.x, value); } }
        public void StopMovement() { velocity = Vector2.zero; }

        /// <summary>
        /// The drag handlers are empty, so dragging never scrolls, where Unity moves the content.
        /// </summary>
        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData) { }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }
}
