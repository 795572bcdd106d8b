/*
 * Keeps a per-component table of network message processors keyed by message type and mirrors it
 * into NetMsgDispatcher only while the component is enabled. Unity's enable, disable and destroy
 * callbacks register, unregister or unregister-and-forget the whole table, then call virtual hooks
 * for subclasses.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;

public class UINetBehaviour : MonoBehaviour
{
    // 界面消息处理器
    private Dictionary<Int32, NetMsgProcesser> m_UIMsgProcesser = new Dictionary<Int32, NetMsgProcesser>();

    // 当前状态是否启用
    private bool m_bEnable = false;


    void OnEnable()
    {
        // 启动消息处理器
        EnableUIMsgProcesser();

        // 响应启动
        OnDoEnable();
    }


    void OnDisable()
    {
        // 关闭消息处理器
        DisableUIMsgProcesser();

        // 响应关闭
        OnDoDisable();
    }

    void OnDestroy()
    {
        // 清空消息处理器
        ClearUIMsgProcesser();

        // 响应清空
        OnDoDestroy();
    }

    /// <summary>
    /// A type already in the table is rejected with a logged error, and the first processor stays
    /// registered.
    /// </summary>
    protected void AttachUIMsgProcessor(Int32 nMsgType, NetMsgProcesser msgProcesser)
    {
        if (!m_UIMsgProcesser.ContainsKey(nMsgType))
        {
            m_UIMsgProcesser.Add(nMsgType, msgProcesser);

            // While disabled the processor is only stored; the next OnEnable registers it.
            if (m_bEnable)
                NetMsgDispatcher.RegistMsgProcesser(nMsgType, msgProcesser);
        }
        else
        {
            GlobalFunc.LogError("UI msg processer already exists: " + nMsgType);
        }
    }

    protected void DetachUIMsgProcessor(Int32 nMsgType)
    {
        if (m_UIMsgProcesser.ContainsKey(nMsgType))
        {
            // Unregisters the stored processor, not a caller-supplied one, so the dispatcher
            // receives the same instance it was given.
            if (m_bEnable)
            {
                NetMsgProcesser msgProcesser = m_UIMsgProcesser[nMsgType];

                NetMsgDispatcher.UnregistMsgProcesser(nMsgType, msgProcesser);
            }

            m_UIMsgProcesser.Remove(nMsgType);
        }
        else
        {
            GlobalFunc.LogError("UI msg processer not exists: " + nMsgType);
        }
    }
	
    private void EnableUIMsgProcesser()
    {
        m_bEnable = true;

        AttachAllProcessor();
    }

    private void DisableUIMsgProcesser()
    {
        // The table is kept, so re-enabling restores the same processors.
        m_bEnable = false;

        DetachAllProcessor();
    }

    public void ClearUIMsgProcesser()
    {
        // Unregisters before clearing, so no dispatcher entry outlives the table.
        DetachAllProcessor();

        m_UIMsgProcesser.Clear();
    }

    private void AttachAllProcessor()
    {
        foreach (var item in m_UIMsgProcesser)
        {
            NetMsgDispatcher.RegistMsgProcesser(item.Key, item.Value);
        }
    }

    private void DetachAllProcessor()
    {
        foreach (var item in m_UIMsgProcesser)
        {
            NetMsgDispatcher.UnregistMsgProcesser(item.Key, item.Value);
        }
    }

    // 响应启动
    protected virtual void OnDoEnable() {}

    // 响应关闭
    protected virtual void OnDoDisable() {}

    // 响应删除
    protected virtual void OnDoDestroy() {}
}
