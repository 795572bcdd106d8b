/*
 * Base data for a scheduled note: its track and kind as an EBeatupOperator, the 1-based round and
 * the pulse within it where it starts, and FinishPulse, where subclasses say it ends.
 * BeatupMatchControl turns round and pulse into a time and picks the track from the type.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class BeatupMatchOperator
{
    // 暂时定义一个
    protected EBeatupOperator m_eBeatupOpType;
    private int m_nOperatorRound;
    private int m_nOperatorPulse;

    public abstract int FinishPulse { get; }

    protected BeatupMatchOperator(EBeatupOperator eBeatupOpType, int nOpRound, int nOpPulse)
    {
        m_eBeatupOpType = eBeatupOpType;
        m_nOperatorRound = nOpRound;
        m_nOperatorPulse = nOpPulse;
    }
    public EBeatupOperator BeatupOpType
    {
        get { return m_eBeatupOpType; }
    }
    public int OperatorRound
    {
        get { return m_nOperatorRound; }
    }
    public int OperatorPulse
    {
        get { return m_nOperatorPulse; }
    }


    public static bool IsBeatupPress(EBeatupOperator eBeatupOpType)
    {
        if (eBeatupOpType == EBeatupOperator.LTPress 
            || eBeatupOpType == EBeatupOperator.LBPress
            || eBeatupOpType == EBeatupOperator.RTPress
            || eBeatupOpType == EBeatupOperator.RBPress)
        {
            return true;
        }
        return false;
    }
}
