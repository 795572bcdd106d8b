/*
 * Holds one scheduled round: its 1-based round number, its ball list, its audition type and an
 * optional list of special indices. OnAuOperator uses OperatorRound to time the ball and the
 * number of OperatorBalls to decide whether the round opens.
 */
using System.Collections.Generic;

public class AuditionMatchOperator
{
    private int m_nOperatorRound = 0;
    private List<EAuditionBallType> m_RoundBalls = null;
    private EAuditionType m_AuditonType = EAuditionType.Normal;
    private List<int> m_SpecialIndex = new List<int>();

    public AuditionMatchOperator(int nOperatorRound, List<EAuditionBallType> operatorBalls, EAuditionType type = EAuditionType.Normal, List<int> indexList = null)
    {
        m_nOperatorRound = nOperatorRound;
        // Keeps the caller's list reference rather than a copy.
        m_RoundBalls = operatorBalls;
        m_AuditonType = type;
        // With no index list this overwrites the empty initial list with null, so SpecialBalls can
        // be null.
        m_SpecialIndex = indexList;
    }

    public int OperatorRound
    {
        get { return m_nOperatorRound; }
    }

    public List<EAuditionBallType> OperatorBalls
    {
        get { return m_RoundBalls; }
    }

    public List<int> SpecialBalls
    {
        get { return m_SpecialIndex; }
    }

    public EAuditionType AuditionType
    {
        get { return m_AuditonType; }
    }
};
