/*
 * Shows one candidate card in the couple-date selector. Assigning LoverAttr fills in the face,
 * name, level, region, age, constellation and sex icons, and starts a pulsing tween on the date
 * button. The navigation buttons forward to the owning SelectCoupleView, which has to be set
 * before they are used. This card's index in that view's m_FriendElems and the page data held in
 * the activity data decide which navigation and invite buttons appear. The tween stops once the
 * logic reports the candidate as already invited.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 候选人对象
/// </summary>
public class SelectCoupleItem : MonoBehaviour
{
    [SerializeField] private FaceItem m_FaceItem;
    [SerializeField] private Text m_PlayerName;
    [SerializeField] private Image m_Man;
    [SerializeField] private Image m_Woman;
    [SerializeField] private Button m_DateBtn;
    [SerializeField] private Button m_NextBtn;
    [SerializeField] private Button m_PreBtn;
    [SerializeField] private Button m_NextGroupBtn;
    [SerializeField] private Button m_InviteFriendBtn;// 邀请好友的按钮
    [SerializeField] private Button m_CancelInviteFriendBtn;// 取消邀请好友的按钮
    [SerializeField] private Text m_Region; // 玩家地区
    [SerializeField] private Text m_Age; // 玩家年龄
    [SerializeField] private Image m_Constellation; // 玩家星座
    /// <summary>
    /// Looked up by sprite name in GetConstellationSpriteByName.
    /// </summary>
    [SerializeField] private Sprite[] m_ConstellationSpriteArr;
    [SerializeField] private Image m_VIP;
    /// <summary>
    /// Overlay that SelectCoupleView.Arrangement shows on every card except the centered one.
    /// </summary>
    [SerializeField] private GameObject m_Blocking;
    [SerializeField] private Text m_Level; // 玩家等级
    
    private LoverAttr m_LoverAttr;
    private SelectCoupleView m_SelectCoupleView;
    /// <summary>
    /// Null while no tween runs; StartTween checks it so the tween is never started twice.
    /// </summary>
    private TweenScale m_TweenScale;

    /// <summary>
    /// Assigning null stores null and returns, leaving the previous display as it was.
    /// </summary>
    public LoverAttr LoverAttr
    {
        get { return m_LoverAttr; }
        set 
        {
            m_LoverAttr = value;
            if (m_LoverAttr == null)
                return;
            m_FaceItem.InitImageItem(m_LoverAttr.RoleId, (ESex) m_LoverAttr.Sex, m_LoverAttr.HeadIcon, m_LoverAttr.HeadFrameID);
            m_PlayerName.text = m_LoverAttr.Name;
            m_Level.text = "Lv:" + m_LoverAttr.Level.ToString();

            m_Region.text = GetLocationById(m_LoverAttr.Location);
            System.DateTime birthday;      
            Sprite constellationSprite = null;
            int loverAge = 0;
            // If parsing fails, the age stays 0 and the sprite stays null, so the constellation
            // image is hidden.
            if (System.DateTime.TryParse(m_LoverAttr.Birthday, out birthday))
            {
                constellationSprite = GetConstellationSpriteByName(GlobalFunc.GetConstellationSprite(GlobalFunc.CalcConstellation(birthday)));
                // This is only the difference in calendar years, so month and day are not
                // considered.
                loverAge = System.DateTime.Now.Year - birthday.Year;
                GlobalFunc.Log("m_LoverAttr.Birthday " + birthday.ToString());
                GlobalFunc.Log("m_LoverAttr.birthday.month "+ birthday.Month);
                GlobalFunc.Log("loverAttr age = " + loverAge);
            }
            else
            {
                GlobalFunc.LogError("Lover birthday = " + m_LoverAttr.Birthday);
            }
            if (constellationSprite != null)
                m_Constellation.sprite = constellationSprite;
            else
                m_Constellation.gameObject.SetActive(false);

            // Any Sex value other than Male shows the female icon.
            if (m_LoverAttr.Sex == (int)ESex.Male)
            {
                m_Man.gameObject.SetActive(true);
                m_Woman.gameObject.SetActive(false);
            }
            else
            {
                m_Man.gameObject.SetActive(false);
                m_Woman.gameObject.SetActive(true);
            }

            loverAge = loverAge >= 0 ? loverAge : 0;//防止年龄出现负数
            m_Age.text = loverAge.ToString();
            m_DateBtn.interactable = true;
            StartTween();
            RefreshDateButtonStatus();
        }
    }

    private void StartTween()
    {
        // Pulses the date button's scale between its current size and 1.15, in a 0.25-second
        // ping-pong loop.
        if (m_TweenScale == null)
            m_TweenScale = TweenScale.Tween(m_DateBtn.gameObject, new Vector3(1.15f, 1.15f),
                EaseType.Linear, LoopType.Pingpong, 0.25f, null);
    }

    private void StopTween()
    {
        if (m_TweenScale != null)
        {
            // The tween is deactivated and its component destroyed, so a later StartTween creates
            // a new one.
            TweenScale.Deactive(m_DateBtn.gameObject);
            Destroy(m_TweenScale);
            m_TweenScale = null;
        }
    }

    private string GetLocationById(int locationId)
    {
        LocationStaticData data = GlobalFunc.GetStaticDataById<LocationStaticData>(locationId);
        if (data != null)
            return data.Name;
        // Unknown location ids show a configured "not configured" tip text instead.
        return SystemTips.GetTipsContent("All_NotConfig");
    }

    /// <summary>
    /// 设置约会按钮的状态
    /// </summary>
    public void RefreshDateButtonStatus()
    {
        // Reads LoverAttr.RoleId, so a candidate has to be assigned first.
        if (CoupleDateLogic.Instance.IsInvited(LoverAttr.RoleId))
            StopTween();
        else
            StartTween();
    }

    /// <summary>
    /// Next shows unless this is the last card. Next group shows on the last card of the page data.
    /// Previous shows except on the first card of page 1. The invite and cancel buttons are hidden,
    /// then one is shown on the overall first candidate only.
    /// </summary>
    public void RefreshNextButtons(bool isFriend)
    {

        if(LoverAttr == null)
            return;
        int m_TotalCandidateNum = this.SelectCoupleView.m_FriendElems.Count;
        int index = this.SelectCoupleView.m_FriendElems.IndexOf(this);
        
        m_NextBtn.gameObject.SetActive(index < m_TotalCandidateNum - 1);
        PlayerLoverDateListRsp loverData = ActivityLogic.Instance.GetActivityData().PlayerLoverDateListRsp;
        m_NextGroupBtn.gameObject.SetActive(index == loverData.lovers.Count -1);
        if (index > 0)
            m_PreBtn.gameObject.SetActive(true);
        else if(index == 0 && loverData.curPage > 1)
            m_PreBtn.gameObject.SetActive(true);
        else
            m_PreBtn.gameObject.SetActive(false);
        
        m_InviteFriendBtn.gameObject.SetActive(false);
        m_CancelInviteFriendBtn.gameObject.SetActive(false);

        // Converts the page-local index to an overall one. For example, with 5 per page, index 0
        // on page 2 gives 5, so the invite buttons appear only on page 1, index 0.
        int oneLover = index + (loverData.curPage - 1) * ServerSetting.LoverDateSetting.loversPerPage;

        // In friend mode the first card offers cancel, which goes back to server candidates;
        // otherwise it offers to invite friends.
        if (isFriend && oneLover == 0)
            m_CancelInviteFriendBtn.gameObject.SetActive(true);
         if(!isFriend && oneLover == 0)
            m_InviteFriendBtn.gameObject.SetActive(true);
    }

    private Sprite GetConstellationSpriteByName(string spriteName)
    {
        // Linear search; returns null when no sprite has that name.
        for (int i = 0; i < m_ConstellationSpriteArr.Length; i++)
        {
            Sprite constellationSprite = m_ConstellationSpriteArr[i];
            if (constellationSprite.name.Equals(spriteName))
                return constellationSprite;
        }
        return null;
    }

    private Sprite GetConstellationSpriteByIdx(int idx)
    {
        if (idx < m_ConstellationSpriteArr.Length)
            return m_ConstellationSpriteArr[idx];
        return null;
    }
    
    public SelectCoupleView SelectCoupleView
    {
        get { return m_SelectCoupleView; }
        set { m_SelectCoupleView = value; }
    }

    /// <summary>
    /// 约会按钮
    /// </summary>
    public void OnClickDateBtn()
    {
        // A candidate already invited gets a tip instead of a second invitation view.
        if (CoupleDateLogic.Instance.IsInvited(LoverAttr.RoleId))
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Couple_LoveDateReqAlreadySend"));
            return;
        }
        CommonUI.Instance.LoveInviteControl.ShowInvitedView(LoverAttr.RoleId);
    }

    /// <summary>
    /// 点击下一个按钮
    /// </summary>
    public void OnClickNextBtn()
    {
        this.SelectCoupleView.OnClickNextBtn(this);
    }
    
    /// <summary>
    /// 点击下一组按钮
    /// </summary>
    public void OnClickNextGroupBtn()
    {
        this.SelectCoupleView.OnClickNextGroup();
    }

    /// <summary>
    /// 点击上一个按钮
    /// </summary>
    public void OnClickPreBtn()
    {
        this.SelectCoupleView.OnClickPreBtn(this);
    }

    /// <summary>
    /// 点击头像
    /// </summary>
    public void OnClickHeadIcon()
    {
        GetPlayerAttrReq req = new GetPlayerAttrReq();
        req.playerId = this.LoverAttr.RoleId;
        ClientNet.SendMessage(req);
        // Blocks input until the player attribute response arrives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_ATTR_RSP);
    }

    
    /// <summary>
    /// 点击邀请好友，请求好友列表
    /// </summary>
    public void OnClickInviteFriendBtn()
    {
        // The response is handled by SelectCoupleView, which listens for the friend list event.
        GetFriendListReq req = new GetFriendListReq();
        ClientNet.SendMessage(req);
    }
    /// <summary>
    /// 点击取消邀请好友
    /// </summary>
    public void OnClickCancelInviteFriendBtn()
    {
        SelectCoupleView.OnCancelInviteFrined();
    }

    public void SetBlockingVisible(bool visible)
    {
        m_Blocking.SetActive(visible);
    }

    private void OnDisable()
    {
        // Releases the face image each time the card is disabled, including when the pool hides
        // it.
        m_FaceItem.RelaseImage();
    }
}
