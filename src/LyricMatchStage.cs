/*
 * Parses a text stage script into per-round operator lists, section boundaries, show-time ranges
 * and timing values. Round lines of the form index:codes become LyricMatchOperator entries, and
 * lines starting with # set metadata or close sections. A section begins at the first round after
 * the start or after a #Section line, and ends at the last round read before the next #Section or
 * #End. ParseStageData clears earlier results first, so the lists describe the latest script only.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Globalization;


public class LyricMatchStage : MatchStageBase
{
    public List<int> LyricSectionBegin
    {
        get { return m_LyricSectionBeginList; }
    }

    public List<int> LyricSectionEnd
    {
        get { return m_LyricSectionEndList; }
    }

    public List<int> LyricShowTimeBegin
    {
        get { return m_LyricShowTimeBeginList; }
    }

    public List<int> LyricShowTimeEnd
    {
        get { return m_LyricShowTimeEndList; }
    }

    public List<LyricMatchOperator> LyricOperator
    {
        get { return m_LyricOperatorList; }
    }

    public override void ParseStageData(byte[] szStageData)
    {
        // Clearing first keeps a second parse from appending to the previous stage's lists.
        this.ClearLyricStageData();
        using (MemoryStream ms = new MemoryStream(szStageData))
        {
            using (StreamReader sr = new StreamReader(ms, GlobalDefine.DefaultEncoding))
            {
                char[] splitChars = new char[2] { ' ', '\t' };
                char[] trimChars = new char[4] { ' ', '\r', '\n', '\t' };
                char[] szOpFlags = new char[1]{':'};

                string strline = null;
                // Round index of the last round in the open section; zero means no section is
                // open, so the next round line records a new section begin.
                int nTailNum = 0;

                while ((strline = sr.ReadLine()) != null)
                {
                    // Line ends lose spaces, tabs and line breaks, while the start loses only
                    // spaces and tabs.
                    strline = strline.TrimEnd(trimChars);
                    strline = strline.TrimStart(splitChars);
                    if (IsNumStarts(strline))
                    {
                        // A line such as 3:1149 splits into round index 3 and the code string
                        // 1149; text after a second colon is not used.
                        string[] szOpStrArray = strline.Split(szOpFlags);
                        int nRoundIndex = int.Parse(szOpStrArray[0]);
                        LyricMatchOperator lyricOperator = this.BuildLyricOperator(nRoundIndex, szOpStrArray[1]);
                        m_LyricOperatorList.Add(lyricOperator);

                        if (nTailNum == 0)
                        {
                            m_LyricSectionBeginList.Add(nRoundIndex);
                        }

                        nTailNum = nRoundIndex;
                    }
                    else if (strline.StartsWith("#"))
                    {
                        string[] szMetaStrArray = strline.Split(szOpFlags);
                        // Further #Section lines with no round between them add nothing, because
                        // nTailNum is already zero.
                        if (szMetaStrArray[0] == "#Section")
                        {
                            if (nTailNum > 0)
                            {
                                m_LyricSectionEndList.Add(nTailNum);
                                nTailNum = 0;
                            }
                        }
                        else if (szMetaStrArray[0] == "#End")
                        {
                            // #End records the last round without checking or resetting nTailNum,
                            // unlike #Section.
                            m_LyricSectionEndList.Add(nTailNum);
                        }
                        else if (szMetaStrArray[0] == "#BPM")
                        {
                            // InvariantCulture makes a value such as 120.5 parse with a dot
                            // decimal point on any device locale.
                            m_fBPM = float.Parse(szMetaStrArray[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMetaStrArray[0] == "#Beat")
                        {
                            // The whole line is split on the slash, so #Beat:3/8 stores 8, the
                            // value after the first slash.
                            string[] szBeatParam = strline.Split(new char[1] { '/' });
                            m_nBeatD = int.Parse(szBeatParam[1]);
                        }
                        else if (szMetaStrArray[0] == "#Offset")
                        {
                            m_fOffset = float.Parse(szMetaStrArray[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMetaStrArray[0] == "#DanceTime")
                        {
                            m_fDance = float.Parse(szMetaStrArray[1], CultureInfo.InvariantCulture);
                        }
                        else if (szMetaStrArray[0] == "#ShowTime")
                        {
                            // #ShowTime:10,20 adds 10 to the begin list and 20 to the end list,
                            // keeping both lists paired by index.
                            string[] szShowTimeStrArray = szMetaStrArray[1].Split(new char[1] { ',' });
                            m_LyricShowTimeBeginList.Add(int.Parse(szShowTimeStrArray[0]));
                            m_LyricShowTimeEndList.Add(int.Parse(szShowTimeStrArray[1]));
                        }
                    }
                }
                sr.Close();
            }
        }
    }

    /// <summary>
    /// Turns each character into one operator code, so the list length equals the string length;
    /// 1049 gives LeftClick, None, LeftPress, PressEnd. None entries still take a slot, which
    /// LyricMatchTrack.ResetLyricTrack counts when spacing elements.
    /// </summary>
    public LyricMatchOperator BuildLyricOperator(int nRoundIndex, string strOperatorData)
    {
        List<ELyricOperatorType> szOperatorList = new List<ELyricOperatorType>();
        for (int i = 0; i < strOperatorData.Length; ++i)
        {
            char chOperator = strOperatorData[i];
            ELyricOperatorType eLyricOperatorType = this.GetLyricOperatorType(chOperator);
            szOperatorList.Add(eLyricOperatorType);
        }

        LyricMatchOperator lyricOperator = new LyricMatchOperator(nRoundIndex, szOperatorList);
        return lyricOperator;
    }

    /// <summary>
    /// Only 1 to 6 and 9 have codes; any other character, including 0, 7 and 8, yields None.
    /// </summary>
    private ELyricOperatorType GetLyricOperatorType( char chOperator )
    {
        ELyricOperatorType eOperatorType = ELyricOperatorType.None;
        switch (chOperator)
        {
            case '1':
                eOperatorType = ELyricOperatorType.LeftClick;
                break;
            case '2':
                eOperatorType = ELyricOperatorType.RightClick;
                break;
            case '3':
                eOperatorType = ELyricOperatorType.LRMixClick;
                break;
            case '4':
                eOperatorType = ELyricOperatorType.LeftPress;
                break;
            case '5':
                eOperatorType = ELyricOperatorType.RightPress;
                break;
            case '6':
                eOperatorType = ELyricOperatorType.LRMixPress;
                break;
            case '9':
                eOperatorType = ELyricOperatorType.PressEnd;
                break;
        }
        return eOperatorType;
    }

    private void ClearLyricStageData()
    {
        this.ClearBaseStageData();
        m_LyricSectionBeginList.Clear();
        m_LyricSectionEndList.Clear();
        m_LyricShowTimeBeginList.Clear();
        m_LyricShowTimeEndList.Clear();
        m_LyricOperatorList.Clear();
    }

    /// <summary>
    /// Section begin and end lists pair by index, each holding round indices from the script.
    /// </summary>
    private List<int>               m_LyricSectionBeginList  = new List<int>();
    private List<int>               m_LyricSectionEndList    = new List<int>();
    /// <summary>
    /// Show-time begin and end lists pair by index in the order the #ShowTime lines appear.
    /// </summary>
    private List<int>               m_LyricShowTimeBeginList = new List<int>();
    private List<int>               m_LyricShowTimeEndList   = new List<int>();
    private List<LyricMatchOperator> m_LyricOperatorList     = new List<LyricMatchOperator>();
}
