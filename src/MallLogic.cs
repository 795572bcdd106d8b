/*
 * Loads and refreshes mall goods through a lazily created singleton. LoadMallData sends the full
 * goods request and the recommended cloth request. Their responses, and goods updates pushed by
 * the server, reach the three handlers registered in RegisterLogicEvent, which hand the data to
 * MomoMallData. Errors appear in a modal tip box, except the cloth list error, which goes to a
 * bubble tip. ClearLogicData clears MomoMallData and drops the singleton.
 */
using UnityEngine;
using Protocols;

public class MallLogic : LogicModule
{
    private static MallLogic s_MallLogic;
    public static MallLogic Instance
    {
        get
        {
            return s_MallLogic != null ? s_MallLogic : (s_MallLogic = new MallLogic());
        }
    }

    public override void RegisterLogicEvent()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MALL_GET_ALL_GOODS_LIST_RSP, OnHandleGetMallAllGoodsList);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MALL_GET_RECOMMENDCLOTH_LIST_RSP, OnGetClothGroupRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_MALL_BROADCAST_UPDATE_GOODS_RSP, OnHandleUpdateGoodsList);
    }

    void OnGetClothGroupRsp(Protocol netMsg)
    {
        GetRecommendClothListRsp msgRsp = netMsg.GetBody() as GetRecommendClothListRsp;

        if (msgRsp != null)
        {
            if (msgRsp.error != Error.ErrorID.ERR_SUCCEED)
            {
                // A non-modal bubble tip, unlike the OK box the other two handlers use.
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(msgRsp.error.ToString()));
            }
            else
            {
                MomoMallData.Instance.InitClothGroupGoods(msgRsp.listRandomGoods);
            }
        }
    }
    void OnHandleGetMallAllGoodsList(Protocol netMsg)
    {
        GetAllGoodsListRsp msgRsp = netMsg.GetBody() as GetAllGoodsListRsp;
        if (msgRsp.error == Error.ErrorID.ERR_SUCCEED)
        {
            // The whole response goes to MomoMallData, which takes the goods out of it.
            MomoMallData.Instance.AddMallGoods(msgRsp);
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msgRsp.error.ToString()), string.Empty), null);
        }
    }
    void OnHandleUpdateGoodsList(Protocol protocol)
    {
        GetUpdateGoodsListRsp msgRsp = protocol.GetBody() as GetUpdateGoodsListRsp;

        if (msgRsp != null)
        {
            if (msgRsp.error == Error.ErrorID.ERR_SUCCEED)
            {
                // The UI is notified only when UpdateGoods reports that something changed.
                bool changed=MomoMallData.Instance.UpdateGoods(msgRsp);
                if (changed)
                {
                    EventManager.BroadcastL2UEvent(L2UEvent.L2U_GetUpdateGoodsListRsp.ToString(), MessengerMode.DONT_REQUIRE_LISTENER);
                }
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(msgRsp.error.ToString()), string.Empty), null);
            }
        }
    }

    public void LoadMallData()
    {
        GetAllGoodsListReq reqMsg = new GetAllGoodsListReq();
        // Both requests go out at once, and each response is handled by its own handler with no
        // order between them assumed.
        ClientNet.SendMessage(reqMsg);

        GetRecommendClothListReq getClothGroupReq = new GetRecommendClothListReq();
        ClientNet.SendMessage(getClothGroupReq);
    }

    public override void ClearLogicData()
    {
        MomoMallData.Instance.ClearData();
        // The next Instance access creates a new object.
        s_MallLogic = null;
    }
}
