/*
 * A tap note ends on the same pulse it starts, so FinishPulse equals OperatorPulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatupOperatorClick : BeatupMatchOperator
{
    public BeatupOperatorClick(EBeatupOperator eBeatupOpType, int nOpRound, int nOpPulse)
        : base(eBeatupOpType, nOpRound, nOpPulse)
    {
    }
    public override int FinishPulse
    {
        get
        {
            return OperatorPulse;
        }
    }
}
