/*
 * A hold note lasts m_nPressPulse pulses past its start, so a note at pulse 2 held for 3 pulses
 * finishes at pulse 5.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatupOperatorPress : BeatupMatchOperator
{
    private int m_nPressPulse;
    public BeatupOperatorPress(EBeatupOperator eBeatupOpType, int nOpRound, int nOpPulse,int nPressPulse)
        : base(eBeatupOpType, nOpRound, nOpPulse)
    {
        m_nPressPulse = nPressPulse;
    }
    public override int FinishPulse
    {
        get
        {
            return OperatorPulse + m_nPressPulse;
        }
    }

    public int PressPulse
    {
        get { return m_nPressPulse; }
    }
}
