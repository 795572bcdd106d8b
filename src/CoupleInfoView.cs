/*
 * Shows the relationship panel on a personal board: both partners' faces, names, levels, sex and
 * VIP icons, couple level and exp, dates, oath, messages, blessing value, wished items, and the
 * break-up and divorce buttons. RefreshView is the entry point and takes one of three paths: null
 * data clears the view, BrokeUp or Divorced shows only the board owner, and any other state fills
 * everything. The OnGet*Rsp and Ntf handlers re-read CoupleLogic's own couple data and mostly act
 * only when its couple id matches the one on screen. A coroutine started by the name
 * "CountDownDivorce" ticks CoupleData.DivorceCountDown down once a second, and it is stopped by
 * that same name. OnDisable calls ClearView, which sets CoupleData to null and so also ends the
 * countdown loop.
 */
using Protocols;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CoupleInfoView : MonoBehaviour
{
    [SerializeField]
    private Button m_BreakUpBtn;
    [SerializeField]
    private Button m_BreakUpNowBtn;
    [SerializeField]
    private Text m_ExpText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private CoupleMessageList m_MessageList;
    [SerializeField]
    private CoupleMoreMsgView m_moreMsgView;
    [SerializeField]
    private Text m_OathMsgText;
    [SerializeField]
    private FaceItem m_MaleFaceItem;
    [SerializeField]
    private Text m_MaleNameText;
    [SerializeField]
    private FaceItem m_FemaleFaceItem;
    [SerializeField]
    private Text m_FemaleNameText;
    [SerializeField]
    private Image m_MaleVip;
    [SerializeField]
    private Image m_FemaleVip;
    [SerializeField]
    private Text m_MaleLevelText;
    [SerializeField]
    private Text m_FemaleLevelText;
    [SerializeField]
    private PersonalBoardControl m_PersonalBoardControl;
    [SerializeField]
    private Text m_StartDateText;
    [SerializeField]
    private Text m_WeddingDateText;
    [SerializeField]
    private Button m_AddMsgBtn;
    [SerializeField]
    private Button m_LeftWishBtn;
    [SerializeField]
    private Button m_RightWishBtn;
    [SerializeField]
    private Text m_LeftWishBtnText;
    [SerializeField]
    private Text m_RightWishBtnText;
    [SerializeField]
    private Button m_BlessBtn;
    [SerializeField]
    private Text m_BlessingValueText;
    [SerializeField]
    private Text m_BreakUpBtnText;
    [SerializeField]
    private Text m_DivorceCountDown;
    [SerializeField]
    private Button m_MoreMsgBtn;
    [SerializeField]
    private Button m_EditOathBtn;
    [SerializeField]
    private GameObject m_WishItemPre;
    [SerializeField]
    private Transform m_ItemParent;
    [SerializeField]
    private Image m_LeftSexImg;
    [SerializeField]
    private Image m_RightSexImg;

    /// <summary>
    /// Pool of wish item views that RefreshWishDisplayItem reuses by index. The pool only grows;
    /// entries beyond the current wish list are hidden, not destroyed.
    /// </summary>
    List<CommonItemBrief> m_WishItemList = new List<CommonItemBrief>();
    /// <summary>
    /// Set by RefreshView and by the response handlers, and set back to null by ClearView. The
    /// click handlers read it without a null check, so they need an earlier RefreshView with
    /// non-null data.
    /// </summary>
    public CoupleData CoupleData { get; private set; }

    public void RefreshView(CoupleData coupleData)
    {
        CoupleData = coupleData;
        // Stop any running countdown before the state can change. Without this, a second
        // RefreshView while Divorcing would start a second loop on the same field, and the value
        // would drop by 2 each second.
        StopCoroutine("CountDownDivorce");
        if (CoupleData == null)
        {
            ClearView();
        }
        else if (CoupleData.CoupleState == CoupleState.BrokeUp || CoupleData.CoupleState == CoupleState.Divorced)
        {
            // Relationship is over: only the player whose board is shown gets a face. It goes on
            // the male or female slot by that player's own sex, and the other slot is released.
            // The data comes from PersonalBoardControl, not from coupleData.
            ulong id = m_PersonalBoardControl.PlayerAttrData.RoleId;
            if (m_PersonalBoardControl.PlayerAttrData.IsBoy())
            {
                m_MaleFaceItem.InitImageItem(id, ESex.Male, m_PersonalBoardControl.PlayerAttrData.Avatar, (ushort)m_PersonalBoardControl.PlayerAttrData.HeadFrameID);
                m_FemaleFaceItem.RelaseImage();
            }
            else
            {
                m_MaleFaceItem.RelaseImage();
                m_FemaleFaceItem.InitImageItem(id, ESex.Female, m_PersonalBoardControl.PlayerAttrData.Avatar, (ushort)m_PersonalBoardControl.PlayerAttrData.HeadFrameID);
            }

            // Partner details, dates, blessing and every action button are blanked or hidden. The
            // oath, the message list and the "more messages" button stay, so the history can still
            // be read.
            m_MaleNameText.text = string.Empty;
            m_FemaleNameText.text = string.Empty;
            m_MaleLevelText.text = string.Empty;
            m_FemaleLevelText.text = string.Empty;
            m_MaleVip.gameObject.SetActive(false);
            m_FemaleVip.gameObject.SetActive(false);
            m_ExpText.text = string.Empty;
            m_LevelText.text = string.Empty;
            m_StartDateText.text = string.Empty;
            m_WeddingDateText.text = string.Empty;
            m_BreakUpBtn.gameObject.SetActive(false);
            m_BreakUpNowBtn.gameObject.SetActive(false);
            m_DivorceCountDown.gameObject.SetActive(false);
            m_BlessBtn.gameObject.SetActive(false);
            m_BlessingValueText.text = string.Empty;
            m_AddMsgBtn.gameObject.SetActive(false);
            m_LeftWishBtn.gameObject.SetActive(false);
            m_RightWishBtn.gameObject.SetActive(false);
            m_EditOathBtn.gameObject.SetActive(false);
            m_MoreMsgBtn.gameObject.SetActive(true);
            m_OathMsgText.text = coupleData.OathMsg;
            m_MessageList.InitList(coupleData.CoupleMessageList);
            ClearWishes();
            // Returning here skips ResetBreakUpBtn, ResetWeddingDate and the countdown, so none of
            // them run for BrokeUp or Divorced from this method.
            return;
        }


        // Active relationship (InLove, OneDayLove, Married, Divorcing): the male partner always
        // fills the left slots and the female partner the right slots.
        m_MaleFaceItem.InitImageItem(coupleData.MaleAttrData.RoleId, coupleData.MaleAttrData.Sex, coupleData.MaleAttrData.Avatar, (ushort)coupleData.MaleAttrData.HeadFrameID);
        m_FemaleFaceItem.InitImageItem(coupleData.FemaleAttrData.RoleId, coupleData.FemaleAttrData.Sex, coupleData.FemaleAttrData.Avatar, (ushort)coupleData.FemaleAttrData.HeadFrameID);
        m_MaleNameText.text = coupleData.MaleAttrData.Name;
        m_FemaleNameText.text = coupleData.FemaleAttrData.Name;
        // The localized level prefix is joined to the number, so a level of 35 shows as the
        // "All_Level" text followed by 35.
        m_MaleLevelText.text = SystemTips.GetTipsContent("All_Level") + coupleData.MaleAttrData.Level;
        m_FemaleLevelText.text = SystemTips.GetTipsContent("All_Level") + coupleData.FemaleAttrData.Level;
        // 男女的性别图标
        m_LeftSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(coupleData.MaleAttrData.Sex);
        m_LeftSexImg.SetNativeSize();
        m_RightSexImg.sprite = CommonUI.Instance.GetSexSmallSprite(coupleData.FemaleAttrData.Sex);
        m_RightSexImg.SetNativeSize();

        // A null sprite from GetVipSmallSprite means no badge, and the icon is hidden. A non-null
        // sprite is shown at its native size.
        Sprite sp = CommonUI.Instance.GetVipSmallSprite(coupleData.MaleAttrData.IsVip, coupleData.MaleAttrData.VipLevel);
        if(sp != null)
        {
            m_MaleVip.sprite = sp;
            m_MaleVip.SetNativeSize();
            m_MaleVip.gameObject.SetActive(true);
        }
        else
        {
            m_MaleVip.gameObject.SetActive(false);
        }
        
        Sprite fSp = CommonUI.Instance.GetVipSmallSprite(coupleData.FemaleAttrData.IsVip, coupleData.FemaleAttrData.VipLevel);
        if(fSp != null)
        {
            m_FemaleVip.sprite = fSp;
            m_FemaleVip.SetNativeSize();
            m_FemaleVip.gameObject.SetActive(true);
        }
        else
        {
            m_FemaleVip.gameObject.SetActive(false);
        }
        m_ExpText.text = coupleData.CoupleExp.ToString();
        m_LevelText.text = coupleData.CoupleLevel.ToString();
        // Shown as year-month-day, with the month and day padded to two digits.
        m_StartDateText.text = coupleData.BecomeCoupleTime.ToString("yyyy-MM-dd");
        m_OathMsgText.text = coupleData.OathMsg;
        m_MessageList.InitList(coupleData.CoupleMessageList);
        m_BlessingValueText.text = coupleData.BlessingValue.ToString();
        m_LeftWishBtn.gameObject.SetActive(true);
        m_RightWishBtn.gameObject.SetActive(true);
        m_MoreMsgBtn.gameObject.SetActive(true);

        // 解除关系按钮
        ResetBreakUpBtn();
        // Called after ResetBreakUpBtn. The wedding date row and the static countdown text both
        // depend on CoupleState. ResetDivorceCountDownText hides the countdown unless the state is
        // Divorcing.
        ResetWeddingDate();
        ResetDivorceCountDownText();

        // isSelfView takes its value from PersonalBoardControl.IsSelf. It controls the add-message
        // button, the wish labels, the bless button and the oath button.
        bool isSelfView = m_PersonalBoardControl.IsSelf();
        m_AddMsgBtn.gameObject.SetActive(isSelfView);
        if (isSelfView)
        {
            // In self view the main player's own side is labelled "my wish" and the other side
            // "TA". OnWishBtnClick decides what to open by comparing these exact label texts, so
            // the two places must use the same tip keys.
            if (CoupleData.MaleAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_LeftWishBtnText.text = SystemTips.GetTipsContent("Couple_MyWishText");
                m_RightWishBtnText.text = SystemTips.GetTipsContent("Couple_TAWishText");
            }
            else
            {
                m_LeftWishBtnText.text = SystemTips.GetTipsContent("Couple_TAWishText");
                m_RightWishBtnText.text = SystemTips.GetTipsContent("Couple_MyWishText");
            }
        }
        else
        {
            // On another player's board, each side is labelled "my wish" if the main player is
            // that partner. Otherwise the left side gets the "his" label and the right side the
            // "her" label.
            if (CoupleData.MaleAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_LeftWishBtnText.text = SystemTips.GetTipsContent("Couple_MyWishText");
            }
            else
            {
                m_LeftWishBtnText.text = SystemTips.GetTipsContent("Couple_HisWishText");
            }

            if (CoupleData.FemaleAttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
            {
                m_RightWishBtnText.text = SystemTips.GetTipsContent("Couple_MyWishText");
            }
            else
            {
                m_RightWishBtnText.text = SystemTips.GetTipsContent("Couple_HerWishText");
            }
        }

        m_BlessBtn.gameObject.SetActive(true);
        // Blessing can be clicked only by a third party: the board is not the viewer's own and the
        // main player is neither partner.
        m_BlessBtn.interactable = !isSelfView && CoupleData.MaleAttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && CoupleData.FemaleAttrData.RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;

        // The oath can be edited only from the viewer's own board and only while Married.
        m_EditOathBtn.gameObject.SetActive(isSelfView && CoupleData.CoupleState == CoupleState.Married);
        // The countdown coroutine starts only when Divorcing with time left. Step 84 has already
        // stopped any earlier copy.
        if (CoupleData.DivorceCountDown > 0 && CoupleData.CoupleState == CoupleState.Divorcing)
        {
            StartCoroutine("CountDownDivorce");
        }

        // Fills the wish item row from the id list. A null list hides all wish items.
        RefreshWishDisplayItem(CoupleData.WishOfItemIdList);
    }

    /// <summary>
    /// When hidden, the break-up controls are also turned off. When the object goes inactive, Unity
    /// calls OnDisable as well, which clears the view and nulls CoupleData.
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
        if (!visible)
        {
            m_BreakUpBtn.gameObject.SetActive(false);
            m_BreakUpNowBtn.gameObject.SetActive(false);
            m_DivorceCountDown.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Callback set through InitShowSystemTipAction. Until it is set, the three tip clicks below do
    /// nothing.
    /// </summary>
    System.Action<string> m_ShowSystemTipAction;
    public void OnClickLevelTip()
    {
        if (m_ShowSystemTipAction != null)
        {
            m_ShowSystemTipAction(SystemTips.GetIntroContent("Couple_Level"));
        }
    }

    public void OnClickIntimacyTip()
    {
        if (m_ShowSystemTipAction != null)
        {
            m_ShowSystemTipAction(SystemTips.GetIntroContent("Couple_Intimacy"));
        }
    }

    public void OnClickBlessTip()
    {
        if (m_ShowSystemTipAction != null)
        {
            m_ShowSystemTipAction(SystemTips.GetIntroContent("Couple_Bless"));
        }
    }

    public void InitShowSystemTipAction(System.Action<string> action)
    {
        m_ShowSystemTipAction = action;
    }

    /// <summary>
    /// The action depends on the state, and the matching button text comes from ResetBreakUpBtn.
    /// InLove, Married and OneDayLove ask for confirmation first, and "no" does nothing. States
    /// without a case, such as BrokeUp and Divorced, ignore the click.
    /// </summary>
    public void OnBreakUpBtnClick()
    {
        switch (CoupleData.CoupleState)
        {
            case CoupleState.InLove:
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_BreakUpConfirmTip")), () =>
                {
                    CoupleLogic.Instance.SendBreakUpReq();
                }, () => { });
                break;
            case CoupleState.Married:
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_DivorceConfirmTip")), () =>
                {
                    CoupleLogic.Instance.SendDivorceReq();
                }, () => { });
                break;
            case CoupleState.Divorcing:
                // During Divorcing this button appears only to the player who started the divorce.
                // Clicking it cancels at once with no confirmation, and the answer arrives in
                // OnGetCancelDivorceRsp.
                CoupleLogic.Instance.SendCancelDivorceReq();
                break;
            case CoupleState.OneDayLove:
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_EnsureBreakRelation")), () => {
                    ActivityLogic.Instance.SendLoverDateBreakUpReq();
                }, () => { });
                break;
        }
    }

    /// <summary>
    /// Immediate divorce costs the item breakUpMarryItemId. The confirmation text uses the item's
    /// name, or the fallback "Item_YellowRose" tip when the static data has no entry.
    /// </summary>
    public void OnBreakUpNowBtnClick()
    {
        if (CoupleData.CoupleState == CoupleState.Divorcing)
        {
            ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.CoupleSetting.breakUpMarryItemId);
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Couple_DivorceNowConfirmTip", new string[1] { itemInfo != null ? itemInfo.Name : SystemTips.GetTipsContent("Item_YellowRose") })), () =>
            {
                // The check runs only after "yes". Owning at least one of the item sends the
                // request; otherwise the item is offered through quick buy and nothing is sent.
                bool isCheck = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id) != null;
                if (isCheck)
                {
                    ClientNet.SendMessage(new PlayerBreakUpMarryNowReq());
                }
                else
                {
                    ShoppingCartLogic.Instance.OnQuickBuyItem(ServerSetting.CoupleSetting.breakUpMarryItemId);
                }
            }, () => { });
        }
    }

    public void OnMoreMsgBtnClick()
    {
        // Asks for page 1 of the messages of TargetPlayerId. The reply arrives in
        // OnGetCoupleMessageInfoRsp, which opens the paged view.
        CoupleLogic.Instance.SendGetMessageInfoReq(1, CoupleData.TargetPlayerId);
    }

    /// <summary>
    /// Blessing uses the item addBlessItemId. If the player has it, a use-item dialog lets them
    /// choose a count, and that count is sent with this couple's id. Otherwise quick buy opens. The
    /// new total arrives in OnGetBlessRsp.
    /// </summary>
    public void OnBlessBtnClick()
    {
        ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.CoupleSetting.addBlessItemId);
        bool isCheck = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id) != null;
        if (isCheck)
        {
            m_PersonalBoardControl.ShowUseItemView(itemInfo, SystemTips.GetTipsContent("PersonalBoard_AddBlessTitle"), (int count) =>
            {
                ClientNet.SendMessage(new PlayerBlessForCoupleReq()
                {
                    coupleId = CoupleData.CoupleId,
                    itemId = ServerSetting.CoupleSetting.addBlessItemId,
                    itemCount = count,
                });
            });
        }
        else
        {
            ShoppingCartLogic.Instance.OnQuickBuyItem(ServerSetting.CoupleSetting.addBlessItemId);
        }
    }

    public void OnAddMsgBtnClick()
    {
        // The submit callback sends the text and blocks the UI with a wait keyed to the response
        // protocol id. The cancel callback does nothing. The reply is handled by
        // OnGetSendMessageInfoRsp.
        m_PersonalBoardControl.ShowInputView(delegate (string text)
        {
            ClientNet.SendMessage(new PlayerSendCoupleMessageInfoReq()
            {
                message = text,
            });
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_COUPLE_PLAYER_SEND_COUPLE_MESSAGEINFO_RSP);
        }, delegate (string text)
        {
        });
    }

    public void OnEditOathBtnClick()
    {
        // Editing the oath needs changeOathItemCount of changeOathItemId. For example, with a cost
        // of 1 and none owned, a purchase prompt is shown. With enough items, the edit dialog
        // opens prefilled with the current oath, and its result is sent and answered in
        // OnChangeOathRsp.
        if (ItemBagLogic.Instance.GetItemCount(ServerSetting.CoupleSetting.changeOathItemId) < ServerSetting.CoupleSetting.changeOathItemCount)
        {
            ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.CoupleSetting.changeOathItemId);
            if (itemInfo != null)
            {
                // Only the "yes" callback is passed; OnBuyEditOathItem puts the item in the quick
                // cart.
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", new string[1] { itemInfo.Name })), OnBuyEditOathItem);
            }
            else
            {
                GlobalFunc.LogError("item.bytes have not the changeOathItem:" + ServerSetting.CoupleSetting.changeOathItemId);
            }
        }
        else
        {
            m_PersonalBoardControl.GetModifyOathView().ShowView(CoupleData.OathMsg, (s) =>
            {
                CoupleLogic.Instance.SendPlayerChangeOathReq(s);
            });
        }
    }

    public void OnWishBtnClick(GameObject btnObj)
    {
        // The button is identified by its label text, which RefreshView set. An empty or unknown
        // label matches no branch.
        Text btnText = btnObj.GetComponentInChildren<Text>();
        string text = btnText != null ? btnText.text : string.Empty;
        if (text.Equals(SystemTips.GetTipsContent("Couple_MyWishText")))
        {
            // "My wish" opens the main player's locally held wish data directly. The other labels
            // send a PlayerGetWishReq for a partner's id.
            CommonUI.Instance.WishView.ShowView(WishLogic.wishLogic.OwnWishData, GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }
        else if (text.Equals(SystemTips.GetTipsContent("Couple_TAWishText")))
        {
            // GetLoverId is given the board owner's id, which yields the other partner of the
            // couple.
            SendGetWishReq(CoupleData.GetLoverId(m_PersonalBoardControl.PlayerAttrData.RoleId));
        }
        else if (text.Equals(SystemTips.GetTipsContent("Couple_HisWishText")))
        {
            SendGetWishReq(CoupleData.GetPlayerIdBySex(Protocols.ESex.Male));
        }
        else if (text.Equals(SystemTips.GetTipsContent("Couple_HerWishText")))
        {
            SendGetWishReq(CoupleData.GetPlayerIdBySex(Protocols.ESex.Female));
        }
        // The personal board closes after every click, even when no label matched.
        m_PersonalBoardControl.OnCloseBtnClick();
    }

    public void ClearView()
    {
        // Face images are released only when a couple was shown. All other fields are reset
        // whatever the state.
        if (CoupleData != null)
        {
            m_MaleFaceItem.RelaseImage();
            m_FemaleFaceItem.RelaseImage();
        }
        m_MaleNameText.text = string.Empty;
        m_FemaleNameText.text = string.Empty;
        m_MaleLevelText.text = string.Empty;
        m_FemaleLevelText.text = string.Empty;
        m_ExpText.text = string.Empty;
        m_LevelText.text = string.Empty;
        m_StartDateText.text = string.Empty;
        m_WeddingDateText.text = string.Empty;
        m_OathMsgText.text = string.Empty;
        m_BlessingValueText.text = string.Empty;
        m_DivorceCountDown.gameObject.SetActive(false);
        m_AddMsgBtn.gameObject.SetActive(false);
        m_LeftWishBtn.gameObject.SetActive(false);
        m_RightWishBtn.gameObject.SetActive(false);
        m_BreakUpBtn.gameObject.SetActive(false);
        m_BreakUpNowBtn.gameObject.SetActive(false);
        m_BlessBtn.gameObject.SetActive(false);
        // The more-messages popup is also closed here; RefreshView never hides it.
        m_moreMsgView.gameObject.SetActive(false);
        m_MoreMsgBtn.gameObject.SetActive(false);
        m_EditOathBtn.gameObject.SetActive(false);
        m_MessageList.ClearList();
        ClearWishes();
        // Nulling the data also ends a running countdown loop at its next check.
        CoupleData = null;
    }

    public void OnGetCoupleMessageInfoRsp(List<CoupleMsgItem> itemList, int pageIndex, int totalPageCount)
    {
        // Reply to OnMoreMsgBtnClick: opens the popup with the page and the current couple.
        m_moreMsgView.gameObject.SetActive(true);
        m_moreMsgView.RefreshView(itemList, pageIndex, totalPageCount, CoupleData);
    }

    public void OnGetBreakUpCoupleRsp()
    {
        // The shown couple id is compared with the player's own couple, so a reply about the
        // viewer's own relationship does not overwrite another board. A full refresh picks the
        // BrokeUp branch when the state has changed.
        if (CoupleData != null && CoupleData.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
        {
            RefreshView(CoupleLogic.Instance.MyCoupleData.GetCoupleData());
        }
    }

    public void OnGetSendMessageInfoRsp()
    {
        // Refreshes from the viewer's own couple data with no id check. The add-message button
        // that leads here is shown only in self view.
        RefreshView(CoupleLogic.Instance.MyCoupleData.GetCoupleData());
    }

    public void OnGetBlessRsp(ulong coupleId, uint blessingValue)
    {
        // Only the blessing number changes, and only when the reply is for the couple on screen.
        if (CoupleData != null && coupleId == CoupleData.CoupleId)
        {
            m_BlessingValueText.text = blessingValue.ToString();
        }
    }

    public void OnGetDivorceRsp()
    {
        if (CoupleData != null && CoupleData.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
        {
            // A divorce has started: take the updated data, switch the buttons to the Divorcing
            // layout, reload messages and start the countdown. The coroutine draws the time on its
            // first pass.
            CoupleData = CoupleLogic.Instance.MyCoupleData.GetCoupleData();
            ResetBreakUpBtn();
            m_MessageList.InitList(CoupleData.CoupleMessageList);
            m_DivorceCountDown.gameObject.SetActive(true);
            StartCoroutine("CountDownDivorce");
        }
    }

    public void OnGetCancelDivorceRsp()
    {
        if (CoupleData != null && CoupleData.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
        {
            CoupleData = CoupleLogic.Instance.MyCoupleData.GetCoupleData();
            ResetBreakUpBtn();
            m_DivorceCountDown.gameObject.SetActive(false);
            // Cancelled divorce: hide the countdown and stop the coroutine by the same string name
            // it was started with.
            StopCoroutine("CountDownDivorce");
        }
    }

    public void OnChangeOathRsp()
    {
        if (CoupleData != null && CoupleData.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
        {
            // Only the oath text is updated from the new data.
            CoupleData = CoupleLogic.Instance.MyCoupleData.GetCoupleData();
            m_OathMsgText.text = CoupleData.OathMsg;
        }
    }

    public void OnGetBreakingUpNtf()
    {
        // Same as the divorce reply but without reloading messages. The countdown is started here
        // too.
        if (CoupleData != null && CoupleData.CoupleId == CoupleLogic.Instance.MyCoupleData.GetCoupleData().CoupleId)
        {
            CoupleData = CoupleLogic.Instance.MyCoupleData.GetCoupleData();
            ResetBreakUpBtn();
            StartCoroutine("CountDownDivorce");
        }
    }

    void OnDisable()
    {
        // Runs whenever the component or its object is disabled, leaving the view empty and
        // CoupleData null.
        ClearView();
    }

    void ResetBreakUpBtn()
    {
        // Break-up buttons exist only on the viewer's own board. InLove and OneDayLove get the
        // break-up text, Married gets the divorce text, and Divorcing gives both partners the
        // instant button. States with no case, such as BrokeUp, leave both buttons as they were.
        bool isSelfView = m_PersonalBoardControl.IsSelf();
        if (isSelfView)
        {
            switch (CoupleData.CoupleState)
            {
                case CoupleState.InLove:
                case CoupleState.OneDayLove:
                    m_BreakUpBtnText.text = SystemTips.GetTipsContent("PersonalBoard_BreakUpText_InLove");
                    m_BreakUpBtn.gameObject.SetActive(true);
                    m_BreakUpNowBtn.gameObject.SetActive(false);
                    break;
                case CoupleState.Married:
                    m_BreakUpBtnText.text = SystemTips.GetTipsContent("PersonalBoard_BreakUpText_Married");
                    m_BreakUpBtn.gameObject.SetActive(true);
                    m_BreakUpNowBtn.gameObject.SetActive(false);
                    break;
                case CoupleState.Divorcing:
                    // The divorce starter is compared with the board owner's id. Only the starter
                    // sees the cancel button; the other partner sees only the instant divorce
                    // button.
                    if (CoupleData.BreakUpMarryOriginator == m_PersonalBoardControl.PlayerAttrData.RoleId)
                    {
                        m_BreakUpBtnText.text = SystemTips.GetTipsContent("PersonalBoard_BreakUpText_Divorcing");
                        m_BreakUpBtn.gameObject.SetActive(true);
                    }
                    else
                    {
                        m_BreakUpBtn.gameObject.SetActive(false);
                    }
                    m_BreakUpNowBtn.gameObject.SetActive(true);
                    break;
                case CoupleState.Divorced:
                    m_BreakUpBtn.gameObject.SetActive(false);
                    m_BreakUpNowBtn.gameObject.SetActive(false);
                    break;
            }
        }
        else
        {
            m_BreakUpBtn.gameObject.SetActive(false);
            m_BreakUpNowBtn.gameObject.SetActive(false);
        }
    }

    void ResetWeddingDate()
    {
        // The whole row (the text's parent) is toggled. The date is filled only for Married and
        // Divorcing. States with no case, such as Divorced, leave the row as it was.
        switch (CoupleData.CoupleState)
        {
            case CoupleState.InLove:
            case CoupleState.OneDayLove:
                m_WeddingDateText.transform.parent.gameObject.SetActive(false);
                break;
            case CoupleState.BrokeUp:
                m_WeddingDateText.transform.parent.gameObject.SetActive(false);
                break;
            case CoupleState.Married:
                m_WeddingDateText.transform.parent.gameObject.SetActive(true);
                m_WeddingDateText.text = CoupleData.WeddingDate.ToString("yyyy-MM-dd");
                break;
            case CoupleState.Divorcing:
                m_WeddingDateText.transform.parent.gameObject.SetActive(true);
                m_WeddingDateText.text = CoupleData.WeddingDate.ToString("yyyy-MM-dd");
                break;
        }
    }

    IEnumerator CountDownDivorce()
    {
        // Loops while Divorcing with time left: draw, wait one second, then subtract one. Starting
        // at 3, it shows 3, 2 and 1 across three seconds, then the value reaches 0 and the loop
        // condition ends it.
        while (CoupleData != null && (CoupleData.DivorceCountDown > 0 && CoupleData.CoupleState == CoupleState.Divorcing))
        {
            ResetDivorceCountDownText();
            yield return new WaitForSeconds(1);

            // The data may have been nulled by ClearView during the wait, so it is checked again
            // before changing it.
            if (CoupleData != null)
            {
                // A value already below 1 after the wait is clamped to 0 and drawn once more. The
                // while check then exits.
                if (CoupleData.DivorceCountDown < 1)
                {
                    CoupleData.DivorceCountDown = 0;
                    ResetDivorceCountDownText();
                }
                else
                {
                    CoupleData.DivorceCountDown -= 1;
                }
            }
        }
    }

    void ResetDivorceCountDownText()
    {
        // Splits the remaining seconds into hours, minutes and seconds. For example, 3725 gives 1
        // hour (3725/3600), 2 minutes (125/60) and 5 seconds (3725-3600-120).
        if (CoupleData.CoupleState == CoupleState.Divorcing)
        {
            m_DivorceCountDown.gameObject.SetActive(true);

            int hours = (int)(CoupleData.DivorceCountDown / 3600);
            int minutes = (int)(CoupleData.DivorceCountDown - hours * 3600) / 60;
            int seconds = (int)(CoupleData.DivorceCountDown - hours * 3600 - minutes * 60);
            m_DivorceCountDown.text = SystemTips.GetTipsContent("Couple_DivorceCountDownText", new string[3] { hours.ToString(), minutes.ToString(), seconds.ToString() });
        }
        else
        {
            m_DivorceCountDown.gameObject.SetActive(false);
        }
    }

    void OnBuyEditOathItem()
    {
        // Finds the mall product that sells the oath item, adds it to the cart and opens the quick
        // cart window. If no product sells it, an error is logged and nothing opens.
        MomoGoods momoGood = MomoMallData.Instance.GetMomoGoodByItemId(ServerSetting.CoupleSetting.changeOathItemId);
        if(momoGood != null)
        {
            ShoppingCartData.Instance.AddCartGood(momoGood.Id);
            UIManager.ShowUISync(EWndID.UI_ShoppingCart,EShoppingCartType.QuickCart);
        }
        else
        {
            GlobalFunc.LogError("mall have not the good:" + ServerSetting.CoupleSetting.changeOathItemId);
        }
    }

    void SendGetWishReq(ulong targetPlayerId)
    {
        // Sends a wish query for the given player id; OnWishBtnClick is the caller.
        ClientNet.SendMessage(new PlayerGetWishReq()
        {
            targetId = targetPlayerId,
        });
    }

    void ClearWishes()
    {
        // Hides every pooled wish item but keeps them for reuse.
        for(int i = 0; i < m_WishItemList.Count; ++i)
        {
            m_WishItemList[i].SetViewVisible(false);
        }
    }

    void RefreshWishDisplayItem(List<int> list)
    {
        // A null list is treated as empty, so the second loop hides the whole pool.
        if(list == null)
        {
            list = new List<int>();
        }
        int itemCount = list.Count;


        // Reuses pooled views by index and creates only what is missing. With 5 pooled and 3
        // wishes, 3 are reused and 2 hidden; with 7 wishes, 5 are reused and 2 created.
        for(int i = 0; i < itemCount; ++i)
        {
            CommonItemBrief item;
            if(i < m_WishItemList.Count)
            {
                item = m_WishItemList[i];
            }
            else
            {
                GameObject itemObj = GameObject.Instantiate(m_WishItemPre);
                Transform itemTrans = itemObj.GetComponent<Transform>();
                // SetParent keeps the world position by default, so the local position and scale
                // are reset afterwards so the item sits at the parent's origin at unit scale.
                itemTrans.SetParent(m_ItemParent);
                itemTrans.localPosition = Vector3.zero;
                itemTrans.localScale = Vector3.one;
                var itemBrief = itemObj.GetComponent<CommonItemBrief>();

                m_WishItemList.Add(itemBrief);

                item = itemBrief;
            }

            // Each wish is shown as a single item with a LeftTime of 0.
            CommonItemInfo commonItemInfo = new CommonItemInfo();
            commonItemInfo.ItemId = list[i];
            commonItemInfo.Count = 1;
            commonItemInfo.LeftTime = 0;
            item.InitItem(commonItemInfo);
            item.SetViewVisible(true);

        }


        // Items left over from a longer earlier list are hidden.
        for(int i = itemCount; i < m_WishItemList.Count; ++i)
        {

            m_WishItemList[i].SetViewVisible(false);
        }
    }
}
