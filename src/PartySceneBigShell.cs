/*
 * Turns a world object in the party scene into a pick point that the main player clicks to request
 * a pick from the server, subject to role, distance and cooldown checks. Show takes a cooldown in
 * seconds and switches the view between a click hint and a radial cooldown fill. Update counts the
 * remaining time down each frame and keeps the UI facing the scene camera. Awake reads the total
 * cooldown from party data, which the fill ratio divides by.
 */
using Protocols;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PartySceneBigShell : MonoBehaviour, IPointerClickHandler
{
    [SerializeField]
    private Image m_CdDes;
    [SerializeField]
    private GameObject m_UIParent;
    [SerializeField]
    private Text m_CountDownTime;
    [SerializeField]
    private GameObject m_TipClickObj;//点击采集提示
    private bool m_CanClick = true;//是否可点击采集，冷却结束后才可点击
    private int m_CDTime;//采集冷却时间
    private int m_TotalTime;//采集总冷却时间
    private float m_Time;//冷却计时
    /// <summary>
    /// Only a change to false reloads m_Time from m_CDTime, so setting false again does not restart
    /// a running countdown.
    /// </summary>
    private bool CanClick//未处于冷却时才可点击，切换为冷却状态时，重置计时
    {
        set
        {
            if (m_CanClick != value)
            {
                m_CanClick = value;
                if (!m_CanClick)//冷却计时
                {
                    m_Time = m_CDTime;
                }
            }
        }
    }
    public void Show(int cdTime)//展示
    {
        m_CDTime = cdTime;
        // This must run before SetCDTimeState, which reads m_CanClick; a cooldown of zero or less
        // makes the object clickable.
        CanClick = m_CDTime <= 0;
        SetCDTimeState();
        gameObject.SetActive(true);
    }
    public void Hide()//隐藏
    {
        gameObject.SetActive(false);
    }
    public void SetCDTimeState()//根据状态，设置显示
    {
        if (m_CanClick)
        {
            m_CdDes.gameObject.transform.parent.gameObject.SetActive(false);
            m_TipClickObj.SetActive(true);
        }
        else
        {
            m_TipClickObj.SetActive(false);
            m_CdDes.gameObject.transform.parent.gameObject.SetActive(true);
            // The fill is remaining time over total, so 30 of 60 seconds gives 0.5.
            m_CdDes.fillAmount = m_CDTime / (float)m_TotalTime;
        }
    }
    public void OnPointerClick(PointerEventData eventData)//点击事件
    {
        PartyPlayerInfor playerInfor = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        // Unknown players and audience members are ignored without a tip.
        if (playerInfor == null || playerInfor.m_PlayerStatus == EPartyScenePlayerStatus.Audiance)
        {
            return;
        }
        if (Vector3.Distance(transform.position, GamePlayer.MainPlayer.transform.position) > 3f)//检查和目标距离
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_DistanceToTargetTooLong"), false);
            return;
        }
        if (m_CanClick)//是否处于冷却中
        {
            PlayerStarBeachPickReq req=new PlayerStarBeachPickReq();
            ClientNet.SendMessage(req);//请求采集
            // Input waits on the pick response id.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PARTY_PLAYER_STAR_BEACH_PICK_RSP);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_CollectInCD"), false);//处于冷却中，不可采集
        }
    }
    void Update()
    {
        if (!m_CanClick)//冷却中
        {
            m_Time -= Time.deltaTime;
            // The countdown is clamped at zero so the display never goes negative; the click state
            // is not changed here.
            if (m_Time <= 0.0f)
            {
                m_Time = 0.0f;
            }
            // CeilToInt rounds up, so 2.1 seconds left shows as 3.
            this.m_CountDownTime.text = GlobalFunc.GetCountDownTime(Mathf.CeilToInt(m_Time));//显示冷却时间
        }
        m_UIParent.transform.LookAt(MSceneBehaviour.Current.CurSceneCamera.transform.position);//UI始终朝向场景相机
    }
    void Awake()//初始化
    {
        if (PartyLogic.partyLogic.PartyData.PartyStarBeachEntry != null)
        {
            m_TotalTime = PartyLogic.partyLogic.PartyData.PartyStarBeachEntry.PickCdSec;
        }
    }
}
