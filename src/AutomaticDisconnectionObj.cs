/*
 * Keeps one shared disconnect timeout in seconds, defaulting to 120, and drops the server
 * connection at once when the reported time away exceeds it.
 */
using UnityEngine;

public class AutomaticDisconnectionObj {
    private float m_DisconnectTime = 120.0f;//两分钟自动断线
    private static AutomaticDisconnectionObj s_Obj;

    public static AutomaticDisconnectionObj Instance {
        get {
            if (s_Obj == null) {
                s_Obj = new AutomaticDisconnectionObj();
            }
            return s_Obj;
        }
    }

    public void BackToGame(float seconds) {
        //如果断线超时，直接断开连接
        if (seconds - m_DisconnectTime > 0)
            ClientNet.DisconnectServerImmediately();
    }

    public void InitDisconnectTime(int time) {
        // The input is in milliseconds, so 30000 becomes 30.0 seconds; the float cast keeps
        // fractions, so 1500 gives 1.5.
        m_DisconnectTime = (float)time / 1000;
    }

}
