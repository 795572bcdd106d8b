/*
 * Runs the wedding-room window for launching fireworks and sending a paid loudspeaker chat
 * message. FireWorkItem buttons call EmissionFireWork, which checks WeddingRoomLogic locally and
 * sends a FireworksReq. The effect plays only when the server's FireworksNtf arrives in
 * OnPlayFireWorkNtf, which registers the firework and calls PlayFireWorkEffect. Effect instances
 * move between an idle pool and an active list, and StopEffect returns a finished one to the pool.
 * Item counts are refreshed on show, on bag updates and after the local player's own launch, which
 * also starts that item's cooldown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Protocols;
using Protocols.Error;
using StaticData;

public class FireWorksControl : UIWindow
{
    [SerializeField]
    private FireWorkItem[] m_FireWorks;

    [SerializeField]
    private Transform m_FireWorkEffectParent;

    [SerializeField]
    private FireWorkEffect[] m_PreFireWorkEffectList;

    [SerializeField]
    private RectTransform m_FireWorkPosition;

    [SerializeField]
    private UnityEngine.UI.Text m_MyBlessText;

    [SerializeField]
    private UnityEngine.UI.InputField m_XinDongInputField;

    [SerializeField]
    private GameObject m_XinDongChatView;

    /// <summary>
    /// Idle effect instances kept for reuse. PlayFireWorkEffect takes the first one with a matching
    /// level, and StopEffect puts finished ones back.
    /// </summary>
    private List<FireWorkEffect> m_FreeEffectPool = new List<FireWorkEffect>();
    /// <summary>
    /// Despite its name, this list holds the effects that are currently playing. StopEffect moves
    /// an entry from here to the pool, and OnDoDestroy destroys whatever is left in both lists.
    /// </summary>
    private List<FireWorkEffect> m_FreeEffectList = new List<FireWorkEffect>();

    /// <summary>
    /// Anchored position of the firework area when uiData is true; the next field is used when it
    /// is false.
    /// </summary>
    private Vector2 m_WeddingOutPosition = new Vector2(-279, 59);

    private Vector2 m_WeddingInPosition = new Vector2(-60, 240);

    protected override void PrepareToShow(object uiData)
    {
        // Binds each FireWorkItem to this window and loads its bag count before the window is
        // shown.
        InitFireWorks();
        m_MyBlessText.text = WeddingRoomLogic.Instance.m_MyBlessValue.ToString();

        m_XinDongChatView.SetActive(false);
        m_XinDongInputField.placeholder.GetComponent<UnityEngine.UI.Text>().text = SystemTips.GetTipsContent("WeddingRoom_SpeakerContent");

        // When uiData is given it must be a boxed bool. Null keeps the anchored position from the
        // previous show.
        if (uiData != null)
        {
            bool isOut = (bool)uiData;
            if (isOut)
            {
                m_FireWorkPosition.anchoredPosition = m_WeddingOutPosition;
            }
            else
            {
                m_FireWorkPosition.anchoredPosition = m_WeddingInPosition;
            }
        }
    }

    protected override void ReadyToShow(object uiData)
    {
        
    }

    /// <summary>
    /// Each listener added here has a removal in OnDoDisable with the same key and handler, so the
    /// window receives no events while disabled. Keep the two lists paired when adding events.
    /// </summary>
    protected override void OnDoEnable()
    {
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
        EventManager.AddL2UEventListener<ErrorID, EFireWorkLevel>("L2U_Wedding_FireworksFailRsp", OnPlayFireWorkFailRSP);
        EventManager.AddL2UEventListener<FireworksNtf>("L2U_Wedding_FireworksNtf", OnPlayFireWorkNtf);
		EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnItemUpdateNtf);
        EventManager.AddL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", OnHandleBlessingValueChangedNtf);
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
        EventManager.AddU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickEmotion", OnClickEmotion);
		EventManager.RemoveL2UEventListener<ErrorID, EFireWorkLevel>("L2U_Wedding_FireworksFailRsp", OnPlayFireWorkFailRSP);
        EventManager.RemoveL2UEventListener<FireworksNtf>("L2U_Wedding_FireworksNtf", OnPlayFireWorkNtf);
		EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnItemUpdateNtf);
        EventManager.RemoveL2UEventListener<WeddingSceneBlessingValueChangedNtf>("L2U_WEDDINGSCENE_BLESSING_VALUE_CHANGED_NTF", OnHandleBlessingValueChangedNtf);
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNormalChat", OnClickNormalChat);
        EventManager.RemoveU2UEventListener<string>("U2U_Chat_ClickNearestChat", OnClickNearestChat);
    }

    /// <summary>
    /// All three chat-click handlers append the clicked text to the input field instead of
    /// replacing it.
    /// </summary>
    void OnClickNearestChat(string str)
    {
        m_XinDongInputField.text += str;
    }

    void OnClickNormalChat(string str)
    {
        m_XinDongInputField.text += str;
    }

    void OnClickEmotion(string str)
    {
        m_XinDongInputField.text += str;
    }

    /// <summary>
    /// Replaces the value read from WeddingRoomLogic in PrepareToShow with the contribution carried
    /// by the notification.
    /// </summary>
    private void OnHandleBlessingValueChangedNtf(WeddingSceneBlessingValueChangedNtf ntf)
    {
        m_MyBlessText.text = ntf.myBlessingContribution.ToString();
    }

    public void OnShowXinDongChatView()
    {
        m_XinDongChatView.SetActive(true);
    }

    public void OnHideXinDongChatView()
    {
        m_XinDongChatView.SetActive(false);
    }

    /// <summary>
    /// Checks run in this order. The speaker item must exist in static data and be held at least
    /// once. Surrogate pairs are then stripped, and the level limit must pass unless the text is a
    /// GM command. Empty text falls back to the placeholder, and the shown length must be at most
    /// 30.
    /// </summary>
    public void OnSendMessage()
    {
        
        int count = ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.xinDongLoudSpeakerItemId);
        ItemStaticData itemStatic = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.ChatSetting.xinDongLoudSpeakerItemId);
        if (itemStatic == null)
        {
            return;
        }
        if (count == 0)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("ItemNotEnough", itemStatic.Name), false);
            return ;
        }

        // Matches a UTF-16 high surrogate followed by a low surrogate, so characters outside the
        // Basic Multilingual Plane, such as most emoji, are removed.
        string pattern = "[\\uD800-\\uDBFF][\\uDC00-\\uDFFF]";
        string sendMsg = m_XinDongInputField.text;
        sendMsg = System.Text.RegularExpressions.Regex.Replace(sendMsg, pattern, string.Empty, RegexOptions.IgnoreCase);
        // GM commands skip the level check. Any other text stops here when ChatLevelLimitByChannel
        // returns false.
        if(!ChatLinkData.JudgeGMCommand(sendMsg) && !ChatLevelLimit.ChatLevelLimitByChannel(EChatChannel.XinDongSpeaker, 0))
        {
            return;
        }
        // An empty field sends the placeholder text set in PrepareToShow.
        if (sendMsg == string.Empty || sendMsg == null)
        {
            sendMsg = m_XinDongInputField.placeholder.GetComponent<UnityEngine.UI.Text>().text;
        }

        //显示与隐藏debug
        if (sendMsg == "//log")
        {
			GameMain.maingame.DebugPanel.enabled = !GameMain.maingame.DebugPanel.enabled;
            m_XinDongInputField.text = string.Empty;
            return;
        }

        // Length is measured with ChatLinkData.GetShowLength, not string.Length. A result of 31 or
        // more shows a tip and leaves the text in the field.
        int length = ChatLinkData.GetShowLength(sendMsg);
        if (length > 30)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("HalfChat_NotSendLong"), true);
            return;
        }

        // Only a message that is actually sent is stored as a nearest chat entry; the field is
        // then cleared and the view closed.
        ChatLogic.Instance.SendPlayerChatReq(EChatChannel.XinDongSpeaker, false, 0, sendMsg, string.Empty, 0);
        ChatLogic.Instance.AddNearestChat(sendMsg);
        m_XinDongInputField.text = string.Empty;
        OnHideXinDongChatView();
    }

    public void OnShowPopupPanel()
    {
        CommonUI.Instance.EmotionPopupControl.ShowUI(null, null, true);
    }

    /// <summary>
    /// Called when an effect finishes. It moves the effect from the playing list to the idle pool
    /// and removes its FireWorkInfo from WeddingRoomLogic.
    /// </summary>
    public void StopEffect(FireWorkEffect effect, FireWorkInfo fireworkInfo)
    {
        m_FreeEffectList.Remove(effect);
        m_FreeEffectPool.Add(effect);
        WeddingRoomLogic.Instance.RemoveFirework(fireworkInfo);
    }

    /// <summary>
    /// Handles the server's broadcast of a launch by any player. The shared counter gives each
    /// FireWorkInfo a new index. If CanPlayFireWork accepts it, the info is added to
    /// WeddingRoomLogic before the effect plays.
    /// </summary>
    private void OnPlayFireWorkNtf(FireworksNtf ntf)
    {
        WeddingRoomLogic.Instance.m_IndexCount++;
        FireWorkInfo fireworkInfo = new FireWorkInfo();
        fireworkInfo.index = WeddingRoomLogic.Instance.m_IndexCount;
        fireworkInfo.level = (int)ntf.req.level;

        float continueTime = 0.0f;
        // Duration per level: Free lasts 30 seconds, while Normal and Advance last 3 seconds. Any
        // other level keeps 0. PlayFireWorkEffect reuses this value as the cooldown.
        switch (ntf.req.level)
        {
            case EFireWorkLevel.Free:
            {
                    continueTime = 30.0f;
                    break;
            }
            case EFireWorkLevel.Normal:
            {
                    continueTime = 3.0f;
                    break;
            }
            case EFireWorkLevel.Advance:
            {
                    continueTime = 3.0f;
                    break;
            }
        }

        fireworkInfo.continueTime = continueTime;
        fireworkInfo.plyayerid = ntf.playerId;
        fireworkInfo.x = ntf.req.x;
        fireworkInfo.y = ntf.req.y;

        bool bcan = WeddingRoomLogic.Instance.CanPlayFireWork(fireworkInfo);
        if (bcan)
        {
            WeddingRoomLogic.Instance.AddFireWork(fireworkInfo);
            PlayFireWorkEffect(fireworkInfo);
        }
    }
	
	/// <summary>
	/// Success and ItemNotEnough show nothing. Every other error opens a tips box whose text is
	/// looked up by the error's enum name.
	/// </summary>
	private void OnPlayFireWorkFailRSP(ErrorID error, EFireWorkLevel level)
	{
		switch(error)
		{
		case ErrorID.Success:
			break;
		case ErrorID.ItemNotEnough:
			break;
			
		default:
		{
			CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent((error).ToString()), string.Empty, null, false), null);
		}
			break;
		}	
	}

    /// <summary>
    /// Any bag change rebinds every item and reloads its count.
    /// </summary>
    private void OnItemUpdateNtf(List<GridItem> itemList)
    {
        InitFireWorks();
    }
        
    /// <summary>
    /// The FireWorkInfo built here only feeds CanPlayFireWork and is never stored. The firework is
    /// added and played later, when FireworksNtf arrives. The shared index counter is incremented
    /// here and again in OnPlayFireWorkNtf.
    /// </summary>
    public void EmissionFireWork(EFireWorkLevel level)
    {
        Vector2 pos = GetRandomPos();

        WeddingRoomLogic.Instance.m_IndexCount++;
        FireWorkInfo fireworkInfo = new FireWorkInfo();
        fireworkInfo.index = WeddingRoomLogic.Instance.m_IndexCount;
        fireworkInfo.level = (int)level;

        float continueTime = 0.0f;
        switch (level)
        {
            case EFireWorkLevel.Free:
                {
                    continueTime = 30.0f;
                    break;
                }
            case EFireWorkLevel.Normal:
                {
                    continueTime = 3.0f;
                    // Normal fireworks keep the random x but are pinned to y = -200, the bottom of
                    // the random range.
                    pos.y = -200;
                    break;
                }
            case EFireWorkLevel.Advance:
                {
                    continueTime = 3.0f;
                    break;
                }
        }

        fireworkInfo.continueTime = continueTime;
        fireworkInfo.x = pos.x;
        fireworkInfo.y = pos.y;

        // If the check fails, no request is sent and a too-many-fireworks tip is shown instead.
        bool bcan = WeddingRoomLogic.Instance.CanPlayFireWork(fireworkInfo);
        if (bcan)
        {
            FireworksReq req = new FireworksReq();
            req.x = pos.x;
            req.y = pos.y;
            req.level = level;

            ClientNet.SendMessage(req);
        }
        else
        {   
            string content = SystemTips.GetTipsContent("Wedding_FireWorksTooMuch");
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content, string.Empty, null, false), null);
        }
    }

    /// <summary>
    /// Integer Random.Range excludes the maximum, so x falls in -400..399 and y in -200..199.
    /// </summary>
    private Vector2 GetRandomPos()
    {
        return new Vector2()
        {
            x = Random.Range(-400, 400),
            y = Random.Range(-200, 200)
        };
    }

    private void InitFireWorks()
    {
        for (int i = 0; i < m_FireWorks.Length; ++i)
        {
            FireWorkItem item = m_FireWorks[i];
            item.InitFireWork(this);
            item.InitData(GetFireworkItemCount(item.m_FireWorkLevel));
        }
    }

    /// <summary>
    /// Normal and Advance return the counts of their cost items, and Max returns the loudspeaker
    /// item count. Every other level, including Free, returns 0.
    /// </summary>
    private int GetFireworkItemCount(EFireWorkLevel fireworkLevel)
    {
        if (fireworkLevel == EFireWorkLevel.Normal)
        {
            return ItemBagLogic.Instance.GetItemCount(ServerSetting.CoupleSetting.normalFireworkCostItemId);
        }
        else if (fireworkLevel == EFireWorkLevel.Advance)
        {
            return ItemBagLogic.Instance.GetItemCount(ServerSetting.CoupleSetting.advanceFireworkCostItemId);
        }
        else if (fireworkLevel == EFireWorkLevel.Max)
        {
			return ItemBagLogic.Instance.GetItemCount(ServerSetting.ChatSetting.xinDongLoudSpeakerItemId);
        }
        return 0;
    }

    /// <summary>
    /// Takes a pooled effect of the same level first. Otherwise it instantiates
    /// m_PreFireWorkEffectList[info.level], which requires the level to be below the array length;
    /// failing both, nothing plays.
    /// </summary>
    private void PlayFireWorkEffect(FireWorkInfo info)
    {
        FireWorkEffect fireworkEffect = null;
        for (int i = 0; i < m_FreeEffectPool.Count; ++i)
        {
            if (info.level == (int)m_FreeEffectPool[i].FireWorkLevl)
            {
                fireworkEffect = m_FreeEffectPool[i];
                m_FreeEffectPool.Remove(fireworkEffect);
                break;
            }
        }

        // The prefab array is indexed by the numeric level, for example level 2 uses element 2.
        if (fireworkEffect == null && info.level < m_PreFireWorkEffectList.Length)
        {
            GameObject effectObj = Object.Instantiate(m_PreFireWorkEffectList[info.level].gameObject);
            fireworkEffect = effectObj.GetComponent<FireWorkEffect>();
            fireworkEffect.InitTemplate(m_FireWorkEffectParent, this);
        }

        if (fireworkEffect != null)
        {
            m_FreeEffectList.Add(fireworkEffect);
            fireworkEffect.RefreshData(info);
        }

        // Only for the local player's own launch are that level's items recounted and given a
        // cooldown of info.continueTime, for example 30 seconds after a Free firework.
        if (GamePlayer.MainPlayer != null && GamePlayer.MainPlayer.PlayerAttr != null && info.plyayerid == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            for (int i = 0; i < m_FireWorks.Length; ++i)
            {
                FireWorkItem item = m_FireWorks[i];
                if ((int)item.m_FireWorkLevel == info.level)
                {
                    item.InitData(GetFireworkItemCount(item.m_FireWorkLevel));
                    item.StartCD(info.continueTime);
                }
            }
        }
    }

    /// <summary>
    /// Destroys pooled and playing effect objects, clears WeddingRoomLogic's firework list so no
    /// entry outlives its effect, then releases each item's atlas.
    /// </summary>
    protected override void OnDoDestroy()
    {
        while (m_FreeEffectPool.Count > 0)
        {
            FireWorkEffect effect = m_FreeEffectPool[0];
            m_FreeEffectPool.Remove(effect);
            Object.Destroy(effect.gameObject);
        }

        while (m_FreeEffectList.Count > 0)
        {
            FireWorkEffect effect = m_FreeEffectList[0];
            m_FreeEffectList.Remove(effect);
            Object.Destroy(effect.gameObject);
        }

        WeddingRoomLogic logic = WeddingRoomLogic.Instance;
        logic.m_FireWorkList.Clear();

        for (int i = 0; i < m_FireWorks.Length; ++i)
        {
            m_FireWorks[i].ReleaseAtlas();
        }
    }
}
