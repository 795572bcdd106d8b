/*
 * Drives an atmosphere progress bar. Init stores the maximum and Refresh reuses it, so Init must
 * run first.
 */
using UnityEngine;
public class PartyAtmosphereObj : MonoBehaviour {

    [SerializeField]
    MyProgress m_Progress;

    private int m_MaxValue;

    /// <param name="cur">当前值</param>
    /// <param name="max">最大值</param>
    private void Init(int cur,int max)
    {
        // A zero maximum is rejected, leaving the stored maximum and the bar unchanged.
        if (max == 0)
        {
            GlobalFunc.LogError("atmosphere max value is 0");
            return;
        }
        m_MaxValue = max;
        m_Progress.Init(cur, max, null);
    }

    /// <param name="progress">进度</param>
    private void Refresh(int progress)
    {
        m_Progress.Init(progress, m_MaxValue, null);
    }
}
