using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One round of the stage script: its round index and the ordered operator codes parsed from that
/// round's line.
/// </summary>
public class LyricMatchOperator
{
    public LyricMatchOperator( int nOperatorRound, List<ELyricOperatorType> operatorBalls )
    {
        m_nOperatorRound = nOperatorRound;
        m_RoundBalls     = operatorBalls;
    }

    public int OperatorRound
    {
        get { return m_nOperatorRound; }
    }

    public List<ELyricOperatorType> OperatorBalls
    {
        get { return m_RoundBalls; }
    }

    /// <summary>
    /// Press ops start a long press whose tail is the next PressEnd in the same round; click ops
    /// and PressEnd return false.
    /// </summary>
    public static bool IsLyricPressOp( ELyricOperatorType eLyricOpType )
    {
        if( eLyricOpType == ELyricOperatorType.LeftPress ||
            eLyricOpType == ELyricOperatorType.RightPress || 
            eLyricOpType == ELyricOperatorType.LRMixPress )
        {
            return true;
        }
        return false;
    }

    private int                     m_nOperatorRound;
    private List<ELyricOperatorType> m_RoundBalls = new List<ELyricOperatorType>();
}


/// <summary>
/// Order matters: code compares ranks with &lt; and &gt;, so Miss must stay lowest and Perfect
/// highest below Max. Max also serves as "no rank produced".
/// </summary>
public enum EMatchBeatRank : byte
{
    Miss = 0,
    Bad     ,
    Good    ,
    Great   ,
    Perfect ,
    Max
}

#if SECOND_COPY // second copy of ELyricInputType.cs, kept out of the build
public enum ELyricInputType
{
    Left = 0 ,
    Right    ,
    MixLeft  ,
    MixRight ,
    Max
}
#endif

public enum ELyricOperatorType
{
    None = 0   ,
    LeftClick  ,
    RightClick ,
    LRMixClick ,
    LeftPress  ,
    RightPress ,
    LRMixPress ,
    PressEnd   ,
    Max
}

public enum ELyricBallType
{
    LeftClick  = 0 ,
    RightClick     ,
    LRMixClick     ,
    LeftPress      ,
    RightPress     ,
    LRMixPress     ,
    LongPressBody  ,
    LongPressTail  ,
    Max
}
