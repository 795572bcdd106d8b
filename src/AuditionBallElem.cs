/*
 * A ball element that shows one visual chosen by round type, checks a directional input against
 * its own direction, and switches to a passed visual on success. ReinitAuElem must run before the
 * other calls, because it sets m_CurState and the owning round that ResetState, CloseBall and
 * Update use. When the shown visual is the inverse one, the opposite direction is required.
 * CloseBall hides the ball and hands it back to the round at once if it was passed, or after a 0.8
 * second countdown in Update if not.
 */
using System.Collections.Generic;
using UnityEngine;

public class AuditionBallElem : MonoBehaviour
{
    /// <summary>
    /// 摇杆球的类型
    /// </summary>
    [SerializeField]
    EAuditionBallType m_AuBallType;

    /// <summary>
    /// Indexed by EAuditionType value; the entry at (int)type becomes the current visual.
    /// </summary>
    [SerializeField]
    List<GameObject> m_NormalStates;

    /// <summary>
    /// 通过状态
    /// </summary>
    [SerializeField]
    GameObject m_PassedState;

    [SerializeField]
    Animator m_PassedAni;

    /// <summary>
    /// 当前状态
    /// </summary>
    GameObject m_CurState;

    /// <summary>
    /// 是否通过标志
    /// </summary>
    bool m_bIsPassed;

    /// <summary>
    /// 标记摇杆球是否处于“关闭中”
    /// </summary>
    bool m_bInClose = false;
    /// <summary>
    /// “关闭”时长
    /// </summary>
    float m_fCloseTime = 0.0f;

    public EAuditionBallType AuBallType
    {
        get { return m_AuBallType; }
    }

    /// <summary>
    /// Round that owns this ball and takes it back through RecycleRoundBall.
    /// </summary>
    AuditionMatchRound m_AttachAuRound;

    /// <summary>
    /// Counts the close delay down each frame and recycles the ball once the delay reaches zero or
    /// below. m_bInClose is not cleared here; ReinitAuElem clears it when the ball is reused.
    /// </summary>
    void Update()
    {
        if (m_bInClose == true)
        {
            m_fCloseTime -= Time.deltaTime;
            if (m_fCloseTime <= 0.0f)
            {
                m_AttachAuRound.RecycleRoundBall(this);
            }
        }
    }

    /// <summary>
    /// Shows only the visual whose index equals (int)type and hides the rest. If type lies outside
    /// the list, m_CurState keeps its previous value, which is null on first use. The ball then
    /// leaves the closing state and returns to the unpassed look.
    /// </summary>
    public void ReinitAuElem(AuditionMatchRound attachAuRound, bool bWillShowTime, EAuditionType type)
	{
        for (int i = 0; i < m_NormalStates.Count; ++i)
        {
            if (i == (int)type)
            {
                m_CurState = m_NormalStates[i];
                m_NormalStates[i].SetActive(true);
            }
            else
            {
                m_NormalStates[i].SetActive(false);
            }
        }
	    m_bInClose = false;
        m_AttachAuRound = attachAuRound;
        ResetState(false, bWillShowTime);
    }

    public bool MatchInput(EAuditionInputType eInputType)
    {
        // The mode is read back from the position of the current visual in the list. An index
        // equal to (int)EAuditionType.Inverse requires the opposite direction. Any other index
        // rejects the input, including -1 when m_CurState is null or not in the list.
        int index = m_NormalStates.IndexOf(m_CurState);
        if (index == (int)EAuditionType.Normal)
        {
            return MatchInputNormal(eInputType);
        }
        else if (index == (int)EAuditionType.Inverse)
        {
            return MatchInputInverse(eInputType);
        }
        return false;
    }

    /// <summary>
    /// The required input is the opposite of the ball direction; for example, a Left ball accepts
    /// only Right. Other ball types always fail.
    /// </summary>
    bool MatchInputInverse(EAuditionInputType eInputType)
    {
        bool bSucc = false;
        if (EAuditionBallType.Left == m_AuBallType)
        {
            bSucc = EAuditionInputType.Right == eInputType ? true : false;
        }
        else if (EAuditionBallType.Right == m_AuBallType)
        {
            bSucc = EAuditionInputType.Left == eInputType ? true : false;
        }
        else if (EAuditionBallType.Up == m_AuBallType)
        {
            bSucc = EAuditionInputType.Down == eInputType ? true : false;
        }
        else if (EAuditionBallType.Down == m_AuBallType)
        {
            bSucc = EAuditionInputType.Up == eInputType ? true : false;
        }
        return bSucc;
    }

    /// <summary>
    /// The input must equal the ball direction; for example, an Up ball accepts only Up.
    /// </summary>
    bool MatchInputNormal(EAuditionInputType eInputType)
    {
        bool bSucc = false;
        if (EAuditionBallType.Left == m_AuBallType)
        {
            bSucc = EAuditionInputType.Left == eInputType ? true : false;
        }
        else if (EAuditionBallType.Right == m_AuBallType)
        {
            bSucc = EAuditionInputType.Right == eInputType ? true : false;
        }
        else if (EAuditionBallType.Up == m_AuBallType)
        {
            bSucc = EAuditionInputType.Up == eInputType ? true : false;
        }
        else if (EAuditionBallType.Down == m_AuBallType)
        {
            bSucc = EAuditionInputType.Down == eInputType ? true : false;
        }
        return bSucc;
    }

	/// <summary>
	/// Passed hides the current visual, shows the passed visual and plays the passed animation if
	/// one is assigned; unpassed does the reverse. m_CurState must already be set by ReinitAuElem.
	/// </summary>
	public void ResetState(bool bPassed, bool bWillShowTime = false)
	{
        m_bIsPassed = bPassed;
        if (true == m_bIsPassed)
        {
            m_CurState.SetActive(false);
            m_PassedState.gameObject.SetActive(true);
            if (null != m_PassedAni)
            {
                m_PassedAni.gameObject.SetActive(true);
                m_PassedAni.Play("J_saoguang");
            }
        }
        else
        {
            m_CurState.SetActive(true);
            m_PassedState.SetActive(false);
            if (null != m_PassedAni)
            {
                m_PassedAni.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Both visuals are hidden first. A passed ball is recycled immediately; an unpassed ball waits
    /// the 0.8 s delay counted down in Update.
    /// </summary>
    public void CloseBall()
    {
        m_CurState.SetActive(false);
        m_PassedState.SetActive(false);
        if(m_bIsPassed == true)
        {
            m_bInClose = false;
            m_AttachAuRound.RecycleRoundBall(this);
        }
        else
        {
            m_bInClose = true;
            m_fCloseTime = 0.8f;
        }
    }
}
