/*
 * Panel for a dark auction, where the player types a price that is checked against the config's
 * range and their M currency before a bidding request goes out. DoShowView clears the input and
 * disables both buttons. The server's open-UI response then fills the prices, participant count
 * and winner list and calls DoCheckButtonState, which sets buttons and visible groups from the
 * activity status. A bidding response records the paid price and locks the bid button, and change
 * notifications for the same activity update the count, final price and winners. RefreshPostition
 * moves three labels between two preset spots: index 1 when closed, index 0 otherwise.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class AuctionDarkView : AuctionViewBase {
    [SerializeField]
    private InputField m_Input;
    [SerializeField]
    private Text m_MinPrice;
    [SerializeField]
    private Text m_ParticipateNum;
    [SerializeField]
    private Button m_BiddingBtn;
    [SerializeField]
    private Button m_ChangePriceBtn;
    [SerializeField]
    private Text m_FinalPrice;
    /// <summary>
    /// Each of these three arrays needs two entries: index 0 for the not-closed layout and index 1
    /// for the closed one.
    /// </summary>
    [SerializeField]
    private Transform[] m_PhaseStateTransforms;
    [SerializeField]
    private Transform[] m_ParticipateTransforms;
    [SerializeField]
    private Transform[] m_WinnerNumTransforms;

    public void OnClickBiddingBtn() {
        CheckAndBidding(false);
    }

    /// <summary>
    /// Changing a price needs at least one ReBiddingitemId item in the bag. Without one, a tip
    /// names the item; if its static data is missing, only an error is logged.
    /// </summary>
    public void OnClickModifyBtn() {
        if (ItemBagLogic.Instance.GetItemCount(Config.ReBiddingitemId) <= 0) {
            ItemStaticData staticData = GlobalFunc.GetStaticDataById<ItemStaticData>(Config.ReBiddingitemId);
            if (staticData == null) {
                GlobalFunc.LogError("itemstaticData is not exist: " + Config.ReBiddingitemId);
                return;
            }
            string content = SystemTips.GetTipsContent("Auction_CantChangePrice", staticData.Name);
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
            return;
        }
        CheckAndBidding(true);
    }

    protected override void DoShowView() {
        m_Input.text = string.Empty;
        m_BiddingBtn.interactable = false;
        m_ChangePriceBtn.interactable = false;
        m_WinnerInforGroup.gameObject.SetActive(false);
        m_FinalPrice.transform.parent.gameObject.SetActive(false);
        m_HasPayPrice.transform.parent.gameObject.SetActive(false);
        RefreshPostition();
    }

    /// <summary>
    /// CLOSED shows the winners and final price and UNOPENED hides them, with both buttons disabled
    /// either way. Other statuses leave buttons and groups as they are, though positions are still
    /// refreshed.
    /// </summary>
    protected override void DoCheckButtonState(ACTIVITY_STATUS_TYPE type) {
        if (type == ACTIVITY_STATUS_TYPE.CLOSED) {
            m_HasPayPrice.transform.parent.gameObject.SetActive(false);
            m_BiddingBtn.interactable = false;
            m_ChangePriceBtn.interactable = false;
            m_WinnerInforGroup.gameObject.SetActive(true);
            m_FinalPrice.transform.parent.gameObject.SetActive(true);
        } else if (type == ACTIVITY_STATUS_TYPE.UNOPENED) {
            m_HasPayPrice.transform.parent.gameObject.SetActive(false);
            m_BiddingBtn.interactable = false;
            m_ChangePriceBtn.interactable = false;
            m_WinnerInforGroup.gameObject.SetActive(false);
            m_FinalPrice.transform.parent.gameObject.SetActive(false);
        } else if (type == ACTIVITY_STATUS_TYPE.OPENING) {
            m_HasPayPrice.transform.parent.gameObject.SetActive(true);
            m_FinalPrice.transform.parent.gameObject.SetActive(false);
            m_WinnerInforGroup.gameObject.SetActive(false);
            ESex curSex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
            // Config.Sex read as ESex limits who may bid; Null allows either sex.
            ESex restrainSex = (ESex)Config.Sex;
            if (restrainSex != ESex.Null && restrainSex != curSex) {
                m_BiddingBtn.interactable = false;
                m_ChangePriceBtn.interactable = false;
            } else {
                m_ChangePriceBtn.interactable = true;
                // A first bid is only possible while the paid price reads 0; after that only a
                // price change is possible. int.Parse needs m_HasPayPrice to hold an integer,
                // which the open-UI and bidding responses write.
                m_BiddingBtn.interactable = int.Parse(m_HasPayPrice.text) == 0;
            }
        }
        RefreshPostition();
    }

    protected override void OnDoEnable() {
        EventManager.AddL2UEventListener<ActivityDarkAuctionOpenUIRsp>("L2U_ActivityDarkAuctionOpenUIRsp", OnHandleOpenUIRsp);
        EventManager.AddL2UEventListener<ActivityDarkAuctionBiddingRsp>("L2U_ActivityDarkAuctionBiddingRsp", OnHandleBiddingRsp);
        EventManager.AddL2UEventListener<ActivityDarkAuctionChangeNtf>("L2U_ActivityDarkAuctionChangeNtf", OnHandleChangeNtf);
    }

    protected override void OnDoDisable() {
        EventManager.RemoveL2UEventListener<ActivityDarkAuctionOpenUIRsp>("L2U_ActivityDarkAuctionOpenUIRsp", OnHandleOpenUIRsp);
        EventManager.RemoveL2UEventListener<ActivityDarkAuctionBiddingRsp>("L2U_ActivityDarkAuctionBiddingRsp", OnHandleBiddingRsp);
        EventManager.RemoveL2UEventListener<ActivityDarkAuctionChangeNtf>("L2U_ActivityDarkAuctionChangeNtf", OnHandleChangeNtf);
    }

    /// <summary>
    /// Responses for another activity are logged and dropped. The status check runs last so it sees
    /// the paid price just written.
    /// </summary>
    private void OnHandleOpenUIRsp(ActivityDarkAuctionOpenUIRsp rsp) {
        if (rsp.activityId != Config.ActivityId) {
            GlobalFunc.LogError("rsp.activityId != Config.ActivityId: " + rsp.activityId + " != " + Config.ActivityId);
            return;
        }
        SetConfigState();
        m_Input.text = string.Empty;
        m_FinalPrice.text = rsp.real_price.ToString();
        m_MinPrice.text = Config.MinPrice.ToString();
        m_HasPayPrice.text = rsp.my_price.ToString();
        m_WinnerInforGroup.Refresh(rsp.auction_player_list, true, rsp.real_price);
        m_ParticipateNum.text = rsp.total_num.ToString();
        m_WinnersNumber.text = Config.MaxCount.ToString();
        DoCheckButtonState(StatusType);
    }

    private void OnHandleBiddingRsp(ActivityDarkAuctionBiddingRsp rsp) {
        // No activity id check is made here, and the price shown is the one echoed back in the
        // request.
        m_HasPayPrice.text = rsp.req.price.ToString();
        m_BiddingBtn.interactable = false;
        m_Input.text = string.Empty;
        string content;
        if (!rsp.req.IsReAction) {
            content = SystemTips.GetTipsContent("Auction_BiddingSuccess");
        } else {
            // The success tip for a change includes rsp.lastPrice.
            content = SystemTips.GetTipsContent("Auction_ChangePriceSuccess", rsp.lastPrice.ToString());
        }
        CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(content));
    }

    private void OnHandleChangeNtf(ActivityDarkAuctionChangeNtf ntf) {
        // Notifications for other activities are dropped without a log; each matching one also
        // clears the input.
        if (ntf.activityId != Config.ActivityId) {
            return;
        }
        m_ParticipateNum.text = ntf.total_num.ToString();
        m_FinalPrice.text = ntf.real_price.ToString();
        m_Input.text = string.Empty;
        m_WinnerInforGroup.Refresh(ntf.auction_player_list, true, ntf.real_price);
    }

    private void RefreshPostition() {
        m_PhaseImg.transform.position = StatusType == ACTIVITY_STATUS_TYPE.CLOSED ? m_PhaseStateTransforms[1].position : m_PhaseStateTransforms[0].position;
        Transform parTransform = m_ParticipateNum.transform.parent;
        parTransform.position = StatusType == ACTIVITY_STATUS_TYPE.CLOSED ? m_ParticipateTransforms[1].position : m_ParticipateTransforms[0].position;
        Transform numTransform = m_WinnersNumber.transform.parent;
        numTransform.position = StatusType == ACTIVITY_STATUS_TYPE.CLOSED ? m_WinnerNumTransforms[1].position : m_WinnerNumTransforms[0].position;
    }

    /// <summary>
    /// Empty input counts as 0, and a failed TryParse also leaves 0. Example with MinPrice 100 and
    /// MaxPrice 1000: "50", "abc" and "2000" all show the range tip, while "500" goes on to the
    /// currency check.
    /// </summary>
    private void CheckAndBidding(bool isModifyPrice) {
        int price = 0;
        if (string.IsNullOrEmpty(m_Input.text)) {
            price = 0;
        } else {
            int.TryParse(m_Input.text, out price);
        }
        if (price < this.Config.MinPrice || price > this.Config.MaxPrice) {
            string tips = SystemTips.GetTipsContent("Auction_BiddingRangeError", Config.MinPrice.ToString(), Config.MaxPrice.ToString());
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(tips));
            return;
        }
        long currencyM = GamePlayer.MainPlayer.PlayerAttr.AttrData.CurrencyM;
        // If the M balance is below the price, a yes/no tip opens and yes goes to recharge; no
        // request is sent.
        if (currencyM < price) {
            string tips = SystemTips.GetTipsContent("NotEnoughCurrencyM");
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(tips), () => {
                UIManager.ShowUISync(EWndID.UI_Recharge);
            });
            return;
        }
        ActivityDarkAuctionBiddingReq req = new ActivityDarkAuctionBiddingReq();
        req.activityId = Config.ActivityId;
        // IsReAction marks a price change rather than a first bid.
        req.IsReAction = isModifyPrice;
        req.price = price;
        ClientNet.SendMessage(req);
        // The wait indicator is tied to the bidding response id.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_DARK_AUCTION_BIDDING_RSP);
    }
}
