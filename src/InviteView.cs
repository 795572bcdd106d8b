/*
 * Drives one popup panel through five modes: sending a date invite, answering one, showing the
 * date success card, writing a greeting, and receiving a greeting. Each public entry method sets
 * m_State, fills that mode's widgets and ends with RefreshView, which turns on the one child panel
 * that matches the state. Button handlers send requests through ActivityLogic and then close the
 * panel through CommonUI's LoveInviteControl. Clicking the greeting sender's head requests that
 * player's attributes, and a coroutine hides the broadcast effect while the personal board sits
 * beside this view, then puts it back.
 */
using System;
using System.Collections;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class InviteView : MonoBehaviour
{
    /// <summary>
    /// Selects which child panel RefreshView shows: Invite, BeInvited, DateSuccess, Greeting and
    /// BeGreeting pair with m_Invite, m_BeInvite, m_Success, m_Greeting and m_BeGreeting.
    /// </summary>
    private enum EInviteState
    {
        Invite,
        BeInvited,
        DateSuccess,
        Greeting,
        BeGreeting
    }

    [SerializeField] private GameObject m_Invite;

    [SerializeField] private GameObject m_BeInvite;

    [SerializeField] private GameObject m_Success;

    [SerializeField] private GameObject m_Greeting;

    [SerializeField] private GameObject m_BeGreeting;

    /// <summary>
    /// In Greeting mode this is the broadcast choice; Greeting turns it off each time, and
    /// OnClickSendGreetingBtn and SendGreetingReq read it.
    /// </summary>
    [SerializeField] private Toggle m_Toggle;

    [SerializeField] private InputField m_InviteInputField;

    [SerializeField] private Text m_BeInviteText;

    [SerializeField] private InputField m_GreetingInputField;

    [SerializeField] private Text m_ToGreetingTip;

    [SerializeField] private Text m_BeGreetingText;

    [SerializeField] private FaceItem m_SelfFaceItem;

    [SerializeField] private FaceItem m_CoupleFaceItem;

    [SerializeField] private FaceItem m_BeGreetingFaceItem;

    [SerializeField] private Text m_SelfName;

    [SerializeField] private Text m_CoupleName;

    [SerializeField] private Text m_SuccessText;

    [SerializeField] private GameObject m_SelfMan;

    [SerializeField] private GameObject m_SelfWomen;

    [SerializeField] private GameObject m_CoupleMan;

    [SerializeField] private GameObject m_CoupeWoman;

    /// <summary>
    /// Visible only for players without a couple; its isOn is the inverse of
    /// ShowLoverDateInviteBox, and OnClickToggle writes the inverse back.
    /// </summary>
    [SerializeField] private Toggle m_DontShowToggle;

    [SerializeField] private Text m_IntimacyText;

    [SerializeField] private Text m_IntimacyTipText;

    [SerializeField] private Text m_CostMBText;

    [SerializeField] private Text m_BeGreetingTip;

    [SerializeField] private Text m_SenderPlayerName;

    /// <summary>
    /// Broadcast particle effect; BeGreeting shows it only for broadcast greetings, and
    /// CheckPersonalBoard hides it and later restores it.
    /// </summary>
    [SerializeField] private GameObject m_Effect;


    [SerializeField] private GameObject m_Discount;

    [SerializeField] private Text m_DiscountText;

    [SerializeField] private Text m_LoveValueText;

    /// <summary>
    /// Sender of the last greeting filled in by BeGreeting, used by OnClickSenderHeadIcon.
    /// </summary>
    ulong m_SenderRoleId;

    //邀请好友时ID
    private ulong m_OtherRoldId = 0;

    /// <summary>
    /// Set by BeInvited; its roleId is what both OnAcceptBtn and OnClickBlocking send their reply
    /// to.
    /// </summary>
    private OtherPlayerInviteDateNtf m_OtherPlayerInviteDateNtf = null;
    private EInviteState m_State = EInviteState.Invite;
    /// <summary>
    /// Supplied through InitTipAction and given the activity's intro text by OnClickTipButton.
    /// </summary>
    private System.Action<string> m_TipAction;
    private int m_Intimacy;
    private int m_Cost;

    /// <summary>
    /// Set when the coroutine sees the personal board attached; its second loop runs only while
    /// this stays true.
    /// </summary>
    private bool m_PersonalBoardAttached;

    public void InitTipAction(System.Action<string> tipAction)
    {
        m_TipAction = tipAction;
    }

    /// <summary>
    /// Does nothing until InitTipAction has supplied a callback.
    /// </summary>
    public void OnClickTipButton()
    {
        if (m_TipAction != null)
        {
            string content = SystemTips.GetIntroContent("Activity_CoupleDate");
            m_TipAction(content);
        }
    }

    /// <summary>
    /// Replies with a false second argument, where OnClickBlocking replies with true; the panel is
    /// closed even when no invite notification is stored.
    /// </summary>
    public void OnAcceptBtn()
    {
        if (m_OtherPlayerInviteDateNtf != null)
        {
            ActivityLogic.Instance.SendPlayerAcceptInvitationReq(m_OtherPlayerInviteDateNtf.roleId, false);
        }

        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
    }

    /// <summary>
    /// Only in BeInvited mode does this send a reply; in every other mode it just closes the panel.
    /// </summary>
    public void OnClickBlocking()
    {
        if (m_State == EInviteState.BeInvited)
        {
            if (m_OtherPlayerInviteDateNtf != null)
            {
                ActivityLogic.Instance.SendPlayerAcceptInvitationReq(m_OtherPlayerInviteDateNtf.roleId, true);
            }
        }

        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
    }


    #region  refresh

    /// <summary>
    /// Each panel is active only when its state matches, so after any entry method exactly one of
    /// the five is visible.
    /// </summary>
    private void RefreshView()
    {
        m_Invite.SetActive(m_State == EInviteState.Invite);
        m_BeInvite.SetActive(m_State == EInviteState.BeInvited);
        m_Success.SetActive(m_State == EInviteState.DateSuccess);
        m_Greeting.SetActive(m_State == EInviteState.Greeting);
        m_BeGreeting.SetActive(m_State == EInviteState.BeGreeting);
    }

    #endregion

    #region  Enter

    /// <summary>
    /// The stored id is the one OnSendBtn invites; the input is reset to the default invitation
    /// text with a 60 character cap.
    /// </summary>
    public void Invite(ulong roldId)
    {
        m_OtherRoldId = roldId;

        m_State = EInviteState.Invite;

        m_InviteInputField.text = SystemTips.GetTipsContent("CoupleDateDefaultInvitateWord");
        m_InviteInputField.characterLimit = 60;

        RefreshView();
    }

    public void BeInvited(OtherPlayerInviteDateNtf ntf)
    {
        m_State = EInviteState.BeInvited;
        m_OtherPlayerInviteDateNtf = ntf;

        if (m_OtherPlayerInviteDateNtf != null)
        {
            m_BeInviteText.text = ntf.word;
        }

        bool hasCouple = CoupleDateLogic.Instance.HasCouple();
        // This matches LoveInviteControl.Update, which drops incoming invites only for players
        // without a couple who turned the box off, so players with a couple never get the toggle.
        m_DontShowToggle.gameObject.SetActive(!hasCouple);
        if (!hasCouple)
        {
            m_DontShowToggle.isOn = !ActivityLogic.Instance.GetActivityData().ShowLoverDateInviteBox;
        }

        RefreshView();
    }

    /// <summary>
    /// Fills both faces and names from the main player and from LoveDateData.lover; the lover's Sex
    /// is an integer, cast to ESex for the face item.
    /// </summary>
    public void DateSuccess()
    {
        m_State = EInviteState.DateSuccess;

        m_SelfFaceItem.InitImageItem(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId,
            GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex, GamePlayer.MainPlayer.PlayerAttr.AttrData.Avatar,GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID);
        Protocols.LoverAttr loverAttr = ActivityLogic.Instance.GetActivityData().LoveDateData.lover;
        m_CoupleFaceItem.InitImageItem(loverAttr.RoleId,(Protocols.ESex)loverAttr.Sex, loverAttr.HeadIcon,loverAttr.HeadFrameID);

        m_SelfName.text = GamePlayer.MainPlayer.PlayerAttr.AttrData.Name;
        m_CoupleName.text = ActivityLogic.Instance.GetActivityData().LoveDateData.lover.Name;
        m_SuccessText.text = SystemTips.GetTipsContent("Couple_DateSuccessContent",
            GamePlayer.MainPlayer.PlayerAttr.AttrData.Name,
            ActivityLogic.Instance.GetActivityData().LoveDateData.lover.Name);

        m_SelfMan.SetActive(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex== ESex.Male);
        m_SelfWomen.SetActive(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex== ESex.Female);
        // The lover's Sex is compared with 1 and 2; any other value leaves both couple figures
        // hidden, as any self Sex other than Male or Female does for the self figures.
        m_CoupleMan.SetActive(ActivityLogic.Instance.GetActivityData().LoveDateData.lover.Sex == 1);
        m_CoupeWoman.SetActive(ActivityLogic.Instance.GetActivityData().LoveDateData.lover.Sex == 2);

        RefreshView();
    }

    public void Greeting()
    {
        m_State = EInviteState.Greeting;
        m_GreetingInputField.text = SystemTips.GetTipsContent("CoupleDateDefaultGreetingWord");
        // Greeting text is capped at 20 characters, shorter than the 60 allowed for invitations.
        m_GreetingInputField.characterLimit = 20;
        m_IntimacyText.text = "+" + ServerSetting.LoverDateSetting.greetingBroadcastAddIntimacy.ToString();
        m_CostMBText.text = ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMount.ToString();
        m_ToGreetingTip.text = SystemTips.GetTipsContent("Couple_ToGreetingTip");
        m_Toggle.isOn = false;
        // The discount badge shows only when the discounted price differs from the normal one:
        // cost 100 with discount 80 shows the badge reading 80, while 100 and 100 hide it; the
        // discount text is written either way.
        bool IsShowDiscount = true;
        if (ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMountDiscount ==
            ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMount)
        {
            IsShowDiscount = false;
        }

        m_Discount.SetActive(IsShowDiscount);
        m_DiscountText.text = ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMountDiscount.ToString();
        m_LoveValueText.text = ServerSetting.LoverDateSetting.greetingBroadcastAddIntimacy.ToString();
        RefreshView();
    }

    /// <summary>
    /// A null ntf leaves the texts as they were and hides the broadcast effect.
    /// </summary>
    public void BeGreeting(PlayerLoveGreetingNtf ntf)
    {
        m_State = EInviteState.BeGreeting;
        if (ntf != null)
        {
            m_BeGreetingText.text = ntf.word;
            m_SenderPlayerName.text = ntf.senderName;
            m_SenderRoleId = ntf.senderRoleId;
            m_BeGreetingFaceItem.InitImageItem(ntf.senderRoleId, ntf.senderSex, ntf.senderHeadIcon,ntf.senderHeadFrameID);
            // The player counts as in a couple only when MyCoupleData returns data with a nonzero
            // CoupleId; otherwise the tip names the sender a temporary couple.
            bool isCouple = CoupleLogic.Instance.MyCoupleData.GetCoupleData() != null &&
                            CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId != 0;
            string coupleType = isCouple
                ? SystemTips.GetTipsContent("Qinglv")
                : SystemTips.GetTipsContent("Couple_TemporaryCouple");
            string player = ntf.senderName;
            string greetingType = ntf.IsBroadcast
                ? SystemTips.GetTipsContent("Couple_Broadcast")
                : SystemTips.GetTipsContent("Couple_Normal");
            m_BeGreetingTip.text = SystemTips.GetTipsContent("Couple_GreetingTip", coupleType, player, greetingType);
        }

        if (ntf != null && ntf.IsBroadcast)
        {
            SetEffectVisible(true);

            // Stop followed by Play restarts every particle system under the effect, so a second
            // broadcast greeting replays from the start rather than continuing.
            ParticleSystem[] particleList = m_Effect.GetComponentsInChildren<ParticleSystem>();
            for (int i = 0; i < particleList.Length; i++)
            {
                particleList[i].Stop();
                particleList[i].Play();
            }
        }
        else
        {
            SetEffectVisible(false);
        }

        RefreshView();
    }

    #endregion

    #region  Out

    private void OpenRechargeUI()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    /// <summary>
    /// The request takes the typed text and reads the broadcast choice from m_Toggle.isOn, then the
    /// panel closes.
    /// </summary>
    private void SendGreetingReq(bool broadcast)
    {
        ActivityLogic.Instance.SendPlayerLoveGreetingReq(m_GreetingInputField.text, m_Toggle.isOn);
        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
    }

    /// <summary>
    /// After sending, the U2U event carries the invited role id so other UI can update that
    /// player's date state.
    /// </summary>
    public void OnSendBtn()
    {
        ActivityLogic.Instance.SendPlayerInviteDateReq(m_OtherRoldId, m_InviteInputField.text);
        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
        EventManager.BroadcastU2UEvent("U2U_PlayerCoupleDateStateUpdate", m_OtherRoldId);
    }

    public void OnClickOkBtn()
    {
        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
    }

    /// <summary>
    /// With broadcast on, a yes/no box first shows the added intimacy and the discounted price; on
    /// yes, CurrencyM is checked against greetingBroadcastCostCurrencyMount, so with 50 held and a
    /// cost of 100 a second box appears whose yes opens the recharge window. Without broadcast the
    /// greeting is sent at once.
    /// </summary>
    public void OnClickSendGreetingBtn()
    {
        if (m_Toggle.isOn)
        {
            string content = SystemTips.GetTipsContent("InviteAndSendToFullService",
                ServerSetting.LoverDateSetting.greetingBroadcastAddIntimacy.ToString(),
                ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMountDiscount.ToString());
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(content), () =>
            {
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM >=
                    ServerSetting.LoverDateSetting.greetingBroadcastCostCurrencyMount)
                {
                    SendGreetingReq(true);
                }
                else
                {
                    string notEnoughContent = SystemTips.GetTipsContent("NotEnoughCurrencyM");
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(notEnoughContent),
                        OpenRechargeUI);
                }
            });
        }
        else
        {
            SendGreetingReq(false);
        }
    }

    public void OnClickAcceptGreeintBtn()
    {
        CommonUI.Instance.LoveInviteControl.HideBeInvitedView();
    }

    public void OnClickSenderHeadIcon()
    {
        OnSeeZone(m_SenderRoleId);
    }

    /// <summary>
    /// Toggle on means do not show, so the stored flag is its inverse; LoveInviteControl.Update
    /// reads it for later invites.
    /// </summary>
    public void OnClickToggle(Toggle toggle)
    {
        ActivityLogic.Instance.GetActivityData().ShowLoverDateInviteBox = !toggle.isOn;
    }

    //查看空间
    public void OnSeeZone(ulong PlayerId)
    {
        // Requests the player's attributes and starts the network wait keyed on the get-attribute
        // response, then watches the personal board.
        var getPlayerAttrReq = new GetPlayerAttrReq()
        {
            playerId = PlayerId
        };
        ClientNet.SendMessage(getPlayerAttrReq);
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_ATTR_RSP);

        StartCoroutine(CheckPersonalBoard(CommonUI.Instance.PersonalBoard.transform));
    }

    /// <summary>
    /// First loop polls each frame until the board shares this view's parent and is active, then
    /// hides the effect; second loop polls until the board leaves that parent or goes inactive,
    /// then restores the effect. orgVisible is read before either change, so a hidden effect stays
    /// hidden after the board closes.
    /// </summary>
    private IEnumerator CheckPersonalBoard(Transform trPersonalBoard)
    {
        bool orgVisible = m_Effect.gameObject.activeInHierarchy;
        //打开时
        while (true)
        {
            if (trPersonalBoard.parent == transform.parent && (trPersonalBoard.gameObject.activeInHierarchy))
            {
                m_PersonalBoardAttached = true;
                SetEffectVisible(false);
                break;
            }

            yield return null;
        }


        //打开后
        while (m_PersonalBoardAttached)
        {
            if (trPersonalBoard.parent != transform.parent || !(trPersonalBoard.gameObject.activeInHierarchy))
            {
                SetEffectVisible(orgVisible);
                m_PersonalBoardAttached = false;
                yield break;
            }

            yield return null;
        }
    }

    /// <summary>
    /// Single place that toggles the effect object, used by BeGreeting and the coroutine.
    /// </summary>
    private void SetEffectVisible(bool visible)
    {
        m_Effect.gameObject.SetActive(visible);
    }

    #endregion
}
