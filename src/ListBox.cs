/*
 * Grows and shrinks a masked box on click or when IsUnfloded is set. Start stores the mask's
 * starting sizeDelta as the closed size and extends one axis by m_MaxLength for the open size.
 * Opening tweens over m_Duration, while closing stops the tween and snaps back.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ListBox : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    Mask m_BoxMask = null;

    [SerializeField]
    EaseType m_EaseType;

    [SerializeField]
    bool m_Horizontal = false;

    [SerializeField]
    float m_MaxLength = 0.0f;

    [SerializeField]
    float m_Duration = 0.0f;


    /// <summary>
    /// Both sizes are set in Start, so they stay zero vectors until then.
    /// </summary>
    Vector2 m_MinSize = Vector2.zero;

    Vector2 m_MaxSize = Vector2.zero;



    bool m_bIsUnfolded = false;

    public bool IsUnfloded
    {
        get
        {
            return m_bIsUnfolded;
        }
        set
        {
            if(m_bIsUnfolded != value)
            {
                m_bIsUnfolded = value;
                if (m_bIsUnfolded)
                    UnfoldBox();
                else
                    RetractBox();
            }
        }
    }

    void Start()
    {
        m_MinSize = m_BoxMask.rectTransform.sizeDelta;
        m_MaxSize = m_BoxMask.rectTransform.sizeDelta;
        // For example, a 200x40 mask with m_MaxLength 100 opens to 300x40 horizontally or 200x140
        // vertically.
        if(m_Horizontal)
        {
            m_MaxSize.x += m_MaxLength;
        }
        else
        {
            m_MaxSize.y += m_MaxLength;
        }
    }

    void OnDisable()
    {
        TweenSize.Deactive(m_BoxMask.gameObject);
        m_BoxMask.rectTransform.sizeDelta = m_MinSize;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (m_bIsUnfolded)
            RetractBox();
        else
            UnfoldBox();

        // The flag flips after the action, giving the same result as the setter without its change
        // check.
        m_bIsUnfolded = !m_bIsUnfolded;
    }

    void UnfoldBox()
    {
        TweenSize.Tween(m_BoxMask.gameObject, m_MaxSize, m_EaseType, LoopType.None, m_Duration);
    }

    void RetractBox()
    {
        TweenSize.Deactive(m_BoxMask.gameObject);
        m_BoxMask.rectTransform.sizeDelta = m_MinSize;
    }
}
