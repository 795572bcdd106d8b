/*
 * Tweens the object's scale to a pressed size on pointer down and back on pointer up, using
 * TweenScale with linear easing and no looping.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// 按钮贴图按压缩放效果
/// </summary>
public class ButtonScale : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    #region Members

    [SerializeField]
    private float m_DownDuration = 0.1f;
    [SerializeField]
    private float m_UpDuration = 0.1f;

    [SerializeField]
    private Vector2 m_DownScale = Vector2.one * 0.95f;
    [SerializeField]
    private Vector2 m_UpScale = Vector2.one;

    private Vector3 m_OriScale = Vector3.one;
    private Vector3 m_TarDownScale = Vector3.one;
    private Vector3 m_TarUpScale = Vector3.one;

    #endregion Members


    #region MonoBehaviour

    void Start()
    {
        m_OriScale = this.transform.localScale;
        // The targets scale x and y by the factors and keep z. For example, an original scale of
        // (2, 2, 1) with m_DownScale 0.95 gives (1.9, 1.9, 1). They are fixed here, so later
        // changes to the scale are not picked up.
        m_TarDownScale = new Vector3(m_DownScale.x * m_OriScale.x, m_DownScale.y * m_OriScale.y, m_OriScale.z);
        m_TarUpScale = new Vector3(m_UpScale.x * m_OriScale.x, m_UpScale.y * m_OriScale.y, m_OriScale.z);
    }

    void OnDisable()
    {
        TweenScale.Deactive(this.gameObject);
        // Restoring the scale captured in Start means a button disabled mid-press does not come
        // back shrunk.
        this.transform.localScale = m_OriScale;
    }

    #endregion MonoBehaviour


    #region Public Functions

    public void OnPointerDown(PointerEventData eventData)
    {
        TweenScale.Tween(this.gameObject, m_TarDownScale, EaseType.Linear, LoopType.None, m_DownDuration);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        TweenScale.Tween(this.gameObject, m_TarUpScale, EaseType.Linear, LoopType.None, m_UpDuration);
    }

    #endregion Public Functions
}
