/*
 * Holds one stage beat element's time, finish time, scaled position and Z rotation, with each
 * subclass naming its type and adding type-specific timings. Shared static levels pick the circle
 * time and the four judge windows for every operator, which OsuMatchElement reads for drawing and
 * grading.
 */
using UnityEngine;

public abstract class OsuMatchOperator
{
    /// <summary>
    /// Row indexes into the tables below, shared by all operators; both must stay 0 to 10 or the
    /// properties throw.
    /// </summary>
    public static int s_nCircleLevel = 0;
    public static int s_nJudgeLevel = 0;
    /// <summary>
    /// Stage positions are multiplied by this per axis in InitOperatorBasic, and slide offsets by
    /// its x.
    /// </summary>
    public static Vector2 s_PosScale = new Vector2(1.4f, 1.1f);
    
    /// <summary>
    /// Circle time per level, shrinking from 0.82 at level 0 to 0.43 at level 10.
    /// </summary>
    static float[] s_szCircleTime = { 0.82f, 0.78f, 0.74f, 0.7f, 0.67f, 0.63f, 0.59f, 0.55f, 0.51f, 0.47f, 0.43f };
    /// <summary>
    /// One row per judge level with Perfect, Great, Good and Bad windows in that column order; each
    /// row widens left to right, which the first-match cascade in CalculateStepRank needs, and
    /// every column narrows as the level rises.
    /// </summary>
    static float[,] s_szJudgeTime = {   { 0.08f, 0.14f, 0.20f, 0.30f }, 
                                        { 0.074f, 0.132f, 0.19f, 0.285f }, 
                                        { 0.068f, 0.124f, 0.18f, 0.27f }, 
                                        { 0.062f, 0.116f, 0.17f, 0.255f }, 
                                        { 0.056f, 0.108f, 0.16f, 0.24f }, 
                                        { 0.05f, 0.100f, 0.15f, 0.225f }, 
                                        { 0.044f, 0.092f, 0.14f, 0.21f }, 
                                        { 0.038f, 0.084f, 0.13f, 0.195f }, 
                                        { 0.032f, 0.076f, 0.12f, 0.18f }, 
                                        { 0.026f, 0.068f, 0.11f, 0.165f }, 
                                        { 0.020f, 0.060f, 0.10f, 0.15f } };
                                        
    public static float CircleTime
    {
        get
        {
            return s_szCircleTime[s_nCircleLevel];
        }
    }
    public static float PerfectTime
    {
        get
        {
            return s_szJudgeTime[s_nJudgeLevel, 0];
        }
    }
    public static float GreatTime
    {
        get
        {
            return s_szJudgeTime[s_nJudgeLevel, 1];
        }
    }
    public static float GoodTime
    {
        get
        {
            return s_szJudgeTime[s_nJudgeLevel, 2];
        }
    }
    public static float BadTime
    {
        get
        {
            return s_szJudgeTime[s_nJudgeLevel, 3];
        }
    }
    
    
    float m_fOperatorTime;
    float m_fFinishTime;
    
    Vector2 m_OperatorPos = Vector2.zero;
    float m_fOperatorRotZ;

    /// <summary>
    /// Subclasses return a fixed type, which keys the element pools and prefabs in OsuMatchControl.
    /// </summary>
    public abstract EOsuOperator OsuOpType
    {
        get;
    }
    public float OperatorTime
    {
        get
        {
            return m_fOperatorTime;
        }
    }
    public float FinishTime
    {
        get
        {
            return m_fFinishTime;
        }
    }
    public Vector2 OperatorPos
    {
        get
        {
            return m_OperatorPos;
        }
    }
    public float OperatorRotZ
    {
        get
        {
            return m_fOperatorRotZ;
        }
    }

    public void InitOperatorBasic(float fOperatorTime, float fFinishTime, Vector2 operatorPos, float fOperatorRotZ)
    {
        m_fOperatorTime = fOperatorTime;
        m_fFinishTime = fFinishTime;
        m_fOperatorRotZ = fOperatorRotZ;
        // A stage position of (100, 200) becomes (140, 220).
        m_OperatorPos = new Vector2(s_PosScale.x * operatorPos.x, s_PosScale.y * operatorPos.y);
    }
}

public class OsuOperatorOneClick : OsuMatchOperator
{
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.OneClick;
        }
    }
}

public class OsuOperatorMultiClick : OsuMatchOperator
{
    float[] m_szMultiTime;
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.MultiClick;
        }
    }
    public float[] MultiTime
    {
        get
        {
            return m_szMultiTime;
        }
    }
    public void InitMultiClick(float[] szMultiTime)
    {
        // Keeps the caller's array itself, not a copy, as InitLongPress does for its tail times.
        m_szMultiTime = szMultiTime;
    }
}

public class OsuOperatorOneSlide : OsuMatchOperator
{
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.OneSlide;
        }
    }
}

public class OsuOperatorLineSlide : OsuMatchOperator
{
    float m_fSlideUpTime;
	
    private float m_fSlideOffsetX;
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.LineSlide;
        }
    }
	
    public float SlideUpTime
    {
        get
        {
            return m_fSlideUpTime;
        }
    }
    public float SlideOffestX
    {
        get
        {
            return m_fSlideOffsetX;
        }
    }
    public void InitLineSlide(float fSlideUpTime, float fSlideOffsetX)
    {
        m_fSlideUpTime = fSlideUpTime;
        // Scaled on x only: 50 becomes 70.
        m_fSlideOffsetX = fSlideOffsetX * s_PosScale.x;
    }
}

public class OsuOperatorCurveSlide : OsuMatchOperator
{
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.CurveSlide;
        }
    }
}

public class OsuOperatorLongPress : OsuMatchOperator
{
    float m_fPressUpTime;
    float[] m_szTailTime;
    public override EOsuOperator OsuOpType
    {
        get
        {
            return EOsuOperator.LongPress;
        }
    }
    public float PressUpTime
    {
        get
        {
            return m_fPressUpTime;
        }
    }
    public float[] TailTime
    {
        get
        {
            return m_szTailTime;
        }
    }
    public void InitLongPress(float fPressUpTime, float[] szTailTime)
    {
        m_fPressUpTime = fPressUpTime;
        m_szTailTime = szTailTime;
    }
}
