/*
 * A base class for logic modules. It records every network message handler and event listener it
 * attaches, keyed by message id or event name, so they can all be removed later. Subclasses
 * override RegistLogicMsg and RegisterLogicEvent to call the Attach methods. The base
 * ClearLogicEvent unregisters each recorded handler from NetMsgDispatcher and Messenger and
 * empties both maps. Each key holds one handler; a second attach for the same key logs an error
 * and keeps the first.
 */
using System.Collections.Generic;

using Protocols;

public class LogicModule
{
    /// <summary>
    /// Keeps the exact delegate passed at registration so that the same instance can be handed back
    /// when unregistering.
    /// </summary>
    private Dictionary<int, NetMsgProcesser> m_LogicMsgProcesser = new Dictionary<int, NetMsgProcesser>();
    private Dictionary<string, Callback<Protocol>> m_LogicEventProcesser = new Dictionary<string, Callback<Protocol>>();

	/// <summary>
	/// LogicManager clears data on a line switch only when this is true, which is the default.
	/// </summary>
	public virtual bool AutoClear
	{
		get{ return true; }
	}

    /// <summary>
    /// On a duplicate name nothing is added to Messenger either, so the new callback is never
    /// invoked.
    /// </summary>
    protected void AttachLogicEventProcesser(string nEventType, Callback<Protocol> eventProcesser)
    {
        if (!m_LogicEventProcesser.ContainsKey(nEventType))
        {
            m_LogicEventProcesser.Add(nEventType, eventProcesser);
            Messenger<Protocol>.AddListener(nEventType, eventProcesser);
        }
        else
        {
            GlobalFunc.LogError("Logic event processer already exists: " + nEventType);
        }
    }

    protected void DetachLogicEventProcesser(string nEventType)
    {
        if (m_LogicEventProcesser.ContainsKey(nEventType))
        {
            Callback<Protocol> eventProcesser = m_LogicEventProcesser[nEventType];
            m_LogicEventProcesser.Remove(nEventType);
            Messenger<Protocol>.RemoveListener(nEventType, eventProcesser);
        }
        else
        {
            GlobalFunc.LogError("Logic event processer not exists: " + nEventType);
        }
    }

    /// <summary>
    /// Removing from Messenger during the loop is fine because the dictionary itself is only
    /// cleared after the loop ends.
    /// </summary>
    void ClearLogicEventProcesser()
    {
        foreach (KeyValuePair<string, Callback<Protocol>> pair in m_LogicEventProcesser)
        {
            Messenger<Protocol>.RemoveListener(pair.Key, pair.Value);
        }

        m_LogicEventProcesser.Clear();
    }

    protected void AttachLogicMsgProcesser(int nMsgType, NetMsgProcesser msgProcesser)
    {
        if (!m_LogicMsgProcesser.ContainsKey(nMsgType))
        {
            m_LogicMsgProcesser.Add(nMsgType, msgProcesser);
            NetMsgDispatcher.RegistMsgProcesser(nMsgType, msgProcesser);
        }
        else
        {
            // The id is cast to ushort, keeping its low 16 bits, and then to ProtoID so the error
            // prints the enum form.
            GlobalFunc.LogError("Logic msg processer already exists: " + (ProtoID)(ushort)nMsgType);
        }
    }

    protected void DetachLogicMsgProcesser(int nMsgType)
    {
        if (m_LogicMsgProcesser.ContainsKey(nMsgType))
        {
            NetMsgProcesser msgProcesser = m_LogicMsgProcesser[nMsgType];
            m_LogicMsgProcesser.Remove(nMsgType);
            NetMsgDispatcher.UnregistMsgProcesser(nMsgType, msgProcesser);
        }
        else
        {
            GlobalFunc.LogError("Logic msg processer not exists: " + nMsgType);
        }
    }

    void ClearLogicMsgProcesser()
    {
        foreach (KeyValuePair<int, NetMsgProcesser> pair in m_LogicMsgProcesser)
        {
            NetMsgDispatcher.UnregistMsgProcesser(pair.Key, pair.Value);
        }

        m_LogicMsgProcesser.Clear();
    }

    /// <summary>
    /// An empty hook; subclasses attach their message handlers here.
    /// </summary>
    public virtual void RegistLogicMsg()
    {

    }

    /// <summary>
    /// An empty hook for resetting module state; LogicManager calls it on logout, on destroy and on
    /// line switch.
    /// </summary>
    public virtual void ClearLogicData()
    {

    }

    public virtual void RegisterLogicEvent()
    {

    }

    /// <summary>
    /// An override that skips the base call leaves all recorded handlers attached.
    /// </summary>
    public virtual void ClearLogicEvent()
    {
        ClearLogicMsgProcesser();
        ClearLogicEventProcesser();
    }
}
