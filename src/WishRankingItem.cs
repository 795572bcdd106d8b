/*
 * Fills one row of the wish-star ranking: a badge for the top three, the star count, the player's
 * face, and, for other players, an expand button that opens the operate panel. Each RefreshUI also
 * asks the server for the player's base info. The reply comes back as an event that every enabled
 * row hears, and a row uses it only when the id matches its own m_PlayerId. The info is then
 * handed to the add-friend item as a FriendInfo.
 */
using UnityEngine;
using Protocols;

public class WishRankingItem : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.UI.Image m_FirstImg;
    [SerializeField]
    private UnityEngine.UI.Image m_SecondImg;
    [SerializeField]
    private UnityEngine.UI.Image m_ThirdImg;
    [SerializeField]
    private AddFriendItem m_AddFriendItem;
    [SerializeField]
    private UnityEngine.UI.Text m_LightNumTxt;
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private GameObject m_ExpendBtn;

    private ulong m_PlayerId;
    private WishView m_WishView;

    public void Atach(WishView wishView)
    {
        this.m_WishView = wishView;
    }

    public void RefreshUI(int rankingIdx, WishStarRanking wishStarRanking)
    {
        // rankingIdx is one-based: 1 to 3 show the first, second or third badge, and any other
        // value hides all three.
        switch(rankingIdx)
        {
            case 1:
                m_FirstImg.gameObject.SetActive(true);
                m_SecondImg.gameObject.SetActive(false);
                m_ThirdImg.gameObject.SetActive(false);
                break;
            case 2:
                m_FirstImg.gameObject.SetActive(false);
                m_SecondImg.gameObject.SetActive(true);
                m_ThirdImg.gameObject.SetActive(false);
                break;
            case 3:
                m_FirstImg.gameObject.SetActive(false);
                m_SecondImg.gameObject.SetActive(false);
                m_ThirdImg.gameObject.SetActive(true);
                break;
            default:
                m_FirstImg.gameObject.SetActive(false);
                m_SecondImg.gameObject.SetActive(false);
                m_ThirdImg.gameObject.SetActive(false);
                break;
        }
        m_LightNumTxt.text = SystemTips.GetTipsContent("Wish_LightNum", wishStarRanking.wishStar.ToString());
        m_PlayerId = wishStarRanking.playerInfo.id;
        // The player's own row hides the expand button and does not set OnExpendAction.
        if (m_PlayerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_ExpendBtn.SetActive(false);
        }
        else
        {
            m_ExpendBtn.SetActive(true);
            m_AddFriendItem.OnExpendAction= OnExpend;
        }

        m_FaceItem.InitImageItem(m_PlayerId, wishStarRanking.playerInfo.sex, wishStarRanking.playerInfo.headIcon, wishStarRanking.playerInfo.headFrameID);

        // The base info request goes out on every refresh and starts the network wait for its
        // response; the data arrives later through HandleGetPlayerBaseInfo.
        Protocols.GetPlayerBaseInfoReq req = new Protocols.GetPlayerBaseInfoReq();
        req.playerId = m_PlayerId;
        ClientNet.SendMessage(req);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_BASEINFO_RSP);
    }

    private void RefreshPlayerBaseInfo(PlayerBaseInfo playerInfo)
    {
        // Only the fields listed are copied from PlayerBaseInfo into a new FriendInfo; the others
        // keep their defaults.
        FriendInfo friendInfo = new FriendInfo();
        friendInfo.headIcon = playerInfo.headIcon;
        friendInfo.id = playerInfo.id;
        friendInfo.level = playerInfo.level;
        friendInfo.name = playerInfo.name;
        friendInfo.sex = playerInfo.sex;
        friendInfo.vipLevel = playerInfo.vipLevel;
        friendInfo.isVIP = playerInfo.isVIP;
        friendInfo.headFrameID = playerInfo.headFrameID;

        m_AddFriendItem.FriendInfo = friendInfo;
    }

    private void OnExpend()
    {
        CommonUI.Instance.OperatePanel.InitView(EOperateFromType.Wish, null, m_PlayerId);
    }

    void OnEnable()
    {
        // Replies are handled only while the row is enabled, since the listener is added here and
        // removed in OnDisable.
        EventManager.AddL2UEventListener<PlayerBaseInfo>("L2U_Common_GetPlayerBaseInfo", HandleGetPlayerBaseInfo);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerBaseInfo>("L2U_Common_GetPlayerBaseInfo", HandleGetPlayerBaseInfo);
        // Disabling also releases the face image that RefreshUI set up.
        m_FaceItem.RelaseImage();
    }

    private void HandleGetPlayerBaseInfo(PlayerBaseInfo info)
    {
        // Every row hears every reply, so the id check keeps one player's info from landing in
        // another row.
        if (info.id == m_PlayerId)
        {
            RefreshPlayerBaseInfo(info);
        }
    }
}
