/*
 * Shows one entry in a list of guilds the player can apply to, and drives its apply and
 * contact-leader buttons. InitItem must run before either button handler, because both read the
 * guild info it stores. It fills the labels, draws the rank, rewires the row click and resets the
 * applied and selected states. Ranks are drawn from digit sprites, and plain text is used once a
 * rank exceeds the limit computed in Awake.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

// 申请加入帮派的公会项
public class AppliedGuildListItem : MonoBehaviour
{
    [SerializeField]
    private Text m_GuildNameTxt;
    [SerializeField]
    private Text m_GuildIdTxt;
    [SerializeField]
    private Text m_LevelTxt;
    [SerializeField]
    private Text m_HonourTxt;
    [SerializeField]
    private Text m_CountTxt;

    [SerializeField]
    private Text m_ApplyBtnTxt;
    [SerializeField]
    private Image m_ApplyBtnImg;
    [SerializeField]
    private Sprite m_ApplyBtnNormalSprite;
    [SerializeField]
    private Sprite m_ApplyBtnCancelSprite;

    [SerializeField]
    private Sprite[] m_SpecialNumArr;
    [SerializeField]
    private Sprite[] m_NumArr;
    [SerializeField]
    private Image[] m_RankImageList;
    [SerializeField]
    private Text m_RankText;

    private DanceGroupBaseInfo m_GuildInfo;
    private double m_MaxRankValue;

    private bool m_HasApplied;
    /// <summary>
    /// Setting the flag also swaps the button label and sprite, so the look follows every
    /// assignment.
    /// </summary>
    public bool HasApplied
    {
        get { return m_HasApplied; }
        set {
            m_HasApplied = value;
            m_ApplyBtnTxt.text = value ? SystemTips.GetTipsContent("Guild_ApplyBtnTextCancel") : SystemTips.GetTipsContent("Guild_ApplyBtnTextApply");
            m_ApplyBtnImg.sprite = value ? m_ApplyBtnCancelSprite : m_ApplyBtnNormalSprite;
        }
    }

    private bool m_IsSelected;
    public bool IsSelected
    {
        get { return m_IsSelected; }
        set {
            // A selected row is made non-clickable, and clearing the flag makes it clickable
            // again.
            GetComponent<Button>().interactable = !value;
            m_IsSelected = value;
        }
    }

    public UInt32 GuildId
    {
        get { return m_GuildInfo != null ? m_GuildInfo.id : 0; }
    }

    public void InitItem(DanceGroupBaseInfo itemInfo, Action<DanceGroupBaseInfo, int> onItemClick, int index, bool hasApplied)
    {
        SetRankNum(itemInfo.rank);
        m_GuildNameTxt.text = itemInfo.name;
        m_GuildIdTxt.text = SystemTips.GetTipsContent("All_Number", itemInfo.id.ToString());
        m_LevelTxt.text = SystemTips.GetTipsContent("All_Level") + itemInfo.level;
        m_HonourTxt.text = itemInfo.curHonor.ToString();
        m_CountTxt.text = itemInfo.memberCount + "/" + itemInfo.MaxMemberCount;
        HasApplied = hasApplied;

        // Clearing first keeps a repeated InitItem from stacking listeners, so one click reports
        // only the latest guild and index.
        GetComponent<Button>().onClick.RemoveAllListeners();
        // The lambda captures this call's itemInfo and index, and a null callback makes the click
        // do nothing.
        GetComponent<Button>().onClick.AddListener(()=> { if (onItemClick != null)onItemClick(itemInfo, index); });
        IsSelected = false;

        m_GuildInfo = itemInfo;
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    //申请加入帮派
    public void OnApplyBtnClick()
    {
        if (HasApplied)
        {
            PlayerCancelApplyJoinDanceGroupReq req = new PlayerCancelApplyJoinDanceGroupReq();
            req.id = m_GuildInfo.id;
            ClientNet.SendMessage(req);
        }
        else
        {
            PlayerApplyJoinDanceGroupReq req = new PlayerApplyJoinDanceGroupReq();
            req.id = m_GuildInfo.id;
            ClientNet.SendMessage(req);
        }

        // The state flips as soon as the request is sent, without waiting for a server reply.
        HasApplied = !HasApplied;
    }

    //联系会长
    public void OnContractBtnClick()
    {
        // When the player is this guild's leader, a tip is shown instead of opening a chat.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == m_GuildInfo.leaderId)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Guild_YouAreTheLeader"));
            return;
        }

        FriendInfo friendInfo = new FriendInfo();

        friendInfo.id = m_GuildInfo.leaderId;
        friendInfo.name = m_GuildInfo.leaderName;
        friendInfo.sex = (ESex)m_GuildInfo.leaderSex;
        friendInfo.isVIP = m_GuildInfo.leaderIsVip;
        friendInfo.vipLevel = m_GuildInfo.leaderVipLevel;

        FriendControl friendControl = FindObjectOfType<FriendControl>();

        // An active friend window is refreshed with the leader. If the window is inactive or none
        // is found, the friend window is opened with this info and the current scene window id.
        if (friendControl != null)
        {
            if (friendControl.gameObject.activeSelf)
            {
                friendControl.RefreshUI(friendInfo);
            }
            else
            {
                UIManager.ShowUISync(EWndID.UI_Friend, friendInfo, GlobalFunc.GetCurSceneWndID());
            }
        }
        else
        {
            UIManager.ShowUISync(EWndID.UI_Friend, friendInfo, GlobalFunc.GetCurSceneWndID());
        }
    }

    private void SetRankNum(int rank)
    {
        // Non-positive ranks log an error and return before anything is hidden, so the previous
        // rank display stays as it was.
        if (rank <= 0)
        {
            GlobalFunc.LogError("rank is error: " + rank);
            return;
        }

        m_RankText.gameObject.SetActive(false);
        for (int i = 0; i < m_RankImageList.Length; i++)
        {
            m_RankImageList[i].gameObject.SetActive(false);
        }

        // With three rank images the limit is 999, so rank 1000 is shown as text.
        if (rank > m_MaxRankValue)
        {
            m_RankText.gameObject.SetActive(true);
            m_RankText.text = rank.ToString();
        }
        else if (rank > 3)
        {
            // Image i shows the digit at 10^i, so the first image holds the units. For rank 42,
            // image 0 gets 42/1%10 = 2 and image 1 gets 42/10%10 = 4.
            for (int i = 0; i < GetCount(rank); i++)
            {
                m_RankImageList[i].gameObject.SetActive(true);
                m_RankImageList[i].sprite = m_NumArr[rank / (int)Math.Pow(10, i) % 10];
                m_RankImageList[i].SetNativeSize();
            }
        }
        else
        {
            m_RankImageList[0].gameObject.SetActive(true);
            // Ranks 1 to 3 use their own sprites, indexed by rank - 1.
            m_RankImageList[0].sprite = m_SpecialNumArr[rank - 1];
            m_RankImageList[0].SetNativeSize();
        }
    }

    private int GetCount(int data)
    {
        int digitCount = 1;
        // Counts decimal digits by dividing until the value reaches zero: 42 → 4 → 0 gives 2, and
        // 0 itself counts as one digit.
        while ((data = data / 10) != 0)
        {
            digitCount += 1;
        }

        return digitCount;
    }

    void Awake()
    {
        for (int i = 0; i < m_RankImageList.Length; i++)
        {
            // Adds 9·10^i for each image, giving the largest number all the images can show, for
            // example 9 + 90 + 900 = 999. Until this runs the limit is 0, and every positive rank
            // takes the text branch.
            m_MaxRankValue += (Math.Pow(10, i) * 9);
        }
    }
}
