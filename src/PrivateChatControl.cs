/*
 * Runs a private chat panel with one player. It shows that player's name, relation label and
 * location, appends clicked emotions and phrases to the input field, and sends text or voice
 * messages on the private channel. Outgoing messages go to the id held by FriendControl. The
 * displayed player's id, m_CurId, is set by RefreshUI and drives info-change refreshes and the
 * location link. OnEnable and OnDisable pair up event listeners and the emotion atlas, and Update
 * sets the input icon once the atlas has loaded.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class PrivateChatControl : MonoBehaviour
{
    [SerializeField]
    Text m_RealName;

    [SerializeField]
    Text m_CallName;

    [SerializeField]
    InputField m_SendText;

    [SerializeField]
    Image m_ImgIcon;

    [SerializeField]
    HalfChatLayout m_HalfChatLayout;

    [SerializeField]
    RectTransform m_MMOfflineImg;

    [SerializeField]
    Text m_LocationText;

    [SerializeField]
    RectTransform m_Location;

    const int m_NormalIconId = 101;
    /// <summary>
    /// Sprite name looked up from m_NormalIconId each time the panel is enabled.
    /// </summary>
    string m_EmotionIcon = string.Empty;
    AtlasLoader m_AtlasLoader;
    /// <summary>
    /// Reset on every enable, so Update assigns the icon again once the reloaded atlas is ready.
    /// </summary>
    bool m_IconSet = false;
    FriendControl m_FriendControl = null;
    ulong m_CurId = 0;

    void Awake()
    {
        m_HalfChatLayout.ItemMaxCount = 8;
        m_HalfChatLayout.IsPrivateChat = true;

        // Takes the first active FriendControl in the scene; JudgeRecord, OnSendVoice, OnSend and
        // ConfirmLocationLink all dereference it.
        m_FriendControl = UnityEngine.Object.FindObjectOfType<FriendControl>();
    }

    void OnClickNearestChat(string str)
    {
        // All three click handlers append the clicked text to the end of the input, keeping
        // whatever was already typed.
        m_SendText.text += str;
    }

    void OnClickEmotion(string str)
    {
        m_SendText.text += str;
    }

    void OnClickNormalChat(string str)
    {
        m_SendText.text += str;
    }

    void OnEnable()
    {
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);

        EventManager.AddU2UEventListener<Protocols.PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);

        EventManager.AddL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", Process_FriendInfoChangeNtf);
        // Lets the shared recorder ask this panel whether private voice chat is allowed for the
        // current friend.
        CommonUI.Instance.CommonRecord.JudgeRecordAction = JudgeRecord;

        m_EmotionIcon = ChatLogic.Instance.GetEmotionIconById(m_NormalIconId);
        // After this block, m_AtlasLoader holds a loader for the atlas named biaoqing.
        if (m_AtlasLoader != null)
        {
            // 如果不为空，判断是否有其他界面在使用，清理掉之后重新加表情图集
            if (m_AtlasLoader.AtlasName != "biaoqing")
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }
        }
        if (m_AtlasLoader == null)
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas("biaoqing");
        }
        m_IconSet = false;
    }

    void OnDisable()
    {
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);
        EventManager.RemoveU2UEventListener<Protocols.PlayerChatReq>("U2U_Chat_SendVoice", OnSendVoice);
        EventManager.RemoveL2UEventListener<ulong>("L2U_Friend_FriendInfoChangeNtf", Process_FriendInfoChangeNtf);

        if (m_AtlasLoader != null)
        {
            m_AtlasLoader.ReleaseAtlas();
            m_AtlasLoader = null;
        }
    }

    bool JudgeRecord()
    {
        return ChatLevelLimit.VoiceChatLevelLimitByChannel(Protocols.EChatChannel.Private, m_FriendControl.CurId);
    }

    void Process_FriendInfoChangeNtf(ulong infoId)
    {
        // Notifications about other players are ignored. The shown player is read from the friends
        // table, so the id must be present there.
        if (m_CurId == infoId)
            RefreshPlayerInfo(FriendLogic.Instance.WrapFriends[m_CurId]);
    }

    void Update()
    {
        // 图集读取后设置
        if (m_IconSet == false)
        {
            // Polled every frame until the loader reports ready; once the icon is set, this check
            // stops.
            if (m_AtlasLoader != null && m_AtlasLoader.AssetReady)
            {
                SetIconSprite(m_AtlasLoader.GetSprite(m_EmotionIcon));
                m_IconSet = true;
            }
        }   
    }

    public void OnShowPopupPanel()
    {
        CommonUI.Instance.EmotionPopupControl.ShowUI();
    }

    void OnSendVoice(Protocols.PlayerChatReq req)
    {
        // Voice requests carry the URL and length taken from the request and are sent with the
        // voice flag set.
        if (!JudgeAndSendOfflineChat(m_FriendControl.CurId, req.message))
            ChatLogic.Instance.SendPlayerChatReq(Protocols.EChatChannel.Private, true, m_FriendControl.CurId, req.message, req.voiceUrl, req.voiceSeconds);
    }

    public void OnSend()
    {
        // Matches a UTF-16 surrogate pair, so every character outside the Basic Multilingual
        // Plane, such as most emoji, is removed; "hi" followed by an emoji becomes "hi".
        string pattern = "[\\uD800-\\uDBFF][\\uDC00-\\uDFFF]";
        string message = m_SendText.text;
        message = Regex.Replace(message, pattern, string.Empty, RegexOptions.IgnoreCase);

        // A failed level check returns before the input is cleared, so the typed text stays in the
        // field.
        if (!ChatLevelLimit.ChatLevelLimitByChannel(Protocols.EChatChannel.Private, m_FriendControl.CurId)) { return; }

        // A message made only of removed characters counts as empty and gets the input tip instead
        // of being sent.
        if (message != string.Empty)
        {
            if (!JudgeAndSendOfflineChat(m_FriendControl.CurId, message))
            {
                ChatLogic.Instance.SendPlayerChatReq(Protocols.EChatChannel.Private, false, m_FriendControl.CurId, message, string.Empty, 0);
                GlobalFunc.Log("发送服务器私聊   " + m_FriendControl.CurId);
            }
            ChatLogic.Instance.AddNearestChat(message);
        }
        else
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_Input"));
        }
        m_SendText.text = string.Empty;
    }

    bool JudgeAndSendOfflineChat(ulong id, string message)
    {
        return false;
    }

    void RefreshPlayerInfo(WrapFriendInfo info)
    {
        // A remark name is shown first, with the real name in parentheses: remark R and name N
        // give "R(N)" inside the chatting tip.
        if (!string.IsNullOrEmpty(info.friendInfo.remarksName))
            m_RealName.text = SystemTips.GetTipsContent("PrivateChat_Chating", info.friendInfo.remarksName + "(" + info.friendInfo.name + ")");
        else
            m_RealName.text = SystemTips.GetTipsContent("PrivateChat_Chating", info.friendInfo.name);

        //-----Check Location
        if (info.friendInfo.isOnline == true)
        {
            m_Location.gameObject.SetActive(true);
            // Online players get a location line. Dance rooms add the line, scene index and state,
            // party rooms add the line and scene index, and other scenes show the line only.
            if (info.friendInfo.position.sceneType == (uint)Protocols.ESceneType.DanceRoom)
            {
                m_LocationText.text = SystemTips.GetTipsContent("Friend_LocationInDanceRoom", info.friendInfo.position.lineId.ToString(),
                   info.friendInfo.position.sceneIndex.ToString(), GetFriendStateName((Protocols.EDanceSceneState)info.friendInfo.position.inSceneState));
            }
            else if (info.friendInfo.position.sceneType == (uint)Protocols.ESceneType.PartyRoom)
            {
                m_LocationText.text = SystemTips.GetTipsContent("Friend_LocationInPartyRoom", info.friendInfo.position.lineId.ToString(), info.friendInfo.position.sceneIndex.ToString());
            }
            else
            {
                m_LocationText.text = SystemTips.GetTipsContent("Friend_LocationOnlyLine", info.friendInfo.position.lineId.ToString());
            }
            m_Location.sizeDelta = new Vector2(m_LocationText.preferredWidth, m_Location.sizeDelta.y);
        }
        else
            m_Location.gameObject.SetActive(false);

        Protocols.ERelationType playerRelation = FriendLogic.Instance.GetRelationById(info.friendInfo.id);
        if (playerRelation == Protocols.ERelationType.Friend)
        {
            // Friends show a title from the social call table, found by their call id. Without
            // one, the couple tip is shown if this friend is the main player's lover; otherwise
            // the title is empty.
            StaticData.SocialCallStaticData socialCallData = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.SocialCallStaticData>(info.friendInfo.call);
            if (null == socialCallData)
            {
                if (CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null
                    && info.friendInfo.id == CoupleLogic.Instance.MyCoupleData.GetCoupleData().GetLoverId(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId))
                    m_CallName.text = SystemTips.GetTipsContent("PrivateChat_Couple");
                else
                    m_CallName.text = string.Empty;
            }
            else
                m_CallName.text = socialCallData.Name;

            // The offline marker appears only for an offline friend whose puid is non-empty and
            // present in MomoFriends.
            m_MMOfflineImg.gameObject.SetActive(!string.IsNullOrEmpty(info.friendInfo.puid) && FriendLogic.Instance.MomoFriends.ContainsKey(info.friendInfo.puid) && !info.friendInfo.isOnline);
        }
        else
        {
            m_CallName.text = SystemTips.GetTipsContent("PrivateChat_Stranger");
            m_MMOfflineImg.gameObject.SetActive(false);
        }
    }

    public void RefreshUI(WrapFriendInfo info)
    {
        RefreshPlayerInfo(info);
        m_HalfChatLayout.RefreshChatNtf(info.privateChats);
        // m_CurId is set after the refresh, so handlers that read it see the new player only once
        // this method returns.
        m_CurId = info.friendInfo.id;
    }

    public void HandleChatNtf(ChatInfo ntf)
    {
        m_HalfChatLayout.HandleChatNtf(ntf);
    }

    string GetFriendStateName(Protocols.EDanceSceneState state)
    {
        // Any state other than None, Waiting or Playing is shown as Waiting, so the tip key is
        // always DanceSceneState_None, DanceSceneState_Waiting or DanceSceneState_Playing.
        switch (state)
        {
            case Protocols.EDanceSceneState.None:
            case Protocols.EDanceSceneState.Waiting:
            case Protocols.EDanceSceneState.Playing:
                break;
            default:
                state = Protocols.EDanceSceneState.Waiting;
                break;
        }

        return SystemTips.GetTipsContent("DanceSceneState_" + state.ToString());
    }

    void SetIconSprite(Sprite sprite)
    {
        if (sprite != null)
        {
            // A null sprite leaves the icon unchanged, and a sprite with the same name as the
            // current one is not reassigned.
            if (m_ImgIcon.sprite == null || m_ImgIcon.sprite.name != sprite.name)
            {
                m_ImgIcon.sprite = sprite;
            }
        }
    }

    public void OnClickLocation()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Friend_LocationLinkTips"), string.Empty), ConfirmLocationLink);
    }

    void ConfirmLocationLink()
    {
        Protocols.FriendInfo curInfo = null;
        // The shown player is looked up among friends first, then among strangers; if neither
        // holds m_CurId, nothing happens.
        if (FriendLogic.Instance.WrapFriends.ContainsKey(m_CurId))
            curInfo = FriendLogic.Instance.WrapFriends[m_CurId].friendInfo;
        else if (FriendLogic.Instance.WrapStrangers.ContainsKey(m_CurId))
            curInfo = FriendLogic.Instance.WrapStrangers[m_CurId].friendInfo;

        if (curInfo != null)
        {
            // Dance rooms send the player to the dance waiting room destination and every other
            // scene to the world. Travel then starts and the friend panel closes.
            if (curInfo.position.sceneType == (uint)Protocols.ESceneType.DanceRoom)
            {
                FriendLogic.Instance.LocationLinkData.GenerateDestLocations(EPlayerLocation.DANCEWAITROOM, curInfo.position.lineId, curInfo.position.sceneIndex);
            }
            else
                FriendLogic.Instance.LocationLinkData.GenerateDestLocations(EPlayerLocation.WORLD, curInfo.position.lineId, curInfo.position.sceneIndex);

            FriendLogic.Instance.LocationLinkData.GotoCurDestLocation();
            m_FriendControl.OnClickCloseBtn();
        }
    }
}
