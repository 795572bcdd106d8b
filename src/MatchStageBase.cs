/*
 * Holds the timing values shared by stage-data parsers: BPM, a beat divisor that defaults to 4,
 * and two offsets. Each offset is shifted by the player's intonation setting divided by 1000.
 * Subclasses implement ParseStageData from raw bytes, can use IsNumStarts and EraseFlag while
 * reading text, and reset the base fields through ClearBaseStageData.
 */
using System;
using Protocols;

public abstract class MatchStageBase
{
    protected int m_nBeatD = 4;
    protected float m_fBPM = 0;
    protected float m_fOffset = 0;
    protected float m_fDance = 0;

    public float BPM
    {
        get { return m_fBPM; }
    }

    public int BeatD
    {
        get { return m_nBeatD; }
    }

    public float Offset
    {
        get
        {
            // The result is clamped at 0. For example, m_fOffset 0.2 with a setting of -300 gives
            // 0.2 - 0.3 = -0.1, which returns 0.
            float offsetTemp = m_fOffset + PlayerSettingsLogic.Instance.IntonationOffset / 1000f;
            return offsetTemp > 0 ? offsetTemp : 0;
        }
    }

    public float Dance
    {
        get
        {
            float offsetTemp = m_fDance + PlayerSettingsLogic.Instance.IntonationOffset / 1000f;
            return offsetTemp > 0 ? offsetTemp : 0;
        }
    }

    public int DanceMode
    {
        get;
        set;
    }

    public bool IsNumStarts(string strContent)
    {
        if (strContent != null && strContent.Length > 0)
        {
            char cFirst = strContent[0];
            if (cFirst >= '0' && cFirst <= '9')
                return true;
        }

        return false;
    }

    /// <summary>
    /// Strips strFlag from the start of strContent through the ref parameter, so "#BPM 120" with
    /// flag "#BPM" becomes " 120". strContent must not be null.
    /// </summary>
    public bool EraseFlag(ref string strContent, string strFlag)
    {
        if (strContent.StartsWith(strFlag))
        {
            int nRemainLen = strContent.Length - strFlag.Length;
            strContent = strContent.Substring(strFlag.Length, nRemainLen);

            return true;
        }

        return false;
    }

    public abstract void ParseStageData(byte[] szStageData);

    protected void ClearBaseStageData()
    {
        m_fBPM = 0;
        m_fOffset = 0;
        m_fDance = 0;
        m_nBeatD = 4;
    }
}
