/*
 * Toggles a handle between an up and a down anchor and reports the new state through the callback
 * given to InitUI.
 */
using System;
using UnityEngine;

public class PopPushBtn : MonoBehaviour
{
    [SerializeField]
    private Transform m_UpPos;

    [SerializeField]
    private Transform m_DonwPos;

    [SerializeField]
    private Transform m_Handle;

    private bool m_IsOpen;

    public bool IsOpen
    {
        get { return m_IsOpen; }
    }

    private System.Action<bool> m_ToShowAction;

    public void InitUI(bool open, Action<bool> toShowAction)
    {
        m_ToShowAction = toShowAction;
        m_IsOpen = open;
        ShowCards(m_IsOpen);
    }

    public void OnClickPop()
    {
        m_IsOpen = !m_IsOpen;
        ShowCards(m_IsOpen);
    }

    /// <summary>
    /// Opening tweens the handle to the up position with a 0.5 s spring, and sets the rotation and
    /// calls back true only when the tween completes. Closing stops any tween, snaps to the down
    /// pose at once and calls back false right away.
    /// </summary>
    private void ShowCards(bool toShow)
    {
        if (toShow)
        {
            TweenPosition.Tween(
                m_Handle.gameObject,
                m_UpPos.localPosition,
                true,
                EaseType.Spring,
                LoopType.None,
                0.5f,
                () =>
                {
                    m_Handle.localRotation = m_UpPos.localRotation;
                    if (m_ToShowAction != null)
                    {
                        m_ToShowAction(true);
                    }
                }
                );
        }
        else
        {
            TweenPosition.Deactive(m_Handle.gameObject);
            m_Handle.localPosition = m_DonwPos.localPosition;
            m_Handle.localRotation = m_DonwPos.localRotation;
            if (m_ToShowAction != null)
            {
                m_ToShowAction(false);
            }
        }
    }
}
