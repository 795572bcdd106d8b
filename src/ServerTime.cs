/*
 * Lazily created singleton that estimates the current server time. It stores a reference DateTime
 * together with the realtimeSinceStartup at which it was set, and CurServerTime adds the real
 * seconds elapsed since then. Until ResetServerTime is called, the reference is the local clock.
 */
using System;

public class ServerTime {

    private static ServerTime s_ServerTime;
    
    public static ServerTime Instance
    {
        get
        {
            if(s_ServerTime == null)
            {
                s_ServerTime = new ServerTime();
            }
            return s_ServerTime;
        }
    }

    private ServerTime()
    {
        m_RealTime = UnityEngine.Time.realtimeSinceStartup;
        m_ServerTime = DateTime.Now;
    }

    //从游戏启动后经过的时间(秒)
    private float m_RealTime;
    private DateTime m_ServerTime;

    public DateTime CurServerTime
    {
        get
        {
            float deltaTime = UnityEngine.Time.realtimeSinceStartup - m_RealTime;
            return m_ServerTime.AddSeconds(deltaTime);
        }
    }

    public void ResetServerTime(DateTime dateTime)
    {
        m_ServerTime = dateTime;
        m_RealTime = UnityEngine.Time.realtimeSinceStartup;
    }
}
