/*
 * Serves halo config lookups by item id and handles two build-related server replies. The halo
 * config list is filled from static data the first time it is read, and item lookups scan it.
 * Jewel synthesis and halo production replies show an error tip box on failure or broadcast a
 * payload-free UI event on success.
 */
using UnityEngine;
using System.Collections.Generic;

public class BuildLogic : LogicModule
{
    private static BuildLogic s_Instance;

    private List<StaticData.HalosGorgeousConf> m_HalosGorgeousConfList = new List<StaticData.HalosGorgeousConf>();

    /// <summary>
    /// Filled lazily while the list is empty, so if static data yields no entries the enumeration
    /// runs again on every read. Null rows are skipped, and a row already in the list by
    /// List.Contains is logged instead of added.
    /// </summary>
    private List<StaticData.HalosGorgeousConf> HalosGorgeousConfList
    {
        get
        {
            if (0 == m_HalosGorgeousConfList.Count)
            {
                var ieh = StaticData.StaticDataVisitor.Instance.GetDataEnumerator<StaticData.HalosGorgeousConf>();
                var ie = ieh.GetEnumerator();
                while (ie.MoveNext())
                {
                    StaticData.HalosGorgeousConf t = ie.Current;
                    if (null != t)
                    {
                        if (!m_HalosGorgeousConfList.Contains(t))
                            m_HalosGorgeousConfList.Add(t);
                        else
                            GlobalFunc.LogError("Two HalosGorgeousConfList has same id !");
                    }
                }
            }

            return m_HalosGorgeousConfList;
        }
    }



    public static BuildLogic Instance
    {
        get
        {
            if (s_Instance == null)
            {
                s_Instance = new BuildLogic();
            }
            return s_Instance;
        }
    }
    /// <summary>
    /// Linear scan that returns the first config whose ItemId matches, or null when none does. Each
    /// pass goes through the property, which loads the list on first use.
    /// </summary>
    public StaticData.HalosGorgeousConf GetHaloCorgeousByItemId(int itemId)
    {
        for (int i = 0; i < HalosGorgeousConfList.Count; i++)
        {
            if (HalosGorgeousConfList[i].ItemId == itemId)
            {
                return HalosGorgeousConfList[i];
            }
        }
        return null;
    }
    public override void RegistLogicMsg()
    {
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_SYNTHRSIZE_JEWEL_RSP, OnHandleSynthesizeJewelRsp);
        AttachLogicMsgProcesser((ushort)Protocols.ProtoID.CMD_PRODUCE_HALOS_RSP, OnHandleProduceHalosRsp);

    }
    public override void ClearLogicData()
    {
        base.ClearLogicData();
    }

    /// <summary>
    /// Any non-success code shows the tip box for that error and stops. Success only notifies the
    /// UI with no data, and a body of another type is ignored.
    /// </summary>
    private void OnHandleSynthesizeJewelRsp(Protocols.Protocol protocol)
    {
        Protocols.SynthesizeJewelRsp rsp = protocol.GetBody() as Protocols.SynthesizeJewelRsp;
        if (rsp != null)
        {
            if (rsp.error_code != Protocols.ErrorCode.ERR_SUCCESS)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString()), string.Empty, null, false));
                return;
            }
            else
            {
                EventManager.BroadcastL2UEvent("L2U_SynthesizeJewelRsp", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }
    private void OnHandleProduceHalosRsp(Protocols.Protocol protocol)
    {
        Protocols.ProduceHalosRsp rsp = protocol.GetBody() as Protocols.ProduceHalosRsp;
        if (rsp != null)
        {
            if (rsp.error_code != Protocols.ErrorCode.ERR_SUCCESS)
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rsp.error_code.ToString()), string.Empty, null, false));
                return;
            }
            else
            {
                EventManager.BroadcastL2UEvent("L2U_ProduceHalosRsp", MessengerMode.DONT_REQUIRE_LISTENER);
            }
        }
    }
}
