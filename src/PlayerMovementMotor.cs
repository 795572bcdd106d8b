/*
 * Moves a Rigidbody at a fixed walking speed along movementDirection. The direction is written
 * either from outside, as PlayerMoveController does, or by auto-move toward a target. Update
 * steers auto-move and ends it within the stop distance, calling onFinished. FixedUpdate applies
 * the linear velocity and turns the body toward facingDirection, or toward the movement direction
 * when no facing is set. IsMoving reflects the velocity computed in the last FixedUpdate.
 */
using UnityEngine;
using System;

[RequireComponent(typeof(Rigidbody))]
public class PlayerMovementMotor : MonoBehaviour
{
    public delegate void OnFinished();

    public OnFinished onFinished;

    [HideInInspector]
    public Vector3 movementDirection;
    [HideInInspector]
    public Vector3 facingDirection;

    public float m_WalkingSpeed = 2f;
    public float m_WalkingSnappyness = 25f;
    public float m_TurningSmoothing = 0.25f;
    Vector3 m_DeltaVelocity = Vector3.zero;

    bool m_AutoMove = false;

    public bool IsMoving
    {
        // True for any non-zero velocity from the last FixedUpdate; with gravity on, only the
        // horizontal part counts.
        get { return m_DeltaVelocity.sqrMagnitude.CompareTo(0f) > 0; }
    }

    Vector3 m_TargetPos = Vector3.zero;
    float m_Distance = 0f;
    Vector3 m_AutoMoveDir = Vector3.zero;

    public bool AutoMove
    {
        get
        {
            return m_AutoMove;
        }
    }

    void Awake()
    {
        // These are global collision settings between layer pairs, applied again by every
        // instance's Awake.
        Physics.IgnoreLayerCollision(0, 0);
        Physics.IgnoreLayerCollision(0, 27);
        Physics.IgnoreLayerCollision(13, 0);
        Physics.IgnoreLayerCollision(13, 26);
        Physics.IgnoreLayerCollision(13, 27);
    }

    void Update()
    {
        if (m_AutoMove)
        {
            Vector3 dest = m_TargetPos;
            // Flattening the target makes the distance horizontal. For example, from (0,0,0) to
            // (3,5,4): dest is (3,0,4), dis is 5 and the direction is (0.6,0,0.8).
            dest.y = transform.position.y;
            m_AutoMoveDir = dest - transform.position;
            float dis = m_AutoMoveDir.magnitude;
            if (dis > m_Distance)
            {
                m_AutoMoveDir /= dis;
            }
            else
            {
                // Arrival turns auto-move off before calling onFinished.
                m_AutoMove = false;
                m_AutoMoveDir = Vector3.zero;
                if (onFinished != null)
                {
                    onFinished();
                }
            }
        }
    }

    void FixedUpdate()
    {
        if (m_AutoMove)
        {
            movementDirection = m_AutoMoveDir;
        }

        m_DeltaVelocity = movementDirection * m_WalkingSpeed;

        if (rigidbody.useGravity)
        {
            // Drops the vertical component from the velocity that is applied.
            m_DeltaVelocity = new Vector3(m_DeltaVelocity.x, 0, m_DeltaVelocity.z);
        }

        if (IsMoving)
        {
            rigidbody.velocity = m_DeltaVelocity;
        }
        else
        {
            rigidbody.velocity = Vector3.zero;
        }

        Vector3 tempFacingDir = facingDirection;
        if (tempFacingDir == Vector3.zero)
        {
            tempFacingDir = movementDirection;
        }
        if (tempFacingDir == Vector3.zero)
        {
            rigidbody.angularVelocity = Vector3.zero;
        }
        else
        {
            // Turn speed is the result of GlobalFunc.AngleAroundAxis (current forward against the
            // target direction, about world up) scaled by m_TurningSmoothing.
            float angleDir = GlobalFunc.AngleAroundAxis(transform.forward, tempFacingDir, Vector3.up);
            rigidbody.angularVelocity = Vector3.up * angleDir * m_TurningSmoothing;
        }
    }

    /// <summary>
    /// This replaces any earlier callback; the direction is recomputed in the next Update.
    /// </summary>
    public void StartAutoMove(Vector3 target, float dis, OnFinished finish)
    {
        m_AutoMove = true;
        m_TargetPos = target;
        m_Distance = dis;
        onFinished = finish;
    }

    /// <summary>
    /// movementDirection keeps its last value; PlayerMoveController overwrites it every frame.
    /// </summary>
    public void StopAutoMove()
    {
        m_AutoMove = false;
        m_TargetPos = Vector3.zero;
        m_Distance = 0f;
        onFinished = null;
    }
}
