/*
 * Provides press-to-talk voice recording on a persistent overlay. A press starts recording, and a
 * release only stamps the time, so Update ends the recording once m_MinPointerUpInterval has
 * passed. While the pointer is held, Update measures pointer speed each frame, and a fast slide
 * covering m_MinSlideDistance or more cancels the recording instead of stopping it.
 * ChatLogic.Instance.IsRecording makes repeated start, stop and cancel calls do nothing. Music is
 * paused on start and resumed on every finish.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CommonRecord : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IStaticAttachedCommonUI
{
    [SerializeField]
    private Image m_RecordingImg;
    [SerializeField]
    private Image m_CancelRecordImg;

    public delegate bool JudgeRecordDelegate();
    /// <summary>
    /// When this is null, recording is allowed. When it is set and returns false, a press does
    /// nothing.
    /// </summary>
    public JudgeRecordDelegate JudgeRecordAction { get; set; }

    private float m_MinSlideSpeed = 100f; // 小于最小速度判定为低速滑动
    private float m_MinSlideDistance = 50f; // 取消录音的滑动最小距离
    private float m_MinPointerUpInterval; // 滑动过程中松开手指与确认滑动结束的最小时间
    private bool m_HighSpeedSliding; // 是否高速滑动中
    private Vector2 m_StartHighSpeedSlidingPos; // 高速滑动起点位置
    private Vector2 m_EndHighSpeedSlidingPos; // 高速滑动终点位置
    private bool m_IsPointerDowning; // 鼠标松开到时间戳结束前
    private Vector2 m_LastPointerPos; // 上一帧鼠标位置
    private float m_LastPointerUpTime; // 鼠标松开时刻

    private Transform m_Transform;
    private RectTransform m_RectTransform;
    private bool m_HasEnabled;

    private void Awake()
    {
        m_Transform = transform;
        m_RectTransform = GetComponent<RectTransform>();
        m_HasEnabled = false; // awake和enable的顺序是不确定的

        DontDestroyOnLoad(this);
        gameObject.SetActive(false);
        m_CancelRecordImg.gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        m_HasEnabled = true;
    }

    private void OnDisable()
    {
        if (m_HasEnabled) // 第一次active的时候会false
        {

        }
        // This runs on every disable, including the one HideUI causes. StopRecord acts only while
        // IsRecording is true, and AfterRecord clears that flag before it hides the overlay, so
        // the stop is not repeated.
        CommonUI.Instance.CommonRecord.StopRecord();
    }

    private void OnDesotry()
    {
        GlobalFunc.Log("commonrecord destory");
    }

    public void OnPointerDown(PointerEventData data)
    {
        // A release time of float.MaxValue keeps the expiry test in Update false until the pointer
        // is lifted.
        m_LastPointerUpTime = float.MaxValue;
        if (!m_IsPointerDowning) // 上一次时间戳过期后重置down标志
        {
            ChatLogic.Instance.StopVoice();
            if (JudgeRecordAction == null || (JudgeRecordAction != null && JudgeRecordAction())) // 如果没有通过judgement，则不启动
            {
                m_IsPointerDowning = true;
                m_LastPointerPos = GetCurPointerPos();
                CommonUI.Instance.CommonRecord.StartRecord();
            }
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        m_LastPointerUpTime = Time.time; // 这时不标记为Up，因为还要维持录音状态直到时间戳结束
    }

    private void Update()
    {
        if (m_IsPointerDowning)
        {
            // 计算移动速度
            Vector2 curPointerPos = GetCurPointerPos();
            float distance = Vector2.Distance(curPointerPos, m_LastPointerPos);
            // Speed is in screen pixels per second. Moving 5 pixels in a 0.02 s frame gives 250,
            // which is above the threshold of 100, so a fast slide starts at the current position.
            // Distance moved during that first fast frame is not counted.
            float speed = distance / Time.deltaTime;

            // 高速滑动触发逻辑
            if (m_HighSpeedSliding)
            {
                if (speed < m_MinSlideSpeed) // 本轮高速滑动到此为止
                {
                    m_HighSpeedSliding = false;
                    m_EndHighSpeedSlidingPos = curPointerPos;
                    float distToStart = Vector2.Distance(m_EndHighSpeedSlidingPos, m_StartHighSpeedSlidingPos);
                    // Example: a slide from (100,100) that slows at (100,160) covers 60 pixels,
                    // which is at least 50, so the recording is cancelled. A 40 pixel slide just
                    // ends, and recording goes on.
                    if (distToStart >= m_MinSlideDistance)
                    {
                        // 判定取消录音
                        m_IsPointerDowning = false;
                        CommonUI.Instance.CommonRecord.CancelRecord();
                    }
                }
            }
            else
            {
                if (speed >= m_MinSlideSpeed)
                {
                    m_HighSpeedSliding = true;
                    m_StartHighSpeedSlidingPos = curPointerPos;
                }
            }
            m_LastPointerPos = curPointerPos;
        }

        // 时间戳过期后停止录音
        if (m_IsPointerDowning && Time.time > m_LastPointerUpTime + m_MinPointerUpInterval)
        {
            m_IsPointerDowning = false;

            // A slide still under way when the release time expires is judged by the same distance
            // rule, so a quick flick just before release still cancels.
            if (m_HighSpeedSliding)
            {
                m_HighSpeedSliding = false;
                m_EndHighSpeedSlidingPos = GetCurPointerPos();
                float distToStart = Vector2.Distance(m_EndHighSpeedSlidingPos, m_StartHighSpeedSlidingPos);
                if (distToStart >= m_MinSlideDistance)
                {
                    // 判定取消录音
                    CommonUI.Instance.CommonRecord.CancelRecord();
                    return;
                }
            }
            CommonUI.Instance.CommonRecord.StopRecord();
        }
    }

    private Vector2 GetCurPointerPos()
    {
        // Input.mousePosition is in screen pixels, and converting it to Vector2 drops z.
        return Input.mousePosition;
    }

    public void AttachTo(Transform parentTran, bool top = false)
    {
        m_Transform.SetParent(parentTran);
        if (top)
            m_Transform.SetAsLastSibling();
        m_RectTransform.anchoredPosition3D = Vector3.zero;
        m_RectTransform.sizeDelta = Vector2.zero;
        m_Transform.localScale = Vector3.one;
    }

    public void ShowUI(Transform parentTran = null, object uiData = null, bool top = false)
    {
        if (parentTran != null)
            AttachTo(parentTran, top);
        else if (top)
            m_Transform.SetAsLastSibling();

        if (GlobalDefine.s_CurPlayerLocation == EPlayerLocation.DANCESCENE)
        {
            m_RecordingImg.GetComponent<RectTransform>().localScale = new Vector3(0.5f, 0.5f, 0.5f);
        }
        else
        {
            m_RecordingImg.GetComponent<RectTransform>().localScale = Vector3.one;
        }

        gameObject.SetActive(true);
    }

    public void HideUI()
    {
        gameObject.SetActive(false);
        m_IsPointerDowning = false;
        m_HighSpeedSliding = false;
    }

    public void Free()
    {
        var defaultParentTran = CommonUI.Instance.GetTransform();
        if (m_Transform.parent != defaultParentTran)
            m_Transform.SetParent(defaultParentTran);
        gameObject.SetActive(false);
    }

    public void AfterRecord()
    {
        // IsRecording is cleared before HideUI, so the OnDisable that hiding triggers has nothing
        // to stop. The music paused in StartRecord is resumed here.
        ChatLogic.Instance.IsRecording = false;
        HideUI();
        BgMusicManager.Instance.ResumeCurMusic();
        BgMusicManager.Instance.ResumeMatchMusic();
    }

    public void BeginRecord(string roleName)
    {
        GlobalFunc.Log(roleName + " begin record");
        PSpeechLogic.BeginRecord(roleName, string.Empty, string.Empty);
    }

    private void StartRecord()
    {
        // If recording is already under way, a second start does nothing. Passing top to ShowUI
        // moves the overlay to the last sibling.
        if (!ChatLogic.Instance.IsRecording)
        {
            GlobalFunc.Log("start record");
            PSpeechLogic.StartRecord();
            ChatLogic.Instance.IsRecording = true;
            ShowUI(null, null, true);
            BgMusicManager.Instance.PauseCurMusic();
            BgMusicManager.Instance.PauseMatchMusic();
        }
    }

    private void StopRecord()
    {
        if (ChatLogic.Instance.IsRecording)
        {
            GlobalFunc.Log("stop record");
            PSpeechLogic.StopRecord();
            AfterRecord();
        }
    }

    private void CancelRecord()
    {
        if (ChatLogic.Instance.IsRecording)
        {
            GlobalFunc.Log("cancel record");
            PSpeechLogic.CancleRecord();
            PCommonLogic.ShowToast(SystemTips.GetTipsContent("PCommonLogic_CancelSend"));
            AfterRecord();
        }
    }
}
