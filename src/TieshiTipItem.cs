/*
 * Moves a tip entry up or left by linear interpolation over a set duration and expires it after a
 * fixed lifetime. It reports both events to the owner through callbacks that carry Index. The
 * state field decides what Update does each frame: Normal and MovingUp count toward the lifetime,
 * MovingUp and MovingLeft advance the move, and MovingLeft is exempt from expiry.
 */
using System;
using UnityEngine;

/// <summary>
/// 铁拾提示条目.
/// </summary>
public class TieshiTipItem : MonoBehaviour
{
    private Vector3 m_FromPos;
    private Vector3 m_TargetPos;
    private float m_Duration;
    private Action<int> m_MoveCompletedAction;
    private float m_Percent;
    private float m_MovingTime;
    private float m_LifeTimeCounter;
    private ETieshiTipItemState m_ItemState;

    // 生命期限(秒).
    private int m_LifeTime = 8;

    /// <summary>
    /// Key passed back to both LifeTimeOutAction and the move-completed callback so the owner can
    /// tell which entry finished.
    /// </summary>
    public int Index { get; set; }

    public Action<int> LifeTimeOutAction { get; set; }

    public void StartMoveUp(Vector3 fromPos, Vector3 targetPos, float duration, Action<int> moveCompleted)
    {
        // Starting a move during another only logs an error; the new endpoints, duration and
        // callback still replace the old ones.
        if (m_ItemState == ETieshiTipItemState.MovingUp || m_ItemState == ETieshiTipItemState.MovingLeft)
        {
            GlobalFunc.LogError("Another move is on !");
        }
        m_FromPos = fromPos;
        m_TargetPos = targetPos;
        m_Duration = duration;
        m_MoveCompletedAction = moveCompleted;
        m_ItemState = ETieshiTipItemState.MovingUp;
    }

    public void StartMoveLeft(Vector3 fromPos, Vector3 targetPos, float duration, Action<int> moveCompleted)
    {
        if (m_ItemState == ETieshiTipItemState.MovingUp || m_ItemState == ETieshiTipItemState.MovingLeft)
        {
            GlobalFunc.LogError("Another move is on !");
        }
        m_FromPos = fromPos;
        m_TargetPos = targetPos;
        m_Duration = duration;
        m_MoveCompletedAction = moveCompleted;
        m_ItemState = ETieshiTipItemState.MovingLeft;
    }

    private void Reset()
    {
        m_TargetPos = Vector3.zero;
        m_FromPos = Vector3.zero;
        m_Duration = 0f;
        m_Percent = 0f;
        m_MovingTime = 0f;
        m_ItemState = ETieshiTipItemState.Normal;
        m_LifeTimeCounter = 0f;
    }

    private void Update()
    {
        // After 8 seconds in Normal or MovingUp the item resets and reports the timeout, and the
        // return skips movement for that frame.
        if (m_ItemState == ETieshiTipItemState.Normal || m_ItemState == ETieshiTipItemState.MovingUp)
        {
            m_LifeTimeCounter += Time.deltaTime;
            if (m_LifeTimeCounter >= m_LifeTime)
            {
                Reset();
                if (LifeTimeOutAction != null)
                {
                    LifeTimeOutAction(Index);
                }
                return;
            }
        }

        if (m_ItemState == ETieshiTipItemState.MovingUp || m_ItemState == ETieshiTipItemState.MovingLeft)
        {
            // The frame that pushes m_Percent to 1 or beyond still draws, since Mathf.Lerp clamps
            // to the target; completion fires on the next frame.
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
        m_MovingTime += Time.deltaTime;
        // Example: a duration of 0.5 with 0.02-second frames adds 0.04 per frame and reaches 1
        // after 25 frames.
        m_Percent = m_MovingTime / m_Duration;
    }

    private void ApplyUpdate()
    {
        Vector3 position = Vector3.zero;
        position.x = LinearEase(m_FromPos.x, m_TargetPos.x, m_Percent);
        position.y = LinearEase(m_FromPos.y, m_TargetPos.y, m_Percent);
        position.z = LinearEase(m_FromPos.z, m_TargetPos.z, m_Percent);
        transform.localPosition = position;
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
        ApplyUpdate();

        // 上移结束后保留生命计时.
        if (m_ItemState == ETieshiTipItemState.MovingUp)
        {
            // After moving up, the item returns to Normal but keeps m_LifeTimeCounter, so time
            // before and during the move still counts toward expiry.
            m_TargetPos = Vector3.zero;
            m_FromPos = Vector3.zero;
            m_Duration = 0f;
            m_Percent = 0f;
            m_MovingTime = 0f;
            m_ItemState = ETieshiTipItemState.Normal;
        }
        else
        {
            // A finished left move resets everything, including the lifetime counter.
            Reset();
        }

        if (m_MoveCompletedAction != null)
        {
            m_MoveCompletedAction(Index);
        }
    }
}
