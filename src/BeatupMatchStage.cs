/*
 * Parses a stage script into beatup rhythm data. Lines starting with "#" set tempo, offset, dance
 * time, show-time ranges, round pulse and section breaks, and numeric lines become click or press
 * operators. ParseStageData clears all earlier state and then reads the script line by line, so a
 * header value affects only the lines after it. A running finishing round links operators to
 * sections: the first operator after a break records a section begin, and "#Section" or "#End"
 * records the matching end. The list properties return the live lists, not copies.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;

public class BeatupMatchStage : MatchStageBase
{
    /// <summary>
    /// Pulses per round, read from "#RoundPulse". Operator lines divide by this value, so that
    /// header must come before the first operator line.
    /// </summary>
    private int m_nBeatupRoundPulse = 0;
    private List<int> m_BeatupSectionBeginList = new List<int>(); // 搅拌 Section
    private List<int> m_BeatupSectionEndList = new List<int>();
    /// <summary>
    /// Begin and end lists are filled together from each "#ShowTime" line, so entries at the same
    /// index form one range.
    /// </summary>
    private List<int> m_BeatupShowTimeBeginList = new List<int>();
    private List<int> m_BeatupShowTimeEndList = new List<int>();
    private List<BeatupMatchOperator> m_BeatupOperatorList = new List<BeatupMatchOperator>();

//-----------------------------------
    public BeatupMatchStage() { }

    public int BeatupRoundPulse
    {
        get { return m_nBeatupRoundPulse; }
    }

    public List<int> BeatupSectionBegin
    {
        get { return m_BeatupSectionBeginList; }
    }

    public List<int> BeatupSectionEnd
    {
        get { return m_BeatupSectionEndList; }
    }

    public List<int> BeatupShowTimeBegin
    {
        get { return m_BeatupShowTimeBeginList; }
    }

    public List<int> BeatupShowTimeEnd
    {
        get { return m_BeatupShowTimeEndList; }
    }

    public List<BeatupMatchOperator> BeatupOperator
    {
        get { return m_BeatupOperatorList; }
    }

    public override void ParseStageData(byte[] szStageData)
    {
        // Resetting first lets the same stage object parse another script without appending to the
        // previous lists. The round pulse also drops back to 0 until the new script sets it.
        ClearBeatupStageData();

        using (MemoryStream Steam = new MemoryStream(szStageData))
        {
            using (StreamReader StreamReader = new StreamReader(Steam, GlobalDefine.DefaultEncoding))
            {
                char[] TrimStart = {' ', '\t'};
                char[] TrimEnd = {' ', '\r', '\n', '\t'};
                char[] ItemSeparator = {':'};
                char[] OperatorSeparator = {','};

                string szLineData = null;
                int nStartRound = 0;
                while ((szLineData = StreamReader.ReadLine()) != null)
                {
                    //trim first and last char
                    szLineData = szLineData.TrimEnd(TrimEnd);
                    szLineData = szLineData.TrimStart(TrimStart);

                    // Operator lines are comma-separated integers: operator type, round, start
                    // pulse, and an end pulse for press types.
                    if (IsNumStarts(szLineData))
                    {
                        string[] szOperator = szLineData.Split(OperatorSeparator);
                        // A line with fewer than three fields or an out-of-range type yields null,
                        // and that line is skipped.
                        BeatupMatchOperator beatupOperator = BuildBeatupOpetator(szOperator);
                        if (beatupOperator == null)
                        {
                            continue;
                        }
                        m_BeatupOperatorList.Add(beatupOperator);

                        // nStartRound is 0 only before the first operator of a section, and
                        // afterwards holds the finishing round of the latest operator. For
                        // example, with 8 pulses per round, an operator at round 3 with
                        // FinishPulse 12 gives 3 + 12 / 8 = 4, because integer division drops the
                        // remainder.
                        bool bNewSection = nStartRound == 0;
                        nStartRound = beatupOperator.OperatorRound + beatupOperator.FinishPulse / m_nBeatupRoundPulse;
                        if (bNewSection)
                        {
                            // Only the first operator of a section adds a begin entry, and the
                            // value it records is that operator's finishing round, not its start
                            // round.
                            m_BeatupSectionBeginList.Add(nStartRound);
                        }
                    }
                    else if (szLineData.StartsWith("#"))
                    {
                        //Head data 解析头参数
                        string[] HeadItems = szLineData.Split(ItemSeparator);
                        if (HeadItems[0] == "#Section")
                        {
                            // A "#Section" closes the open section with the latest finishing round
                            // and resets the counter, so the next operator opens a new section. If
                            // no operator came since the last break, it adds nothing.
                            if (nStartRound > 0)
                            {
                                m_BeatupSectionEndList.Add(nStartRound);
                                nStartRound = 0;
                            }
                        }
                        else if (HeadItems[0] == "#End")
                        {
                            // Unlike "#Section", "#End" appends even when no section is open, and
                            // in that case it records 0.
                            m_BeatupSectionEndList.Add(nStartRound);
                        }
                        else if (HeadItems[0] == "#BPM")
                        {
                            // Invariant culture makes "." the decimal separator regardless of the
                            // machine's locale.
                            m_fBPM = float.Parse(HeadItems[1], CultureInfo.InvariantCulture);
                        }
                        else if (HeadItems[0] == "#Beat")
                        {
                            // Only the part after "/" is kept, so "3/8" stores 8.
                            string[] szBeatInfo = HeadItems[1].Split('/');
                            m_nBeatD = int.Parse(szBeatInfo[1]);
                        }
                        else if (HeadItems[0] == "#Offset")
                        {
                            m_fOffset = float.Parse(HeadItems[1], CultureInfo.InvariantCulture);
                        }
                        else if (HeadItems[0] == "#DanceTime")
                        {
                            m_fDance = float.Parse(HeadItems[1], CultureInfo.InvariantCulture);
                        }
                        else if (HeadItems[0] == "#ShowTime")
                        {
                            // The value is written as "begin,end", and each part is parsed as an
                            // integer.
                            string[] szShowTime = HeadItems[1].Split(',');
                            m_BeatupShowTimeBeginList.Add(int.Parse(szShowTime[0]));
                            m_BeatupShowTimeEndList.Add(int.Parse(szShowTime[1]));
                        }
                        else if (HeadItems[0] == "#RoundPulse")
                        {
                            m_nBeatupRoundPulse = int.Parse(HeadItems[1]);
                        }
                    }
                }

                StreamReader.Close();
            }
        }
    }


    /// <summary>
    /// Returns null when there are fewer than three fields or the type is outside the open range
    /// between None and Max. Non-numeric fields make int.Parse throw instead. Press types read a
    /// fourth field, the end pulse, and store its distance from the start, so start 4 and end 10
    /// give a press of 6 pulses.
    /// </summary>
    public BeatupMatchOperator BuildBeatupOpetator(string[] szOperatorData)
    {
        BeatupMatchOperator beatupOperator = null;

        if (szOperatorData.Length >= 3)
        {
            int beatupOpType = int.Parse(szOperatorData[0]);
            EBeatupOperator eBeatupOpType = (EBeatupOperator)beatupOpType;
            if (eBeatupOpType > EBeatupOperator.None && eBeatupOpType < EBeatupOperator.Max)
            {
                int operatorRound = int.Parse(szOperatorData[1]);
                int startPulse = int.Parse(szOperatorData[2]);
                if (BeatupMatchOperator.IsBeatupPress(eBeatupOpType))
                {
                    int pressPulse = int.Parse(szOperatorData[3]) - startPulse;
                    beatupOperator = new BeatupOperatorPress(eBeatupOpType, operatorRound, startPulse, pressPulse);
                }
                else
                {
                    beatupOperator = new BeatupOperatorClick(eBeatupOpType, operatorRound, startPulse);
                }
            }
        }

        return beatupOperator;
    }


    private void ClearBeatupStageData()
    {
        ClearBaseStageData();
        m_nBeatupRoundPulse = 0;
        m_BeatupSectionBeginList.Clear();
        m_BeatupSectionEndList.Clear();
        m_BeatupShowTimeBeginList.Clear();
        m_BeatupShowTimeEndList.Clear();
        m_BeatupOperatorList.Clear();
    }



}
