/*
 * Turns joystick input into world-space movement for the PlayerMovementMotor on this object. Stick
 * axes are mapped onto the yaw of the camera rotation point, so "up" means away from the camera.
 * While the player moves, the position is sent to the server every 0.3 s, and once more when
 * movement stops. Objects on the Player_UIBody layer send nothing. Each frame the camera rotation
 * point is also smoothed toward the player. The static s_MoveEventActive flag is also read by
 * JoystickControl and GroundMoveControl.
 */
using UnityEngine;

public class PlayerMoveController : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances and set back to true by every Awake.
    /// </summary>
    static public bool s_MoveEventActive = true;

    [SerializeField]
    private PlayerMovementMotor m_MovementMotor;//PlayerMove脚本
    [SerializeField]
    private Transform m_CameraRotationPointTran;//相机关系点
    private JoystickControl m_JoystickLeft;//摇杆

    private Quaternion m_ScreenMovementSpace;
    private Vector3 m_ScreenMovementForward;
    private Vector3 m_ScreenMovementRight;

    private float m_MoveSendMsgTime;//移动发送消息时间


    Transform m_MainPlayerTran;
    bool m_StopMoving;

    void Awake()
    {
        m_MainPlayerTran = transform;
        s_MoveEventActive = true;
        if (m_MovementMotor == null)
        {
            m_MovementMotor = gameObject.GetComponent<PlayerMovementMotor>();
        }
        if (m_JoystickLeft == null)
        {
            m_JoystickLeft = JoystickControl.Singletion;
        }
        if (m_CameraRotationPointTran == null)
        {
            m_CameraRotationPointTran = MSceneBehaviour.Current.CameraRotationPointTran;
        }

        m_MovementMotor.movementDirection = Vector2.zero;
        m_MovementMotor.facingDirection = Vector2.zero;
    }

    void Start()
    {
        // Only the yaw is used. For example, a yaw of 90 makes forward +X and right −Z, so stick
        // (0,1) moves the player along +X.
        m_ScreenMovementSpace = Quaternion.Euler(0, m_CameraRotationPointTran.eulerAngles.y, 0);
        m_ScreenMovementForward = m_ScreenMovementSpace * Vector3.forward;
        m_ScreenMovementRight = m_ScreenMovementSpace * Vector3.right;
        if (this.gameObject.layer != (int)EGameLayer.Player_UIBody)
        {
            SendMoveMsg(m_MovementMotor.movementDirection, m_MainPlayerTran.position, m_MainPlayerTran.rotation.eulerAngles.y);
        }
    }

    void Update()
    {
        if (m_MovementMotor != null && m_CameraRotationPointTran != null)
        {
            // Recomputed every frame because the camera point can rotate.
            m_ScreenMovementSpace = Quaternion.Euler(0, m_CameraRotationPointTran.eulerAngles.y, 0);
            m_ScreenMovementForward = m_ScreenMovementSpace * Vector3.forward;
            m_ScreenMovementRight = m_ScreenMovementSpace * Vector3.right;

            if (JoystickControl.Singletion != null && gameObject.GetComponent<PlayerAni>().CurMoveType != PlayerMoveType.Other)
            {
                m_JoystickLeft = JoystickControl.Singletion;
                // During a tap-to-move path, a resting stick leaves the motor's direction alone;
                // any stick deflection cancels the path.
                if (!m_MovementMotor.AutoMove || m_JoystickLeft.Position.magnitude > 0f)
                {
                    m_MovementMotor.StopAutoMove();
                    m_MovementMotor.movementDirection = m_JoystickLeft.Position.x * m_ScreenMovementRight + m_JoystickLeft.Position.y * m_ScreenMovementForward;
                }
            }
            else
            {
                // Joystick input is ignored during behaviours (Other) or when no joystick exists.
                m_MovementMotor.movementDirection = Vector2.zero;
            }


            // Dead zone of 0.1. Anything above it is normalized, so speed does not depend on
            // deflection: stick (0.3,0) moves at full walking speed.
            if (m_MovementMotor.movementDirection.magnitude.CompareTo(0.1f) < 0)
            {
                m_MovementMotor.movementDirection = Vector3.zero;
            }
            else
            {
                m_MovementMotor.movementDirection.Normalize();
            }

            if (gameObject.layer != (int)EGameLayer.Player_UIBody)
            {
                if (m_MovementMotor.IsMoving)
                {
                    // The timer only advances while moving and is not reset on stop, so time left
                    // over carries into the next movement.
                    m_MoveSendMsgTime += Time.deltaTime;
                    m_StopMoving = false;
                    if (m_MoveSendMsgTime >= 0.3f)
                    {
                        SendMoveMsg(m_MovementMotor.movementDirection, m_MainPlayerTran.position, m_MainPlayerTran.rotation.eulerAngles.y);
                        m_MoveSendMsgTime = 0;
                    }
                }
                else
                {
                    // m_StopMoving makes sure only one stop message is sent per stop; moving again
                    // clears it.
                    if (!m_StopMoving)
                    {
                        m_StopMoving = true;
                        SendMoveMsg(m_MovementMotor.movementDirection, m_MainPlayerTran.position, m_MainPlayerTran.rotation.eulerAngles.y);
                    }
                }

            }
            //设置相机关系点的位置
            Vector3 targetMainPlayerPos = m_MainPlayerTran.position + m_CameraOffset;
            // With a smoothTime of 0.001 s, the point follows almost at once, 1 unit above the
            // player by default.
            m_CameraRotationPointTran.position = Vector3.SmoothDamp(m_CameraRotationPointTran.position, targetMainPlayerPos, ref m_CameraVelocity, m_CameraSmoothing);
        }
    }

    void SendMoveMsg(Vector3 direction, Vector3 position, float orient)
    {
        Protocols.ScenePlayerMoveReq req = new Protocols.ScenePlayerMoveReq();
        // sceneID is set only in the party scene or the wedding room; otherwise it keeps the
        // request's default.
        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.PARTYSCENE)
        {
            req.sceneID = PartyLogic.partyLogic.m_RoomID;
        }
        else if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.WEDDINGROOM)
        {
            req.sceneID = WeddingRoomLogic.Instance.m_WeddingRoomID;
        }
        req.fDirectionX = direction.x;
        req.fDirectionZ = direction.z;
        req.fPosX = position.x;
        req.fPosY = position.y;
        req.fPosZ = position.z;
        // The orientation is the yaw in degrees, from eulerAngles.y.
        req.fOrient = orient;
        ClientNet.SendMessage(req);
    }

    public float m_CameraSmoothing = 0.001f;
    public Vector3 m_CameraOffset = new Vector3(0, 1, 0);
    Vector3 m_CameraVelocity = Vector3.zero;

    /// <summary>
    /// Sends the current state at once, outside the 0.3 s cadence.
    /// </summary>
    void RequestSyncMoveInfo()
    {
        SendMoveMsg(m_MovementMotor.movementDirection, m_MainPlayerTran.position, m_MainPlayerTran.rotation.eulerAngles.y);
    }
}
