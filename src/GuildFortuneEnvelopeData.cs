/*
 * Keeps the client's copy of the guild red envelopes and the coin limit and count of each envelope
 * type. Init replaces the list with a newest-first copy. After that, SetEnvelope updates known
 * envelopes in place or puts new ones at the front, and DeleteEnvelope removes them; both find
 * entries through a linear search by id. Each new arrival pushes a notice whose check action
 * starts a coroutine, which enters the player's dance group if needed and then broadcasts an event
 * to show that envelope. GetEnvelopeState sorts an envelope into a state from the main player's
 * opened amount and whether every slot has an opener.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;

public class GuildFortuneEnvelopeData
{
    /// <summary>
    /// Init's sort sets the order newest first, and SetEnvelope inserts later arrivals at index 0.
    /// </summary>
    private List<Protocols.RedEnvelopeInfo> m_EnvelopeList = new List<Protocols.RedEnvelopeInfo>();                         //已经拥有的红包
    /// <summary>
    /// 是否获得初始化数据
    /// </summary>
    private bool m_IsInitMbAndCount = false; 

    /// <summary>
    /// 是否获得初始化数据
    /// </summary>
    public bool IsInitMbAndCount
    {
        get { return m_IsInitMbAndCount; }
        set { m_IsInitMbAndCount = value; }
    }


    /// <summary>
    /// 高级红包 金币上限
    /// </summary>
    public int AdvancedMb { get; set; }

    /// <summary>
    /// 高级红包 个数
    /// </summary>
    public int AdvancedCount { get; set; }

    /// <summary>
    /// 普通红包 金币上限
    /// </summary>
    public int NormalMb { get; set; }

    /// <summary>
    /// 普通红包 个数
    /// </summary>
    public int NormalCount { get; set; }

    /// <summary>
    /// 小红包 钻石数
    /// </summary>
    public int SmallMb { get; set; }

    /// <summary>
    /// 小红包 个数
    /// </summary>
    public int SmallCount { get; set; }
    /// <summary>
    /// 已经拥有的红包
    /// </summary>
    public List<Protocols.RedEnvelopeInfo> EnvelopeList
    {
        get { return m_EnvelopeList; }
    }

    public void Init(List<Protocols.RedEnvelopeInfo> list)
    {
        // A null list leaves the stored envelopes as they are. Otherwise the contents are
        // replaced, not merged, and then sorted newest first by sendTime.
        if (list == null)
            return;

        m_EnvelopeList.Clear();
        m_EnvelopeList.AddRange(list);
        m_EnvelopeList.Sort(Compare);
    }

    public void Clear() 
    {

    }
    /// <summary>
    /// 初始化高级红包配置信息
    /// </summary>
    public void InitAdvanced(List<int> list)
    {
        // The list needs at least two values: index 0 is the amount and index 1 the count, and any
        // extra values are ignored. A null or shorter list logs an error and keeps the previous
        // values. InitNormal and InitSmall follow the same rule.
        if (list == null || list.Count < 2)
        {
            GlobalFunc.LogError("advanced envelope is null or miss data");
            return;
        }
        AdvancedMb = list[0];
        AdvancedCount = list[1];
    }

    /// <summary>
    /// 初始化普通红包配置信息
    /// </summary>
    public void InitNormal(List<int> list)
    {
        if (list == null || list.Count < 2)
        {
            GlobalFunc.LogError("advanced envelope is null or miss data");
            return;
        }
        NormalMb = list[0];
        NormalCount = list[1];
    }

    /// <summary>
    /// 初始化小红包配置信息
    /// </summary>
    public void InitSmall(List<int> list)
    {
        if (list == null || list.Count < 2)
        {
            GlobalFunc.LogError("advanced envelope is null or miss data");
            return;
        }
        SmallMb = list[0];
        SmallCount = list[1];
    }

    /// <summary>
    /// 添加或更新取到的Envelope信息
    /// </summary>
    public void SetEnvelope(List<Protocols.RedEnvelopeInfo> list)
    {
        if (list == null)
            return;

        for (int i = 0; i < list.Count; i++)
        {
            // Example: an incoming id already stored at index 3 replaces entry 3 and keeps its
            // position. An unknown id goes to the front instead.
            int index = FindEnvelopeIndex(list[i].redEnvelopeId);
            //红包已经存在 更新
            if (index >= 0)
            {
                // The tip fires only when an envelope the main player sent changes from not fully
                // opened to fully opened. Later updates of an envelope that is already finished
                // show nothing.
                List<RedEnvelopeState> curEnverlopeList = m_EnvelopeList[index].redEnvelopes;
                List<RedEnvelopeState> newEnverlopeList = list[i].redEnvelopes;
                //如果库存中没有领取完，并且新信息中领取完了，并且是本人发送
                if (!HasReceivedAll(curEnverlopeList) 
                    && HasReceivedAll(newEnverlopeList) 
                    && list[i].senderId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Activity_RedEnvelopeGetReward"), "", null), null);
                }

                m_EnvelopeList[index] = list[i];
            }
            //红包不存在 创建（新到来的）
            else
            {
                // Putting new arrivals at index 0 keeps the newest-first order that Init set up.
                m_EnvelopeList.Insert(0, list[i]);
                // The tip key is "Guild_" followed by the name of the envelopeType enum value.
                string typeName = SystemTips.GetTipsContent("Guild_" + list[i].envelopeType.ToString());
                // The id is copied into a local so that the lambda keeps this envelope's id and
                // not the loop's list[i].
                int id = list[i].redEnvelopeId;
                MsgBoxItemModel msgBoxItemModel = new MsgBoxItemModel();
                msgBoxItemModel.IconType = EMsgBoxItemIconType.RedEvlelope;
                msgBoxItemModel.MsgType = EMsgBoxItemMsgType.Record;
                msgBoxItemModel.MsgText = SystemTips.GetTipsContent("Guild_ReceiveGuildEnvelopeTip", new string[] { "<color=#FFFF00>" + list[i].senderName + "</color>", typeName });
                msgBoxItemModel.ReceivedTime = ServerTime.Instance.CurServerTime;
                msgBoxItemModel.OnCheckAction = () => { LoadEnvelope(id); };
                CommonUI.Instance.TieshiTips.Push(SystemTips.GetTipsContent("Guild_RedEnvelope"), msgBoxItemModel);

                ChatLogic.Instance.ProcessRedEnvelope(list[i]);
                EventManager.BroadcastU2UEvent(EventNameDefine.U2U_Chat_HandleRedEnvelope, list[i]);
            }
        }
    }

    /// <summary>
    /// 进入舞团并显示指定红包
    /// </summary>
    /// <param name="id"></param>
    private void LoadEnvelope(int id)
    {
        // This class is not a MonoBehaviour, so the coroutine runs on GameMain.maingame.
        GameMain.maingame.StartCoroutine(OnLoadEnvelope(id));
    }

    private IEnumerator OnLoadEnvelope(int id)
    {
        // If the player has no dance group, the coroutine does nothing.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            if (MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup == false)
            {
                EnterRoleDanceGroupReq enterDanceGroupReq = new EnterRoleDanceGroupReq();
                enterDanceGroupReq.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
                ClientNet.SendMessage(enterDanceGroupReq);

                // The loop checks once per frame with no time limit, so the show event is
                // broadcast only after m_IsInDanceGroup turns true.
                while (!MyDanceGroupData.s_MyDanceGroupData.m_IsInDanceGroup)
                {
                    yield return null;
                }
                
            }
            EventManager.BroadcastU2UEvent<bool, int>(EventNameDefine.U2U_Guild_OnShowEnveopeView, true, id); 
        }
        
    }

    /// <summary>
    /// 删除过期的Envelope信息
    /// </summary>
    public void DeleteEnvelope(List<Protocols.RedEnvelopeInfo> list)
    {
        if (list == null)
            return;
        for (int i = 0; i < list.Count; i++)
        {
            // Ids that are not stored are skipped.
            int index = FindEnvelopeIndex(list[i].redEnvelopeId);
            if (index >= 0)
            {
                m_EnvelopeList.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// 根据红包id获取红包
    /// </summary>
    public Protocols.RedEnvelopeInfo GetRedEnvelopeInfoById(int id)
    {
        // Returns null when no stored envelope has this id.
        if (FindEnvelopeIndex(id) >= 0)
        {
            return m_EnvelopeList[FindEnvelopeIndex(id)];
        }

        return null;
    }

    /// <summary>
    /// Example: not opened and slots left gives NotFinish; opened for 5 with slots left gives
    /// Received; opened with all slots taken gives Complete. Not opened with all slots taken gives
    /// Finished, and so does an own amount of exactly 0.
    /// </summary>
    public EnvelopeState GetEnvelopeState(Protocols.RedEnvelopeInfo info)
    {
        List<Protocols.RedEnvelopeState> stateList = info.redEnvelopes;
        if (HasReceived(stateList) < 0 && !HasReceivedAll(stateList))
        {
            return EnvelopeState.NotFinish;
        }
        else if (HasReceived(stateList) > 0 && !HasReceivedAll(stateList))
        {
            return EnvelopeState.Received;
        }
        else if (HasReceived(stateList) > 0 && HasReceivedAll(stateList))
        {
            return EnvelopeState.Complete;
        }
        else
        {
            return EnvelopeState.Finished;
        }
    }

    /// <summary>
    /// 寻找保存的Envelope
    /// </summary>
    private int FindEnvelopeIndex(int EnvelopeId)
    {
        for (int i = 0; i < m_EnvelopeList.Count; i++)
        {
            if (m_EnvelopeList[i].redEnvelopeId == EnvelopeId)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// 是否已经领取红包 有则返回领取的数量 无则返回-1
    /// </summary>
    private int HasReceived(List<Protocols.RedEnvelopeState> stateList)
    {
        // A null list counts as not opened. Otherwise the method returns the amount of the first
        // state whose openerId equals the main player's RoleId.
        if (stateList == null)
            return -1;

        for (int i = 0; i < stateList.Count; i++)
        {
            if (stateList[i].openerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
                return stateList[i].amount;
        }

        return -1;
    }

    /// <summary>
    /// 判断红包是否已经发放完
    /// </summary>
    /// <param name="stateList"></param>
    /// <returns>true表示发放完，false表示没有发放完</returns>
    private bool HasReceivedAll(List<Protocols.RedEnvelopeState> stateList)
    {
        // A null list is logged and counted as fully opened.
        if (stateList == null)
        {
            GlobalFunc.LogError("redEnvelopeStateList is null");
            return true;
        }

        for (int i = 0; i < stateList.Count; i++)
        {
            // A slot with openerId 0 or below is still unopened, so an empty list counts as fully
            // opened.
            if (stateList[i].openerId <= 0)
                return false;
        }

        return true;
    }

    private int Compare(Protocols.RedEnvelopeInfo left, Protocols.RedEnvelopeInfo right)
    {
        // Returns 1 when left was sent at or before right, so later sendTime values sort first.
        if (left.sendTime.CompareTo(right.sendTime) <= 0)
        {
            return 1;
        }
        else
        {
            return -1;
        }
    }



}
