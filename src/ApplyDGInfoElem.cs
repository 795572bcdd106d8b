/*
 * Fills one row of the list of groups the player has applied to, using a BasicDanceGroup, and
 * turns the row's buttons into network requests. InitDanceGroupInfo must run first, because it
 * stores the record and the id that the click handlers read later. The apply and cancel handlers
 * send a request carrying that id. The chat handler builds a FriendInfo for the group's leader and
 * opens or refreshes the friend window.
 */
using UnityEngine;
using UnityEngine.UI;


using Protocols;

/// <summary>
/// 已申请的舞团列表
/// </summary>
public class ApplyDGInfoElem : MonoBehaviour
{
    [SerializeField]
    Image m_BackGroundImage = null;
    [SerializeField]
    Image m_RankImage = null;
    [SerializeField]
    Text m_RankText = null;
    [SerializeField]
    Text m_DanceGroupID = null;
    [SerializeField]
    Text m_DanceGroupName = null;
    [SerializeField]
    Text m_DanceGroupLevel = null;
    [SerializeField]
    Text m_HonorValue = null;
    [SerializeField]
    Text m_DanceGroupCount = null;
    [SerializeField]
    GameObject m_SelectBox = null;
    [SerializeField]
    GameObject m_ApplyDGBuuton = null;
    [SerializeField]
    GameObject m_CancelDGButton = null;

    /// <summary>
    /// Kept by InitDanceGroupInfo so that OnChatDGLeader can read the leader fields later.
    /// </summary>
    private BasicDanceGroup m_BasicDanceGroup;
    /// <summary>
    /// Indexed by rank - 1, so ranks 1 to 3 pick entries 0 to 2.
    /// </summary>
    public Sprite[] m_RankSprites = new Sprite[3];
    /// <summary>
    /// Entries 0 to 2 are the backgrounds for ranks 1 to 3, and entry 3 is used for every other
    /// rank.
    /// </summary>
    public Sprite[] m_BGSprites = new Sprite[4];

    /// <summary>
    /// 舞团ID
    /// </summary>
    public uint DanceGroupID
    {
        get;
        set;
    }

    public void InitDanceGroupInfo(BasicDanceGroup danceGroupInfo)
    {
        m_BasicDanceGroup = danceGroupInfo;
        DanceGroupID = danceGroupInfo.DanceGroupInfo.id;
        int rank = danceGroupInfo.DanceGroupInfo.rank;
        // Ranks 1 to 3 get an image badge and a matching background. Any higher rank shows its
        // number as text, so rank 7 shows "7" over background entry 3.
        if (rank <= 3)
        {
            m_RankImage.enabled = true;
            m_BackGroundImage.sprite = m_BGSprites[rank - 1];
            m_RankImage.sprite = m_RankSprites[rank - 1];
            m_RankImage.SetNativeSize();
            m_RankText.enabled = false;
        }
        else
        {
            m_BackGroundImage.sprite = m_BGSprites[3];
            m_RankImage.enabled = false;
            m_RankText.enabled = true;
            m_RankText.text = rank.ToString();
        }
        m_DanceGroupID.text = danceGroupInfo.DanceGroupInfo.id.ToString();
        m_DanceGroupName.text = danceGroupInfo.DanceGroupInfo.name;
        m_DanceGroupLevel.text = danceGroupInfo.DanceGroupInfo.level.ToString();
        // This row shows curHonor, while the page row in DanceGroupInfoElem shows totalHonor.
        m_HonorValue.text = danceGroupInfo.DanceGroupInfo.curHonor.ToString();
        // Shown as members over capacity, for example 12/30.
        m_DanceGroupCount.text = danceGroupInfo.DanceGroupInfo.memberCount.ToString()+ '/' + danceGroupInfo.DanceGroupInfo.MaxMemberCount.ToString();
        // Exactly one of the apply and cancel buttons is visible, chosen by the applied flag.
        if (danceGroupInfo.m_IsApplied)
        {
            m_ApplyDGBuuton.SetActive(false);
            m_CancelDGButton.SetActive(true);
        }
        else
        {
            m_ApplyDGBuuton.SetActive(true);
            m_CancelDGButton.SetActive(false);
        }
    }

    public void OnClickApplayDG()
    {
        GlobalFunc.Log("Apply");
        // The request carries only the id stored by InitDanceGroupInfo.
        PlayerApplyJoinDanceGroupReq apply = new PlayerApplyJoinDanceGroupReq();
        apply.id = DanceGroupID;
        ClientNet.SendMessage(apply);
    }

    public void OnCancelDGApply()
    {
        GlobalFunc.Log("Cancel");
        PlayerCancelApplyJoinDanceGroupReq cancel = new PlayerCancelApplyJoinDanceGroupReq();
        cancel.id = DanceGroupID;
        ClientNet.SendMessage(cancel);
    }

    public void OnChatDGLeader()
    {
        FriendInfo info = new FriendInfo();
        info.id = m_BasicDanceGroup.DanceGroupInfo.leaderId;
        info.name = m_BasicDanceGroup.DanceGroupInfo.leaderName;
        info.isVIP = m_BasicDanceGroup.DanceGroupInfo.leaderIsVip;
        info.vipLevel = m_BasicDanceGroup.DanceGroupInfo.leaderVipLevel;
        info.sex = (ESex)m_BasicDanceGroup.DanceGroupInfo.leaderSex;

        // Reuses a FriendControl already in the scene. If its object is active, the chat target is
        // swapped in place. If it is inactive, or no FriendControl exists, the friend window is
        // opened synchronously over the current scene window.
        FriendControl friendShow = FindObjectOfType<FriendControl>();
        if (friendShow != null)
        {
            if (friendShow.gameObject.activeSelf)
                friendShow.RefreshUI(info);
            else
                UIManager.ShowUISync(EWndID.UI_Friend, info, GlobalFunc.GetCurSceneWndID());
        }
        else
        {
            UIManager.ShowUISync(EWndID.UI_Friend, info, GlobalFunc.GetCurSceneWndID());
        }
    }
}
