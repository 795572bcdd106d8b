/*
 * Runs the rhythm-tap mode of a match. Stage lists of operators, sections and show times become
 * timed match events shifted by the stage offset, and the handlers spawn beat elements, show the
 * section prompt and play show-time effects. Elements and rank popups are recycled through
 * per-type queues that OnInitDance must build first. Finished beats come back through
 * OsuBeatFinish into the shared OsuMatchMark, which OnDoUpdate settles once per round, while
 * m_nCurrentSectionNum, set by section events, feeds IsGoingToShowTime.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine.UI;

public class OsuMatchControl : MatchControlBase
{
    [SerializeField]
    Image m_ShowTime = null;

    [SerializeField]
    OsuMatchPrompt m_OsuMatchPrompt = null;

    [SerializeField]
    Transform m_OsuElemRoot = null;
	
    [SerializeField]
    Transform m_OsuRankRoot = null;
    [SerializeField]
    Transform m_OsuElemCache = null;
    [SerializeField]
    Transform m_OsuRankCache = null;

    /// <summary>
    /// Indexed by the integer value of the operator type, and m_OsuRankPreb below by beat rank, the
    /// same keys as the pools.
    /// </summary>
    [SerializeField]
    GameObject[] m_OsuElemPreb;
    [SerializeField]
    GameObject[] m_OsuRankPreb;
    
	[SerializeField]
	ParticleSystem m_WillShowTimeSfx = null;
	/// <summary>
	/// Parent rect size at which the will-show-time effect needs no stretch; SetWillShowTimeSfx
	/// divides by it.
	/// </summary>
	[SerializeField]
	Vector2 m_WillShowTimeNoStretchSize;

    OsuMatchStage m_OsuMatchStage = new OsuMatchStage();
    OsuMatchMark m_OsuMatchMark = new OsuMatchMark();
    /// <summary>
    /// Idle elements, one queue per operator type value 0 to 5; null until OnInitDance.
    /// </summary>
    Queue<OsuMatchElement>[] m_OsuMatchElems = new Queue<OsuMatchElement>[6];
    /// <summary>
    /// Idle rank popups, one queue per beat rank value 0 to 4.
    /// </summary>
    Queue<OsuRankElem>[] m_OsuRankElems = new Queue<OsuRankElem>[5];

    float m_fOsuRoundTime;
    float m_fOsuMarkTime;
    /// <summary>
    /// 1-based section last announced; 0 before the first section event, which makes
    /// IsGoingToShowTime false.
    /// </summary>
    int m_nCurrentSectionNum;


    
    protected override MatchStageBase MatchStageDetail
    {
        get
        {
            return m_OsuMatchStage;
        }
    }
    
    protected override MatchMarkBase MatchMarkData
    {
        get
        {
            return m_OsuMatchMark;
        }
    }

    /// <summary>
    /// Reuses an idle popup of this rank or instantiates its prefab, then resets it under the rank
    /// root and leaves it inactive for the caller to enable; returns null for a rank beyond the
    /// five pools.
    /// </summary>
    public OsuRankElem CreateOsuRank(EMatchBeatRank eBeatRank)
    {
        OsuRankElem rankElem = null;
        if((int)eBeatRank < m_OsuRankElems.Length)
        {
            Queue<OsuRankElem> osuRankQueue = m_OsuRankElems[(int)eBeatRank];
            if (osuRankQueue.Count > 0)
            {
                rankElem = osuRankQueue.Dequeue();
            }
            else
            {
                GameObject prebObj = Instantiate(m_OsuRankPreb[(int)eBeatRank]);
                prebObj.name = eBeatRank.ToString();
                rankElem = prebObj.GetComponent<OsuRankElem>();
                rankElem.RegisterOsuControl(this);
            }

            rankElem.transform.SetParent(m_OsuRankRoot);
            // Last sibling, so the newest popup draws above older ones.
            rankElem.transform.SetAsLastSibling();
            rankElem.transform.localPosition = Vector3.zero;
            rankElem.transform.localScale = Vector3.one;
            rankElem.transform.localRotation = Quaternion.identity;
            rankElem.gameObject.SetActive(false);
        }

        return rankElem;
    }
    /// <summary>
    /// Queues the popup by its own rank type, which must be 0 to 4; scale, order and active state
    /// are set again on reuse.
    /// </summary>
    public void RecyleOsuRank(OsuRankElem rankElement)
    {
        rankElement.transform.SetParent(m_OsuRankCache);
        rankElement.transform.localPosition = Vector3.zero;
        rankElement.transform.localRotation = Quaternion.identity;
        
        int rankType = (int)rankElement.OsuRankType;
        Queue<OsuRankElem> osuRankQueue = m_OsuRankElems[rankType];
        osuRankQueue.Enqueue(rankElement);
    }
	
    /// <summary>
    /// Called by an element after it hides itself; CreateOsuElement resets it on reuse.
    /// </summary>
    public void RecycleOsuElement(OsuMatchElement osuElement)
    {
        osuElement.transform.SetParent(m_OsuElemCache);
        osuElement.transform.localPosition = Vector3.zero;
        osuElement.transform.localRotation = Quaternion.identity;

        int operatorType = (int)osuElement.ElemOpType;
        Queue<OsuMatchElement> osuMatchQueue = m_OsuMatchElems[operatorType];
        osuMatchQueue.Enqueue(osuElement);
    }
	
    public void OsuBeatSound(EMatchBeatRank eBeatRank)
    {
    }
	
    /// <summary>
    /// Scores the beat in the mark object, which also keeps it for the round report, passes it as a
    /// one-item list to the main player's auto emoji if any, then refreshes the mark display.
    /// </summary>
    public void OsuBeatFinish(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidCount)
    {
        Protocols.BubbleModeRoundInfo osuRoundInfo = m_OsuMatchMark.HandleOsuBeat(eOsuBall, eBeatRank, eEndRank, nMidCount);
        
        MatchAutoEmoji matchAutoEmoji = GetAutoExpression(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (matchAutoEmoji != null)
        {
            List<Protocols.ModeRoundInfo> listOsuRoundInfo = new List<Protocols.ModeRoundInfo>();
            listOsuRoundInfo.Add(osuRoundInfo);
            matchAutoEmoji.CollectBeatRank(listOsuRoundInfo, GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        }
        
        UpdateMarkInfo();
    }
    
    /// <summary>
    /// True when a show time starts inside the current section: the first OsuShowTimeBegin entry,
    /// in list order, after the section's begin must come before the next section's begin, or the
    /// section must be the last. Example: sections at 0, 10, 20 and a show time at 15 give true for
    /// section 2 and false for section 1, whose successor begins at 10.
    /// </summary>
    public bool IsGoingToShowTime()
    {
        float fShowTime = 0;
        if (m_nCurrentSectionNum < 1)
        {
            return false;
        }
        for (int i = 0; i < m_OsuMatchStage.OsuShowTimeBegin.Count; ++i)
        {
            if (m_OsuMatchStage.OsuSectionBegin[m_nCurrentSectionNum - 1] < m_OsuMatchStage.OsuShowTimeBegin[i])
            {
                fShowTime = m_OsuMatchStage.OsuShowTimeBegin[i];
                break;
            }
        }

        if (m_OsuMatchStage.OsuSectionBegin[m_nCurrentSectionNum - 1] < fShowTime && fShowTime > 0)
        {
            // The count check comes first so the next-section read never runs past the list.
            if (m_nCurrentSectionNum == m_OsuMatchStage.OsuSectionBegin.Count 
                 || m_OsuMatchStage.OsuSectionBegin[m_nCurrentSectionNum] > fShowTime)
            {
                return true;
            }
        }

        return false;
    }
	
    protected override void OnInitDance()
    {
        for (int i = 0; i < m_OsuMatchElems.Length; ++i)
        {
            m_OsuMatchElems[i] = new Queue<OsuMatchElement>();
        }
        
        for (int i = 0; i < m_OsuRankElems.Length; ++i)
        {
            m_OsuRankElems[i] = new Queue<OsuRankElem>();
        }
    }

    protected override void OnPrepareMatch()
    {
        // With BeatD 4 and BPM 120: 60 * 4 / 120 = 2.
        m_fOsuRoundTime = 60 * m_OsuMatchStage.BeatD / m_OsuMatchStage.BPM;
        
        for (int i = 0; i < m_OsuMatchStage.OsuShowTimeBegin.Count; ++i)
        {
            AddOsuShowTimeBegin(m_OsuMatchStage.OsuShowTimeBegin[i] + m_OsuMatchStage.Offset);
        }
        for (int i = 0; i < m_OsuMatchStage.OsuShowTimeEnd.Count; ++i)
        {
            AddOsuShowTimeEnd(m_OsuMatchStage.OsuShowTimeEnd[i] + m_OsuMatchStage.Offset);
        }

        // Audience clients shift the prompt, element and rank roots 5000 units up; players get
        // them reset to zero.
        if (MatchLogic.matchlogic.IsAudience)
        {
            Vector3 v3Position = new Vector3(0, 5000, 0);
            m_OsuMatchPrompt.gameObject.GetComponent<RectTransform>().anchoredPosition3D = v3Position;
            m_OsuElemRoot.gameObject.GetComponent<RectTransform>().anchoredPosition3D = v3Position;
            m_OsuRankRoot.gameObject.GetComponent<RectTransform>().anchoredPosition3D = v3Position;
        }
        else
        {
            m_OsuMatchPrompt.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            m_OsuElemRoot.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
            m_OsuRankRoot.gameObject.GetComponent<RectTransform>().anchoredPosition3D = Vector3.zero;
        }
    }

    protected override void OnPrepareOperator()
    {
        // Sections are announced 1.5 rounds early: a round of 2 gives a gap of 3, so a section at
        // 30 with Offset 0.5 fires at 27.5.
        float fGapTime = 1.5f * m_fOsuRoundTime;
        for (int i = 0; i < m_OsuMatchStage.OsuOperator.Count; ++i)
        {
            OsuMatchOperator osuOperator = m_OsuMatchStage.OsuOperator[i];
            AddOsuOperator(osuOperator.OperatorTime + m_OsuMatchStage.Offset, osuOperator);
        }
        
        for (int i = 0; i < m_OsuMatchStage.OsuSectionBegin.Count; ++i)
        {
            float fSectionBeginTime = m_OsuMatchStage.OsuSectionBegin[i] + m_OsuMatchStage.Offset - fGapTime;
            // Section numbers go out 1-based; IsGoingToShowTime subtracts 1 to index
            // OsuSectionBegin.
            AddOsuSectionBegin(fSectionBeginTime, i + 1, m_OsuMatchStage.OsuSectionBegin.Count, fGapTime);
        }
    }

    /// <summary>
    /// Settles a round once accumulated frame time reaches a round length, subtracting rather than
    /// zeroing so any overshoot carries into the next round; the returned rank drives the dance
    /// animation.
    /// </summary>
    protected override void OnDoUpdate()
    {
        if (m_fOsuMarkTime >= m_fOsuRoundTime)
        {
            m_fOsuMarkTime -= m_fOsuRoundTime;
            EMatchBeatRank ePlayerDanceRank = m_OsuMatchMark.HandleOsuRound();
            UpdateDanceAni(ePlayerDanceRank);
        }
        else
        {
            m_fOsuMarkTime += DeltaTime;
        }
    }

    #region TimeEvent
    
    /// <summary>
    /// Parameters are pushed in the order the handler reads them from EventParam by index.
    /// </summary>
    void AddOsuOperator(float fTime, OsuMatchOperator osuOperator)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnOsuOperator);
        timeEventElem.PushParam(osuOperator);
        AddMatchEvent(timeEventElem);
    }

    void AddOsuSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnOsuSectionBegin);
        timeEventElem.PushParam(nSectionNum);
        timeEventElem.PushParam(nSectionCount);
        timeEventElem.PushParam(fGapTime);
        AddMatchEvent(timeEventElem);
    }
    
    void AddOsuSectionEnd(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnOsuSectionEnd);
        AddMatchEvent(timeEventElem);
    }
    
    void AddOsuShowTimeBegin(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnOsuShowTimeBegin);
        AddMatchEvent(timeEventElem);
    }
    
    void AddOsuShowTimeEnd(float fTime)
    {
        TimeEventElement timeEventElem = new TimeEventElement(fTime, OnOsuShowTimeEnd);
        AddMatchEvent(timeEventElem);
    }

    #endregion

    #region DanceElem
    /// <summary>
    /// Pooled like CreateOsuRank, keyed by operator type within six pools, null otherwise; the
    /// element then takes the operator's placement and the love-section state current at creation.
    /// </summary>
    OsuMatchElement CreateOsuElement(OsuMatchOperator osuOperator)
    {
        OsuMatchElement osuElement = null;
        if ((int)osuOperator.OsuOpType < m_OsuMatchElems.Length)
        {
            Queue<OsuMatchElement> osuMatchQueue = m_OsuMatchElems[(int)osuOperator.OsuOpType];
            if (osuMatchQueue.Count > 0)
            {
                osuElement = osuMatchQueue.Dequeue();
            }
            else
            {
                GameObject prebObj = Instantiate(m_OsuElemPreb[(int)osuOperator.OsuOpType]);
                osuElement = prebObj.GetComponent<OsuMatchElement>();
                osuElement.RegisterOsuControl(this);
            }

            osuElement.transform.SetParent(m_OsuElemRoot);
            osuElement.transform.SetAsFirstSibling();
            osuElement.transform.localPosition = Vector3.zero;
            osuElement.transform.localScale = Vector3.one;
            osuElement.transform.localRotation = Quaternion.identity;
            osuElement.gameObject.SetActive(false);
            
            osuElement.ReinitOsuElement(osuOperator);
            osuElement.SetTrueLoveState(IsLoveSection);
        }

        return osuElement;
    }

    #endregion

    #region TimeEvent Handler

    void OnOsuOperator(TimeEventElement timeEventElem)
    {
        OsuMatchOperator osuOperator = (OsuMatchOperator)timeEventElem.EventParam[0];
        OsuMatchElement osuElement = CreateOsuElement(osuOperator);
        if (osuElement != null)
        {
            // Events fire on the first frame past their time; the lag, e.g. 10.03 - 10.0 = 0.03,
            // starts the element's clock that far in.
            float fWastedTime = CurrentTime - timeEventElem.EventTime;
            osuElement.OpenOsuElememt(fWastedTime);
        }
    }

    void OnOsuSectionBegin(TimeEventElement timeEventElem)
    {
        int nSectionNum = (int)timeEventElem.EventParam[0];
        // Set before SetWillShowTimeSfx, which reads it through IsGoingToShowTime.
        m_nCurrentSectionNum = nSectionNum;
        int nSectionCount = (int)timeEventElem.EventParam[1];
        UpdateSectionInfo(nSectionNum, nSectionCount);
        
        float fShowSecondPrompt = (float)timeEventElem.EventParam[2];
        m_OsuMatchPrompt.ActivePrompt(fShowSecondPrompt);
        
        //check next section if is showtime
        SetWillShowTimeSfx();
        LanbetecCheatControl.Instance.ChangeSection(nSectionNum);
    }
    
	/// <summary>
	/// Scales the effect to its parent's rect over the no-stretch size, e.g. 1920 by 1080 over 960
	/// by 540 gives (2, 2, 1), so both size components must be nonzero; then plays or hides it.
	/// </summary>
	void SetWillShowTimeSfx()
	{
		Rect bgRect = m_WillShowTimeSfx.transform.parent.GetComponent<RectTransform>().rect;
		m_WillShowTimeSfx.transform.localScale = new Vector3(bgRect.width / m_WillShowTimeNoStretchSize.x, bgRect.height / m_WillShowTimeNoStretchSize.y, 1f);
		
		if(IsGoingToShowTime())
		{
			m_WillShowTimeSfx.gameObject.SetActive(true);
			m_WillShowTimeSfx.Play();
		}
		else
		{
			m_WillShowTimeSfx.gameObject.SetActive(false);
			m_WillShowTimeSfx.Stop();
		}
	}
    void OnOsuSectionEnd(TimeEventElement timeEventElem)
    {
    }

    void OnOsuShowTimeBegin(TimeEventElement timeEventElem)
    {
        ++ShowTimeIndex;
        m_ShowTime.gameObject.SetActive(true);
		
        MSceneBehaviour.Current.OnBeginShowTime();
        ShowTimeClipPlay();
        // Linear alpha fade to 0 over 3.0, then OnOsuShowTimeFade runs.
        TweenAlpha.Tween(m_ShowTime.gameObject, 0, EaseType.Linear, LoopType.None, 3.0f, OnOsuShowTimeFade);
    }
    
    /// <summary>
    /// Restores alpha 1 after hiding, so the next show time shows the banner opaque.
    /// </summary>
    void OnOsuShowTimeFade()
    {
        m_ShowTime.gameObject.SetActive(false);
        Color color = m_ShowTime.color;
        color.a = 1.0f;
        m_ShowTime.color = color;
    }

    void OnOsuShowTimeEnd(TimeEventElement timeEventElem)
    {
        MSceneBehaviour.Current.OnEndShowTime();
    }
    #endregion
}
