using System.Diagnostics;
using Protocols;

/// <summary>
/// Sends the gate a heartbeat (GateClientHeartNtf) every HEART_INTERVAL seconds from the moment
/// the connection is made until StopHeart.
/// </summary>
public class ClientHeartManager
{
    private const float HEART_INTERVAL = 10f;

    private static ClientHeartManager s_Instance = new ClientHeartManager();

    private bool m_bHeartOn = false;
    private Stopwatch m_Watch = new Stopwatch();

    public static ClientHeartManager Instance
    {
        get { return s_Instance; }
    }

    public void StartHeart()
    {
        m_bHeartOn = true;
        m_Watch.Restart();
    }

    public void StopHeart()
    {
        m_bHeartOn = false;
        m_Watch.Reset();
    }

    public void UpdateHeart()
    {
        if (m_bHeartOn && m_Watch.Elapsed.TotalSeconds >= HEART_INTERVAL)
        {
            m_Watch.Restart();
            ClientNet.SendMessage(new GateClientHeartNtf());
        }
    }
}
