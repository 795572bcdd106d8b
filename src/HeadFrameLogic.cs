/*
 * Keeps one lazily built instance whose list of owned frames is replaced wholesale by the list
 * reply, appended to by add notices and pruned by remove notices. Each of these three changes
 * broadcasts the same update event, so views reread m_HeadFrames rather than receive the change
 * itself. A select reply either shows its error as a bubble tip or writes the chosen frame onto
 * the main player before broadcasting a separate event. The handlers are only reached once
 * RegistLogicMsg has attached them.
 */
using System.Collections.Generic;
using Protocols;
using Protocols.Error;
using StaticData;

/// <summary>
/// The head frames the player owns (kept from the server's list and its add/remove notices) and
/// the frame worn, which a successful select puts on the main player.
/// </summary>
public class HeadFrameLogic : LogicModule
{
    private static HeadFrameLogic s_HeadFrameLogic;

    public List<HeadFrameRecord> m_HeadFrames = new List<HeadFrameRecord>();

    /// <summary>
    /// Built on first read and then kept; ClearLogicData empties its list but keeps the instance.
    /// </summary>
    public static HeadFrameLogic Instance
    {
        get
        {
            if (s_HeadFrameLogic == null)
                s_HeadFrameLogic = new HeadFrameLogic();
            return s_HeadFrameLogic;
        }
    }

    /// <summary>
    /// Scans every static entry on each call; the first entry with a matching Id wins, and null
    /// comes back when none matches.
    /// </summary>
    public HeadFrameStaticData GetHeadFrameStaticDataById(uint id)
    {
        foreach (HeadFrameStaticData data in StaticDataVisitor.Instance.GetDataEnumerator<HeadFrameStaticData>())
        {
            if (data.Id == id)
                return data;
        }
        return null;
    }

    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_HEAD_FRAME_LIST_RSP, OnHandleHeadFrameListRsp);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_HEAD_FRAME_ADD_NTF, OnHandleHeadFrameAddNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_HEAD_FRAME_REMOVE_NTF, OnHandleHeadFrameRemoveNtf);
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_HEAD_FRAME_SELECT_RSP, OnHandleHeadFrameSelectRsp);
    }

    private void OnHandleHeadFrameListRsp(Protocol protocol)
    {
        HeadFrameListRsp rsp = protocol.GetBody() as HeadFrameListRsp;
        if (rsp == null)
            return;
        // A missing list becomes an empty one, so later Add and RemoveAll calls always have a list
        // to work on.
        m_HeadFrames = rsp.list ?? new List<HeadFrameRecord>();
        EventManager.BroadcastL2UEvent("L2U_HeadFrame_HeadFrameUpdate", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleHeadFrameAddNtf(Protocol protocol)
    {
        HeadFrameAddNtf ntf = protocol.GetBody() as HeadFrameAddNtf;
        if (ntf == null)
            return;
        // No check for an equal record already held, so a repeated notice leaves two entries.
        HeadFrameRecord record = new HeadFrameRecord();
        record.headFrameID = ntf.headFrameID;
        record.headFrameRefValue = ntf.headFrameRefValue;
        m_HeadFrames.Add(record);
        EventManager.BroadcastL2UEvent("L2U_HeadFrame_HeadFrameUpdate", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleHeadFrameRemoveNtf(Protocol protocol)
    {
        HeadFrameRemoveNtf ntf = protocol.GetBody() as HeadFrameRemoveNtf;
        if (ntf == null)
            return;
        // Removes every record matching both fields, duplicates included; a notice that matches
        // nothing still broadcasts.
        m_HeadFrames.RemoveAll(r => r.headFrameID == ntf.headFrameID && r.headFrameRefValue == ntf.headFrameRefValue);
        EventManager.BroadcastL2UEvent("L2U_HeadFrame_HeadFrameUpdate", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    private void OnHandleHeadFrameSelectRsp(Protocol protocol)
    {
        HeadFrameSelectRsp rsp = protocol.GetBody() as HeadFrameSelectRsp;
        if (rsp == null)
            return;
        if (rsp.errorCode != ErrorID.SUCCESS)
        {
            CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent(rsp.errorCode.ToString()));
            return;
        }
        // The id comes from the request echoed in the reply.
        GamePlayer.MainPlayer.PlayerAttr.AttrData.HeadFrameID = rsp.req.headFrameID;
        EventManager.BroadcastL2UEvent("L2U_HeadFrame_HeadFrameSelectRsp", MessengerMode.DONT_REQUIRE_LISTENER);
    }

    public override void ClearLogicData()
    {
        // The list is emptied in place, so anything holding this same list object sees it empty.
        m_HeadFrames.Clear();
    }
}
