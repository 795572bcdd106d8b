/*
 * Virtual joystick that turns a pointer position into a vector inside the unit circle, exposed as
 * Position and read each frame by PlayerMoveController. The pointer's screen offset from the
 * background centre is divided by a radius measured from the left-middle marker, then clamped. The
 * knob is drawn at that fraction of its travel. Releasing, disabling or destroying the stick
 * resets Position to zero.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class JoystickControl : MonoBehaviour
{
    [SerializeField]
    private Camera m_CameraUI;
    [SerializeField]
    private RectTransform m_BackgroundTran;
    [SerializeField]
    private RectTransform m_PointBallTran;
    [SerializeField]
    private RectTransform m_LeftMiddleTran;

    public delegate void OnMoved();
    public OnMoved onMoved;

    static JoystickControl m_Instance;
    /// <summary>
    /// Holds the most recently awakened instance; OnDestroy sets it back to null.
    /// </summary>
    public static JoystickControl Singletion { get { return m_Instance; } }

    Vector2 mPosition = Vector2.zero;
    public Vector2 Position { get { return mPosition; } }

    void Awake()
    {
        m_Instance = this;
    }

    void OnDestroy()
    {
        ResetJoystick();
        m_Instance = null;
    }

    void Start()
    {
        ResetJoystick();
    }

    /// <summary>
    /// Resetting here keeps a hidden stick from leaving a non-zero Position behind.
    /// </summary>
    void OnDisable()
    {
        ResetJoystick();
    }

    //拖动
    public void OnDrag(BaseEventData eventData)
    {
        if (!PlayerMoveController.s_MoveEventActive)
        {
            return;
        }

        PointerEventData pEvtDt = eventData as PointerEventData;
        SetJoystick(pEvtDt.position);
    }

    //点击
    public void OnPointDown(BaseEventData eventData)
    {
        if (!PlayerMoveController.s_MoveEventActive)
        {
            return;
        }

        PointerEventData pEvtDt = eventData as PointerEventData;
        // onMoved fires only on press, not on each drag.
        if (onMoved != null)
            onMoved();
        SetJoystick(pEvtDt.position);
    }

    //松开
    public void OnPointUp(BaseEventData eventData)
    {
        // Not gated by the move flag, so a release always recentres the stick.
        ResetJoystick();
    }

    void ResetJoystick()
    {
        mPosition = Vector2.zero;
        m_PointBallTran.anchoredPosition = Vector2.zero;
    }

    void SetJoystick(Vector2 curPos)
    {
        Vector2 curPosition = curPos;
        if (m_CameraUI == null)
        {
            m_CameraUI = UIManager.GetUICamera();
        }
        if (m_CameraUI != null)
        {
            Vector2 dotTran = m_CameraUI.WorldToScreenPoint(m_BackgroundTran.position);
            ChangePosition(curPosition, dotTran);
            FollowForground(curPosition, dotTran);
        }
    }

    void ChangePosition(Vector2 curPosition, Vector2 dot)
    {
        if (m_CameraUI == null)
        {
            m_CameraUI = UIManager.GetUICamera();
        }
        if (m_CameraUI != null)
        {
            Vector2 pos2 = m_CameraUI.WorldToScreenPoint(m_LeftMiddleTran.position);
            Vector2 dot2 = m_CameraUI.WorldToScreenPoint(m_BackgroundTran.position);
            // The radius is the horizontal screen distance from the centre to the left-middle
            // marker. For example, a centre at x=200 and a marker at x=120 give R=80. A pointer at
            // (280,200) then gives (1,0), and one at (360,200) gives (2,0), which is clamped to
            // (1,0).
            float R = Mathf.Abs(dot2.x - pos2.x);

            Vector2 pos1 = curPosition - dot;
            Vector2 newPos = pos1 / R;

            if (newPos.magnitude > 1f)
                newPos = newPos / newPos.magnitude;

            mPosition = newPos;
        }
    }

    void FollowForground(Vector2 curPosition, Vector2 dot)
    {
        // Knob travel is half the size difference. For example, a 200-wide background and a
        // 60-wide knob give 70, so Position (0.5,0) puts the knob at (35,0).
        float halfLength = (m_BackgroundTran.sizeDelta.x - m_PointBallTran.sizeDelta.x) / 2;
        m_PointBallTran.anchoredPosition = halfLength * mPosition;
    }

    public void AddMoveCallBack(OnMoved moved)
    {
        onMoved += moved;
    }

    public void CancelMoveCallBack(OnMoved moved)
    {
        onMoved -= moved;
    }
}
