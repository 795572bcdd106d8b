/*
 * Drives the player's locomotion animation from its movement motor and a fly toggle. Start takes
 * the motor and animation from the GamePlayer on the same object, and Update keeps the animation
 * in step each frame.
 */
using UnityEngine;

public class AnimationMoveController : MonoBehaviour {
    [SerializeField]
    private PlayerMovementMotor m_PlayerMotor = null;
    private PlayerAni m_PlayerAni = null;
    private bool m_IsFly = false;

	// Use this for initialization
	void Start () {
        // Only objects that carry a GamePlayer get a motor and animation; otherwise both stay
        // unset and Update does nothing. On success the motor is looked up again here, replacing
        // any inspector value.
        GamePlayer gp =base.gameObject.GetComponent<GamePlayer>();
        if (gp != null)
        {
            m_PlayerMotor = base.gameObject.GetComponent<PlayerMovementMotor>();
            m_PlayerAni = gp.RoleAni;
        }		
	}

    public void ChangePlayerMoveType()
    {
        // The animation switches at once; Update then keeps Fly in place for as long as the flag
        // holds.
        m_IsFly = !m_IsFly;
        if (m_PlayerAni != null)
        {
            m_PlayerAni.ChangePlayerAnimation(m_IsFly ? PlayerMoveType.Fly : PlayerMoveType.Stand);
        }
    }

    // Update is called once per frame
    void Update () {
        if (m_PlayerMotor != null && m_PlayerAni != null)
        {
            if (!m_IsFly)
            {
                if (m_PlayerMotor.IsMoving)
                {
                    // Only the Stand to Walk and Walk to Stand changes are made, so any other move
                    // type the animation is in is left alone.
                    if (m_PlayerAni.CurMoveType == PlayerMoveType.Stand)
                    {
                        m_PlayerAni.ChangePlayerAnimation(PlayerMoveType.Walk);
                    }
                }
                else
                {
                    if (m_PlayerAni.CurMoveType == PlayerMoveType.Walk)
                    {
                        m_PlayerAni.ChangePlayerAnimation(PlayerMoveType.Stand);
                    }
                }
            }
            else
            {
                if (m_PlayerAni.CurMoveType != PlayerMoveType.Fly)
                {
                    m_PlayerAni.ChangePlayerAnimation(PlayerMoveType.Fly);
                }
            }
        }
	}
}
