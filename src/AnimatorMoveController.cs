/*
 * Drives the player's Animator from movement and from scripted behaviours. Update watches
 * PlayerMovementMotor.IsMoving and flips the "WalkNum" parameter between the current walk variant
 * and 0, recording the result in PlayerAni.CurMoveType (Stand or Walk). PlayBehavior and
 * PlayTheLastBehavior move that shared CurMoveType to Other, which also makes GroundMoveControl
 * and PlayerMoveController ignore input. PlayBehavior and StopBehavior then poll UpdateBehavior on
 * a repeating invoke, reading the layer-0 state tags. From those tags it returns to Stand or calls
 * the finish callback with the player's RoleId.
 */
using UnityEngine;
using System;

public class AnimatorMoveController : MonoBehaviour
{
    [SerializeField]
    private PlayerMovementMotor m_PlayerMotor;

    PlayerAni m_PlayerAni;
    bool m_IsAuto;
    /// <summary>
    /// Finish callback shared by PlayBehavior, StopBehavior and UpdateBehavior; each new call
    /// replaces it, and it is cleared after it runs.
    /// </summary>
    Action<ulong> m_BeheviorFinishAc;
    /// <summary>
    /// Walk variant written to "WalkNum" while walking. It stays 0 until Start finds a GamePlayer,
    /// and 0 is also the value that means standing.
    /// </summary>
    int walkNO = 0;
    readonly int m_NormalWalkNO = 1;
    /// <summary>
    /// Set by StopBehavior so UpdateBehavior waits for the Idle tag instead of the behaviour tags;
    /// PlayBehavior clears it.
    /// </summary>
    bool m_StopBehevior;

	void Start ()
    {
        GamePlayer player = gameObject.GetComponent<GamePlayer>();
        if (player != null)
        {
            // Replaces the serialized motor with the one on this GameObject. If no GamePlayer is
            // found, m_PlayerAni stays null and Update does nothing.
            m_PlayerMotor = gameObject.GetComponent<PlayerMovementMotor>();

            m_PlayerAni = player.RoleAni;
            m_PlayerAni.OwnerAnimator.SetBool("Boy", player.PlayerAttr.AttrData.IsBoy());
            m_PlayerAni.OwnerAnimator.SetTrigger("Start");
            m_PlayerAni.OwnerAnimator.SetBool("Npc", false);
            walkNO = m_NormalWalkNO;
        }
    }

    void Update()
    {
        if (m_PlayerMotor != null && m_PlayerAni != null)
        {
            if (m_PlayerMotor.IsMoving)
            {
                // Writes the parameter only on a Stand to Walk change, not every frame. Any other
                // CurMoveType, such as Other during a behaviour, is left alone by both branches.
                if (m_PlayerAni.CurMoveType == PlayerMoveType.Stand)
                {
                    m_PlayerAni.OwnerAnimator.SetInteger("WalkNum", walkNO);
                    m_PlayerAni.CurMoveType = PlayerMoveType.Walk;
                }
            }
            else
            {
                if (m_PlayerAni.CurMoveType == PlayerMoveType.Walk)
                {
                    m_PlayerAni.OwnerAnimator.SetInteger("WalkNum", 0);
                    m_PlayerAni.CurMoveType = PlayerMoveType.Stand;
                }
            }
        }
    }

    /// <summary>
    ///  回归正常走路 播放行走动画 
    /// </summary>
    public void ReturnNormalWalk()
    {
        // When not walking, only the field changes; Update applies it on the next Stand to Walk
        // change.
        walkNO = m_NormalWalkNO;
        if (m_PlayerMotor.IsMoving && m_PlayerAni.CurMoveType == PlayerMoveType.Walk)
        {
            m_PlayerAni.OwnerAnimator.SetInteger("WalkNum", walkNO);
        }
    }

    public void ChangeWalk(int walkNum)
    {
        // Values of 0 or below are rejected, since 0 is the standing value. For example,
        // ChangeWalk(3) while walking sets WalkNum to 3 at once; calling ChangeWalk(3) again does
        // nothing.
        if (walkNum > 0 && walkNum != walkNO)
        {
            walkNO = walkNum;
            if (m_PlayerMotor.IsMoving && m_PlayerAni.CurMoveType == PlayerMoveType.Walk)
            {
                m_PlayerAni.OwnerAnimator.SetInteger("WalkNum", walkNO);
            }
        }
    }

    /// <summary>
    /// 播放自动行为
    /// </summary>
    /// <param name="index">动画状态</param>
    /// <param name="autoReturn">false 永久状态（比如种树）   true 播放行为动画然后自动还原</param>
    /// <param name="finishAction">完成的行为</param>
    public void PlayBehavior(int index, bool autoReturn = true, Action<ulong> finishAction = null)
    {
        m_IsAuto = autoReturn;
        m_BeheviorFinishAc = finishAction;

        // When walking, the method stops the walk and calls itself, so the Stand branch runs next.
        // When CurMoveType is already Other, only the flag and callback are replaced and the
        // Animator is not touched.
        if (m_PlayerAni.CurMoveType == PlayerMoveType.Walk)
        {
            m_PlayerAni.OwnerAnimator.SetInteger("WalkNum", 0);
            m_PlayerAni.CurMoveType = PlayerMoveType.Stand;
            PlayBehavior(index,autoReturn, m_BeheviorFinishAc);
        }
        else if (m_PlayerAni.CurMoveType == PlayerMoveType.Stand)
        {
            if (m_IsAuto)
            {
                m_PlayerAni.OwnerAnimator.SetTrigger("AutoReturn");
            }
            m_PlayerMotor.StopAutoMove();
            m_PlayerAni.OwnerAnimator.SetInteger("Behavior", index);
            m_PlayerAni.OwnerAnimator.SetBool("BehaviorLast", false);
            m_PlayerAni.CurMoveType = PlayerMoveType.Other;
            m_StopBehevior = false;
            // Polling starts 0.5 s later and repeats every 0.03 s until UpdateBehavior cancels it.
            InvokeRepeating("UpdateBehavior", 0.5f, 0.03f);
        }
    }
    /// <summary>
    /// 播放永久状态
    /// </summary>
    /// <param name="index">永久状态动画</param>
    public void PlayTheLastBehavior(int index)
    {
        // Nothing polls this permanent state and no callback is set; CurMoveType stays Other until
        // StopBehavior is called.
        if (m_PlayerAni.CurMoveType == PlayerMoveType.Stand)
        {
            m_PlayerMotor.StopAutoMove();
            m_PlayerAni.OwnerAnimator.SetInteger("Behavior", index);
            m_PlayerAni.OwnerAnimator.SetBool("BehaviorLast", true);
            m_PlayerAni.CurMoveType = PlayerMoveType.Other;
        }
    }

    //决定行为是否还原
    void UpdateBehavior()
    {
        // Only layer 0 of the Animator is read.
        AnimatorStateInfo stateInfo = m_PlayerAni.OwnerAnimator.GetCurrentAnimatorStateInfo(0);
        if (m_StopBehevior)
        {//停止
            if (stateInfo.IsTag("Idle"))
            {
                m_StopBehevior = false;
                CancelInvoke("UpdateBehavior");
                m_PlayerAni.CurMoveType = PlayerMoveType.Stand;
                if (m_BeheviorFinishAc != null)
                {
                    GamePlayer player = gameObject.GetComponent<GamePlayer>();
                    // The callback runs and is cleared only when a GamePlayer is present;
                    // otherwise it stays stored.
                    if (player != null)
                    {
                        m_BeheviorFinishAc(player.PlayerAttr.AttrData.RoleId);
                        m_BeheviorFinishAc = null;
                    }
                }
            }
        }
        else
        {
            // An auto-return behaviour ends here without calling the finish callback. Only the
            // BehaviorLast branch and the stop branch call it.
            if (m_IsAuto && stateInfo.IsTag("Idle"))
            {
                m_PlayerAni.CurMoveType = PlayerMoveType.Stand;
                m_PlayerAni.OwnerAnimator.SetInteger("Behavior", 0);
                CancelInvoke("UpdateBehavior");
            }
            else if (stateInfo.IsTag("BehaviorLast"))
            {
                CancelInvoke("UpdateBehavior");
                if (m_BeheviorFinishAc != null)
                {
                    GamePlayer player = gameObject.GetComponent<GamePlayer>();
                    if (player != null)
                    {
                        m_BeheviorFinishAc(player.PlayerAttr.AttrData.RoleId);
                        m_BeheviorFinishAc = null;
                    }
                }
            }
        }
    }

    //结束自动行为 （有自动播放动画过渡）
    public void StopBehavior(Action<ulong> stopAction = null)
    {
        // If CurMoveType is not Other, no polling starts and only the flag and callback are
        // stored; the next PlayBehavior clears the flag.
        m_StopBehevior = true;
        m_BeheviorFinishAc = stopAction;
        if (m_PlayerAni.CurMoveType == PlayerMoveType.Other)
        {
            m_PlayerAni.OwnerAnimator.SetInteger("Behavior", 0);
            InvokeRepeating("UpdateBehavior", 0.5f, 0.03f);
        }
    }
}
