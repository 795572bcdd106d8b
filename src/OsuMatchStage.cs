/*
 * Parses a stage's text data into Osu-mode timing and operator records. Each line is trimmed
 * first. Lines that IsNumStarts accepts become comma-separated operator records built by
 * BuildOsuOpetator. Lines starting with '#' are colon-separated headers that set tempo, offset,
 * show-time ranges and the circle and judge levels. Section begin and end times are derived while
 * reading. ClearOsuStageData runs first, so every parse starts from empty lists and reset static
 * levels.
 */
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class OsuMatchStage : MatchStageBase
{
    private int m_nOsuCircleLevel = 0;
    private int m_nOsuJudgeLevel = 0;

    /// <summary>
    /// Begin entries come from the first operator of a section; end entries come from the #Section
    /// and #End headers.
    /// </summary>
    private List<float> m_OsuSectionBeginList = new List<float>();
    private List<float> m_OsuSectionEndList = new List<float>();

    /// <summary>
    /// Parallel lists: index i of both comes from the same #ShowTime header.
    /// </summary>
    private List<float> m_OsuShowTimeBeginList = new List<float>();
    private List<float> m_OsuShowTimeEndList = new List<float>();

    private List<OsuMatchOperator> m_OsuOperatorList = new List<OsuMatchOperator>();

    public List<float> OsuSectionBegin
    {
        get { return m_OsuSectionBeginList; }
    }

    public List<float> OsuSectionEnd
    {
        get { return m_OsuSectionEndList; }
    }

    public List<float> OsuShowTimeBegin
    {
        get { return m_OsuShowTimeBeginList; }
    }

    public List<float> OsuShowTimeEnd
    {
        get { return m_OsuShowTimeEndList; }
    }

    public List<OsuMatchOperator> OsuOperator
    {
        get { return m_OsuOperatorList; }
    }

    public override void ParseStageData(byte[] szStageData)
    {
        ClearOsuStageData();

        using (MemoryStream ms = new MemoryStream(szStageData))
        {
            using (StreamReader sr = new StreamReader(ms, GlobalDefine.DefaultEncoding))
            {
                char[] trimBegin = { ' ', '\t' };
                char[] trimEnd = { ' ', '\r', '\n', '\t' };
                char[] splitLine = { ':' };
                char[] splitSingle = { ',' };

                string szLine = null;
                
                // Holds the finish time of the latest operator in the current section; 0 means no
                // operator has been read since the start or since the last #Section.
                float fSectionBegin = 0f;

                while ((szLine = sr.ReadLine()) != null)
                {
                    // Trimming trailing CR and whitespace lets lines from CRLF files, and indented
                    // lines, match the header names exactly.
                    szLine = szLine.TrimEnd(trimEnd);
                    szLine = szLine.TrimStart(trimBegin);

                    if (IsNumStarts(szLine))
                    {
                        string[] szOsuOperator = szLine.Split(splitSingle);

                        // The result is null for lines with fewer than five fields or an unknown
                        // type, and such lines are skipped.
                        OsuMatchOperator osuOperator = BuildOsuOpetator(szOsuOperator);
                        if (osuOperator == null)
                        {
                            continue;
                        }
                        m_OsuOperatorList.Add(osuOperator);

                        // Only the first operator of a section records a begin time; later ones
                        // just advance the running finish time.
                        if (fSectionBegin <= 0f)
                        {
                            m_OsuSectionBeginList.Add(osuOperator.OperatorTime);
                        }
                        fSectionBegin = osuOperator.FinishTime;
                    }
                    else if (szLine.StartsWith("#"))
                    {
                        string[] szMatchData = szLine.Split(splitLine);

                        if (szMatchData[0] == "#Section")
                        {
                            // A #Section with no operators since the last one adds nothing, so
                            // back-to-back markers don't produce empty sections.
                            if (fSectionBegin > 0f)
                            {
                                m_OsuSectionEndList.Add(fSectionBegin);
                                fSectionBegin = 0f;
                            }
                        }
                        else if (szMatchData[0] == "#End")
                        {
                            // Appended without the positive check, so if no operator followed the
                            // last #Section this records 0.
                            m_OsuSectionEndList.Add(fSectionBegin);
                        }
                        else if (szMatchData[0] == "#BPM")
                        {
                            // Headers need a ':' followed by a value. A missing value throws
                            // IndexOutOfRangeException and a malformed number throws
                            // FormatException; either one ends the parse with the exception.
                            m_fBPM = float.Parse(szMatchData[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMatchData[0] == "#Beat")
                        {
                            string[] szBeat = szMatchData[1].Split('/');
                            // Only the part after '/' is kept: '#Beat:3/4' stores 4.
                            m_nBeatD = int.Parse(szBeat[1]);
                        }
                        else if (szMatchData[0] == "#Offset")
                        {
                            m_fOffset = float.Parse(szMatchData[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMatchData[0] == "#DanceTime")
                        {
                            m_fDance = float.Parse(szMatchData[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMatchData[0] == "#ShowTime")
                        {
                            string[] szShowTime = szMatchData[1].Split(',');
                            m_OsuShowTimeBeginList.Add(float.Parse(szShowTime[0], CultureInfo.InvariantCulture));
                            m_OsuShowTimeEndList.Add(float.Parse(szShowTime[1], CultureInfo.InvariantCulture));
                        }
                        else if (szMatchData[0] == "#CircleLevel")
                        {
                            m_nOsuCircleLevel = int.Parse(szMatchData[1]);
                            // Levels are also copied into OsuMatchOperator statics, which every
                            // operator instance shares.
                            OsuMatchOperator.s_nCircleLevel = m_nOsuCircleLevel;
                        }
                        else if (szMatchData[0] == "#JudgeLevel")
                        {
                            m_nOsuJudgeLevel = int.Parse(szMatchData[1]);
                            OsuMatchOperator.s_nJudgeLevel = m_nOsuJudgeLevel;
                        }
                    }
                }
                sr.Close();
            }
        }
    }

    private OsuMatchOperator BuildOsuOpetator(string[] szOperatorData)
    {
        OsuMatchOperator operatorObj = null;
        // Fields 0 to 4 are type, x, y, scale and hit time; any further fields depend on the type.
        if (szOperatorData.Length >= 5)
        {
            float fXPos = float.Parse(szOperatorData[1], CultureInfo.InvariantCulture);
            float fYPos = float.Parse(szOperatorData[2], CultureInfo.InvariantCulture);
            float fScale = float.Parse(szOperatorData[3], CultureInfo.InvariantCulture);
            // The circle appears CircleTime before the hit: with CircleTime 1 and a hit time of
            // 10, it appears at 9.
            float fAppear = float.Parse(szOperatorData[4], CultureInfo.InvariantCulture) - OsuMatchOperator.CircleTime;

            // A type outside the five handled cases leaves the result null.
            EOsuOperator eOpType = (EOsuOperator)int.Parse(szOperatorData[0]);
            if (eOpType == EOsuOperator.OneClick)
            {
                // A single tap stays hittable for BadTime after its hit time.
                float fDisappear = fAppear + OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime;
                OsuOperatorOneClick osuOneClick = new OsuOperatorOneClick();
                osuOneClick.InitOperatorBasic(fAppear, fDisappear, new Vector2(fXPos, fYPos), fScale);
                operatorObj = osuOneClick;
            }
            else if (eOpType == EOsuOperator.MultiClick)
            {
                // The last field is the final tap time, and the window closes BadTime after it.
                float fDisap = float.Parse(szOperatorData[szOperatorData.Length - 1], CultureInfo.InvariantCulture) +
                    OsuMatchOperator.BadTime;

                // Every time from field 4 on is stored relative to the appear time. With
                // CircleTime 1 and times 10, 10.5 and 11, the appear time is 9 and the offsets are
                // 1, 1.5 and 2.
                float[] fClicks = new float[szOperatorData.Length - 4];
                for (int i = 0; i < fClicks.Length; ++i)
                {
                    fClicks[i] = float.Parse(szOperatorData[i + 4], CultureInfo.InvariantCulture) - fAppear;
                }

                OsuOperatorMultiClick osuMultiClick = new OsuOperatorMultiClick();
                osuMultiClick.InitOperatorBasic(fAppear, fDisap, new Vector2(fXPos, fYPos), fScale);
                osuMultiClick.InitMultiClick(fClicks);
                operatorObj = osuMultiClick;
            }
            else if (eOpType == EOsuOperator.LongPress)
            {
                // Reads field 5 (release time) and field 6 (tick count), so this type requires at
                // least seven fields. Field 5 is used once as an absolute time and once relative
                // to the appear time.
                float fDisap = float.Parse(szOperatorData[5], CultureInfo.InvariantCulture) + OsuMatchOperator.BadTime;
                float fEndTime = float.Parse(szOperatorData[5], CultureInfo.InvariantCulture) - fAppear;

                float fCircleEnd = fEndTime - OsuMatchOperator.CircleTime;
                int nMidRank = int.Parse(szOperatorData[6]);
                float[] fMidRanks = new float[nMidRank];

                for (int i = 0; i < nMidRank; ++i)
                {
                    // Ticks are spread evenly over the hold, starting at the press time. Appear 9,
                    // release 13, CircleTime 1 and 3 ticks give fEndTime 4, fCircleEnd 3 and
                    // offsets 1, 2 and 3. A count of 0 gives no ticks.
                    fMidRanks[i] = fCircleEnd * i / nMidRank + OsuMatchOperator.CircleTime;
                }

                OsuOperatorLongPress osuLongPress = new OsuOperatorLongPress();
                osuLongPress.InitOperatorBasic(fAppear, fDisap, new Vector2(fXPos, fYPos), fScale);
                osuLongPress.InitLongPress(fEndTime, fMidRanks);
                operatorObj = osuLongPress;
            }
            else if (eOpType == EOsuOperator.OneSlide)
            {
                // Same window as a single tap: from the appear time until BadTime after the hit.
                float fDisap = fAppear + OsuMatchOperator.CircleTime + OsuMatchOperator.BadTime;
                OsuOperatorOneSlide osuOneSlide = new OsuOperatorOneSlide();
                osuOneSlide.InitOperatorBasic(fAppear, fDisap, new Vector2(fXPos, fYPos), fScale);
                operatorObj = osuOneSlide;
            }
            else if (eOpType == EOsuOperator.LineSlide)
            {
                // Field 5 is the slide's end time, used as an absolute time for the window and
                // relative to the appear time for the slide duration; field 6 is parsed as the
                // direction value.
                float fDisap = float.Parse(szOperatorData[5], CultureInfo.InvariantCulture) + OsuMatchOperator.BadTime;
                float fSlideTime = float.Parse(szOperatorData[5], CultureInfo.InvariantCulture) - fAppear;
                float fDirection = float.Parse(szOperatorData[6], CultureInfo.InvariantCulture);

                OsuOperatorLineSlide osuLineSlide = new OsuOperatorLineSlide();
                osuLineSlide.InitOperatorBasic(fAppear, fDisap, new Vector2(fXPos, fYPos), fScale);
                osuLineSlide.InitLineSlide(fSlideTime, fDirection);
                operatorObj = osuLineSlide;
            }
        }

        return operatorObj;
    }

    private void ClearOsuStageData()
    {
        // Static levels are reset too, so a stage without level headers doesn't inherit the
        // previous stage's values.
        ClearBaseStageData();
        m_nOsuCircleLevel = 0;
        m_nOsuJudgeLevel = 0;
        OsuMatchOperator.s_nCircleLevel = m_nOsuCircleLevel;
        OsuMatchOperator.s_nJudgeLevel = m_nOsuJudgeLevel;
        m_OsuSectionBeginList.Clear();
        m_OsuSectionEndList.Clear();
        m_OsuShowTimeBeginList.Clear();
        m_OsuShowTimeEndList.Clear();
        m_OsuOperatorList.Clear();
    }
}
