/*
 * Moves a UI entry between two positions over a duration and can fade its CanvasRenderer alpha as
 * it goes. The position is written as anchoredPosition3D or as localPosition. Update advances the
 * move only between StartMove and MoveComplete, and the completion callback is called once at the
 * end.
 */
using System;
using UnityEngine;

/// <summary>
/// 移动提示条目.
/// </summary>
public class TipItem : MonoBehaviour
{
    private Vector3 m_FromPos;
    private Vector3 m_TargetPos;
    private bool m_AnchoredPos3D;
    private float m_Duration;
    private Action m_MoveCompletedAction;
    private bool m_BeActive;
    private float m_Percent;
    private float m_RunningTime;
    private bool m_Fade;

    public void StartMove(Vector3 fromPos, Vector3 targetPos, bool anchoredPos3D, float duration, Action moveCompleted, bool fade)
    {
        m_FromPos = fromPos;
        m_TargetPos = targetPos;
        m_AnchoredPos3D = anchoredPos3D;
        m_Duration = duration;
        m_MoveCompletedAction = moveCompleted;
        m_Fade = fade;
        // Turns on per-frame advancing in Update until MoveComplete clears it.
        m_BeActive = true;
    }

    private void Reset()
    {
        m_TargetPos = Vector3.zero;
        m_AnchoredPos3D = false;
        m_Duration = 0f;
        m_BeActive = false;
        m_Percent = 0f;
        m_RunningTime = 0f;
        m_Fade = false;
    }

    private void Update()
    {
        if (m_BeActive)
        {
            if (m_Percent < 1f)
            {
                UpdatePercent();
                ApplyUpdate();
            }
            else
            {
                MoveComplete();
            }
        }
    }

    private void UpdatePercent()
    {
        m_RunningTime += Time.deltaTime;
        m_Percent = m_RunningTime / m_Duration;
    }

    private void ApplyUpdate()
    {
        Vector3 position = Vector3.zero;
        position.x = LinearEase(m_FromPos.x, m_TargetPos.x, m_Percent);
        position.y = LinearEase(m_FromPos.y, m_TargetPos.y, m_Percent);
        position.z = LinearEase(m_FromPos.z, m_TargetPos.z, m_Percent);
        if (m_AnchoredPos3D)
        {
            gameObject.GetComponent<RectTransform>().anchoredPosition3D = position;
        }
        else
        {
            transform.localPosition = position;
        }

        if (m_Fade)
        {
            CanvasRenderer canvasRenderer = GetComponent<CanvasRenderer>();
            // Alpha falls linearly from 1 to 0.3, giving 0.65 at m_Percent 0.5.
            canvasRenderer.SetAlpha(LinearEase(1f, 0.3f, m_Percent));
        }
    }

    private float LinearEase(float fFrom, float fTo, float fPercent)
    {
        return Mathf.Lerp(fFrom, fTo, fPercent);
    }

    private void MoveComplete()
    {
        if (m_Percent > 1f)
        {
            m_Percent = 1f;
        }
        // The last ApplyUpdate snaps to the target, with m_Percent clamped to 1.
        ApplyUpdate();
        Reset();
        // State is reset and the field cleared before the call, so a callback that starts a new
        // move keeps its new state and callback.
        Action moveCompleted = m_MoveCompletedAction;
        m_MoveCompletedAction = null;
        if (moveCompleted != null)
        {
            moveCompleted();
        }
    }
}
