/*
 * Runs the tutorial version of the rhythm note game on top of NoviceTeachMatchBase. OnPrepareMatch
 * turns the stage's operator, section and show-time lists into timed match events. When those
 * events fire, they spawn pooled note elements, start section prompts, or play show-time effects.
 * Note and rank objects are pooled per type in queues that OnInitDance creates, so it must run
 * before any create or recycle call. Judged notes come back through OsuBeatFinish into
 * NoviceTeachOsuMark, and during the practice step OnDoUpdate scores one round per round period
 * and drives the player animation. The Only* and Show*Tween methods let tutorial steps display a
 * single note and a finger hint outside the timeline.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;

public class NoviceTeachOsu : NoviceTeachMatchBase
{
	#region UI_MEMBER

	[SerializeField] private Image m_ShowTime;
	[SerializeField] private OsuMatchPrompt m_OsuMatchPrompt;
	[SerializeField] private Transform m_OsuElemRoot;
	[SerializeField] private Transform m_OsuRankRoot;
	[SerializeField] private Transform m_OsuElemCache;
	[SerializeField] private Transform m_OsuRankCache;
	/// <summary>
	/// Indexed by the EOsuOperator value, so at least six prefabs are needed to cover every queue.
	/// </summary>
	[SerializeField] private GameObject[] m_OsuElemPreb;
	/// <summary>
	/// Indexed by the EMatchBeatRank value, matching the five rank queues.
	/// </summary>
	[SerializeField] private GameObject[] m_OsuRankPreb;
    [SerializeField]
    private Image m_FingerImg;

	#endregion

	#region LOGIC_MEMBER

	private OsuMatchStage m_OsuMatchStage = new OsuMatchStage();
	private NoviceTeachOsuMark m_OsuMatchMark = new NoviceTeachOsuMark();
	/// <summary>
	/// Length of one scoring round in seconds, set in OnPrepareMatch.
	/// </summary>
	private float m_fOsuRoundTime;
	/// <summary>
	/// Time gathered toward the next round, advanced in OnDoUpdate.
	/// </summary>
	private float m_fOsuMarkTime;
	/// <summary>
	/// One pool queue per operator type (six) and per rank (five). The array slots stay null until
	/// OnInitDance fills them.
	/// </summary>
	private Queue<OsuMatchElement>[] m_OsuMatchElems = new Queue<OsuMatchElement>[6];
	private Queue<OsuRankElem>[] m_OsuRankElems = new Queue<OsuRankElem>[5];
	/// <summary>
	/// The single note shown by OnlyShowOsuOperator. The tutorial helpers below do nothing while it
	/// is null.
	/// </summary>
	private OsuMatchElement m_OsuElement = null;

	#endregion

	#region BASE_INTERFACE

	protected override MatchStageBase MatchStageDetail
	{
		get { return m_OsuMatchStage; }
	}

	protected override MatchMarkBase MatchMarkData
	{
		get { return m_OsuMatchMark; }
	}

	#endregion

	#region PUBLIC_INTERFACE

	public OsuMatchElement CurOsuElement
	{
		get { return m_OsuElement; }
	}

	/// <summary>
	/// Ranks with a value of 5 or more return null. Otherwise the element comes from its pool or a
	/// new prefab instance, is placed last under the rank root so it draws on top, has its
	/// transform reset, and is left inactive for the caller to show.
	/// </summary>
	public OsuRankElem CreateOsuRank(EMatchBeatRank eBeatRank)
	{
		OsuRankElem rankElement = null;
		if ((int)eBeatRank < 5)
		{
			var rankElems = m_OsuRankElems[(int)eBeatRank];
			if (rankElems.Count > 0)
				rankElement = rankElems.Dequeue();
			else
			{
                var rankObj = GameObject.Instantiate(m_OsuRankPreb[(int)eBeatRank]);
                rankObj.name = eBeatRank.ToString();

                rankElement = rankObj.GetComponent<OsuRankElem>();
                rankElement.RegisterOsuControl(this);
			}

			rankElement.transform.SetParent(m_OsuRankRoot);
			rankElement.transform.SetAsLastSibling();
			rankElement.transform.localPosition = Vector3.zero;
			rankElement.transform.localScale = Vector3.one;
			rankElement.transform.localRotation = Quaternion.identity;

			rankElement.gameObject.SetActive(false);
		}

		return rankElement;
	}

	/// <summary>
	/// Puts the element under the cache parent and back into the queue for its own rank type. Scale
	/// is not reset here because CreateOsuRank resets it on reuse.
	/// </summary>
	public void RecyleOsuRank(OsuRankElem rankElement)
	{
		rankElement.transform.SetParent(m_OsuRankCache);
		rankElement.transform.localPosition = Vector3.zero;
		rankElement.transform.localRotation = Quaternion.identity;

		int nRankType = (int)rankElement.OsuRankType;
		var rankElems = m_OsuRankElems[nRankType];
		rankElems.Enqueue(rankElement);
	}

	public void RecycleOsuElement(OsuMatchElement osuElement)
	{
		osuElement.transform.SetParent(m_OsuElemCache);
		osuElement.transform.localPosition = Vector3.zero;
		osuElement.transform.localRotation = Quaternion.identity;

		// The queue is chosen by ElemOpType, which must be below six to index the array.
		int nOsuOpType = (int)osuElement.ElemOpType;
		var osuElems = m_OsuMatchElems[nOsuOpType];
		osuElems.Enqueue(osuElement);
	}

	public void OsuBeatSound(EMatchBeatRank eBeatRank)
	{

	}

	public void OsuBeatFinish(EOsuOperator eOsuBall, EMatchBeatRank eBeatRank,
								EMatchBeatRank eEndRank, int nMidCount)
	{
		// Records the judged note in the mark data, then refreshes the shown score through the
		// base UpdateMarkInfo.
		m_OsuMatchMark.HandleOsuBeat(eOsuBall, eBeatRank, eEndRank, nMidCount);

		UpdateMarkInfo();
	}

	#endregion

	#region INNER_METHOD

	protected override void OnInitDance()
	{
		for (int i = 0; i < m_OsuMatchElems.Length; ++i)
			m_OsuMatchElems[i] = new Queue<OsuMatchElement>();
		for (int i = 0; i < m_OsuRankElems.Length; ++i)
			m_OsuRankElems[i] = new Queue<OsuRankElem>();
	}

	protected override void OnPrepareMatch()
	{
		// Round length is 60 * BeatD / BPM seconds. For example, BPM 120 and BeatD 4 give 2 s, so
		// each section prompt is scheduled 1.5 rounds, or 3 s, before its section starts.
		m_fOsuRoundTime = 60 * m_OsuMatchStage.BeatD / m_OsuMatchStage.BPM;
			
		float fPhaseTime = 1.5f * m_fOsuRoundTime;

		for (int i = 0; i < m_OsuMatchStage.OsuOperator.Count; ++i)
		{
			OsuMatchOperator osuOperator = m_OsuMatchStage.OsuOperator[i];
			// Every scheduled time is shifted by the stage Offset.
			AddOsuOperator(osuOperator.OperatorTime + m_OsuMatchStage.Offset, osuOperator);
		}

		for (int i = 0; i < m_OsuMatchStage.OsuSectionBegin.Count; ++i)
		{
			float fSectionTime = m_OsuMatchStage.OsuSectionBegin[i] + m_OsuMatchStage.Offset - fPhaseTime;
            // Sections are numbered from 1 and carry the total count for the section display.
            AddOsuSectionBegin(fSectionTime, i + 1,
								m_OsuMatchStage.OsuSectionBegin.Count, fPhaseTime);
		}

		for (int i = 0; i < m_OsuMatchStage.OsuShowTimeBegin.Count; ++i)
			AddOsuShowTimeBegin(m_OsuMatchStage.OsuShowTimeBegin[i] + m_OsuMatchStage.Offset);
		for (int i = 0; i < m_OsuMatchStage.OsuShowTimeEnd.Count; ++i)
			AddOsuShowTimeEnd(m_OsuMatchStage.OsuShowTimeEnd[i] + m_OsuMatchStage.Offset);
	}

	protected override void OnDoUpdate()
	{
		// Rounds are scored only in the practice step. While under the round length, each frame
		// adds DeltaTime. Once the length is reached, one round length is subtracted and the
		// overshoot is kept. For example, a 2 s round judged at 2.01 s leaves 0.01 s. The judging
		// frame does not add DeltaTime.
		if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuPractice)
		{
			if (m_fOsuMarkTime >= m_fOsuRoundTime)
			{
				m_fOsuMarkTime -= m_fOsuRoundTime;
                EMatchBeatRank eBeatRank = m_OsuMatchMark.HandleOsuRound();
				UpdatePlayerAni(eBeatRank);
			}
			else
				m_fOsuMarkTime += DeltaTime;
		}
	}

	private void AddOsuOperator(float fTime, OsuMatchOperator osuOperator)
	{
		TimeEventElement timeEventElem
				= new TimeEventElement(fTime, OnOsuOperator);
		timeEventElem.PushParam(osuOperator);
		AddMatchEvent(timeEventElem);
	}

	private void AddOsuSectionBegin(float fTime, int nSectionNum, int nSectionCount, float fGapTime)
	{
		TimeEventElement timeEventElem
				= new TimeEventElement(fTime, OnOsuSectionBegin);
		// OnOsuSectionBegin reads these three parameters back by position, so the push order and
		// the casts there must match.
		timeEventElem.PushParam(nSectionNum);
		timeEventElem.PushParam(nSectionCount);
		timeEventElem.PushParam(fGapTime);
		AddMatchEvent(timeEventElem);
	}

	private void AddOsuSectionEnd(float fTime)
	{
		TimeEventElement timeEventElem
				= new TimeEventElement(fTime, OnOsuSectionEnd);
		AddMatchEvent(timeEventElem);
	}

	private void AddOsuShowTimeBegin(float fTime)
	{
		TimeEventElement timeEventElem
				= new TimeEventElement(fTime, OnOsuShowTimeBegin);
		AddMatchEvent(timeEventElem);
	}

	private void AddOsuShowTimeEnd(float fTime)
	{
		TimeEventElement timeEventElem
			= new TimeEventElement(fTime, OnOsuShowTimeEnd);
		AddMatchEvent(timeEventElem);
	}

	/// <summary>
	/// Operator types of six or more return null, which OnOsuOperator checks for. A note is placed
	/// first under the root, so newer notes draw behind older ones. It is left inactive and
	/// reinitialised with its operator.
	/// </summary>
	private OsuMatchElement CreateOsuElement(OsuMatchOperator osuOperator)
	{
		OsuMatchElement osuElement = null;
		if ((int)osuOperator.OsuOpType < 6)
		{
			var osuElems = m_OsuMatchElems[(int)osuOperator.OsuOpType];
			if (osuElems.Count > 0)
				osuElement = osuElems.Dequeue();
			else
			{
				var osuObj = GameObject.Instantiate(m_OsuElemPreb[(int)osuOperator.OsuOpType]);
				osuElement = osuObj.GetComponent<OsuMatchElement>();
				osuElement.RegisterOsuControl(this);
			}

			osuElement.transform.SetParent(m_OsuElemRoot);
			osuElement.transform.SetAsFirstSibling();
			osuElement.transform.localPosition = Vector3.zero;
			osuElement.transform.localScale = Vector3.one;
			osuElement.transform.localRotation = Quaternion.identity;

			osuElement.gameObject.SetActive(false);
			osuElement.ReinitOsuElement(osuOperator);
		}

		return osuElement;
	}

	private void OnOsuOperator(TimeEventElement timeEventElem)
	{
		OsuMatchOperator osuOperator = (OsuMatchOperator)timeEventElem.EventParam[0];
		OsuMatchElement osuElement = CreateOsuElement(osuOperator);
		if (osuElement != null)
		{
			// How late the event is being handled relative to its scheduled time. For example, an
			// event due at 10.0 s handled at 10.03 s gives 0.03 s, which is passed when the
			// element is opened.
			float fMemTime = CurrentTime - timeEventElem.EventTime;
			osuElement.OpenOsuElememt(fMemTime);
		}
	}

	private void OnOsuSectionBegin(TimeEventElement timeEventElem)
	{
		int nSectionNum = (int)timeEventElem.EventParam[0];
		int nSectionCount = (int)timeEventElem.EventParam[1];
		UpdateSectionInfo(nSectionNum, nSectionCount);

		float fGapTime = (float)timeEventElem.EventParam[2];
		m_OsuMatchPrompt.ActivePrompt(fGapTime);
	}

	private void OnOsuSectionEnd(TimeEventElement timeEventElem)
	{
		
	}

	private void OnOsuShowTimeBegin(TimeEventElement timeEventElem)
	{
		m_ShowTime.gameObject.SetActive(true);
		MSceneBehaviour.Current.OnBeginShowTime();
		PlayShowTimeClip();
		// The image fades to alpha 0 over 3 s, after which OnOsuShowTimeFade hides it and restores
		// alpha 1 so the next show time starts opaque.
		TweenAlpha.Tween(m_ShowTime.gameObject, 0.0f, EaseType.Linear,
			LoopType.None, 3.0f, new TweenFinishCB(OnOsuShowTimeFade));
	}

	private void OnOsuShowTimeFade()
	{
		m_ShowTime.gameObject.SetActive(false);

		Color osuTimeColor = m_ShowTime.color;
		osuTimeColor.a = 1.0f;
		m_ShowTime.color = osuTimeColor;
	}

	private void OnOsuShowTimeEnd(TimeEventElement timeEventElem)
	{
		MSceneBehaviour.Current.OnEndShowTime();
	}

    public void OnlyShowOsuOperator(OsuMatchOperator osuOperator)
    {
        // Builds the note at once from the pool, resets it to time 0 and shows only its basic
        // circle. The Only* and Show*Tween calls then act on this element.
        m_OsuElement = CreateOsuElement(osuOperator);
        m_OsuElement.ResetOsuElement(0);
        m_OsuElement.BasicCircle.gameObject.SetActive(true);
        m_OsuElement.gameObject.SetActive(true);
    }

    public void OnlyEnableBasicCircle()
    {
        if (m_OsuElement != null)
        {
            m_OsuElement.BasicCircle.EnableCircle(OsuMatchOperator.CircleTime, 0,
                                                    OsuMatchOperator.BadTime, -1);
        }
    }

    public void OnlyEnableExtraCircle()
    {
        // The cast holds because the type check above guarantees a MultiClick element.
        if (m_OsuElement != null && m_OsuElement.ElemOpType == EOsuOperator.MultiClick)
        {
            (m_OsuElement as OsuElemMultiClick).EnableExtraCircle();
        }
    }

    public void ShowOneSlideTween(bool isShow)
    {
        if (m_OsuElement != null)
        {
            // Any running finger move tween is stopped and the position reset, so each call starts
            // from the origin. When shown, the finger loops 100 units along x over 2 s.
            TweenPosition.Deactive(m_FingerImg.gameObject);
            m_FingerImg.transform.localPosition = Vector3.zero;
            m_FingerImg.gameObject.SetActive(isShow);
            
            if (isShow)
            {
                TweenPosition.Tween(m_FingerImg.gameObject, new Vector3(100.0f, 0.0f, 0.0f),
                                    true, EaseType.Linear, LoopType.Loop, 2.0f);
            }
        }
    }

    public void ShowLongPressTween(bool isShow)
    {
        if (m_OsuElement != null)
        {
            // The scale tween is stopped and the scale reset to 1 first. When shown, the finger
            // shrinks once to 0.9 over 0.5 s without looping.
            TweenScale.Deactive(m_FingerImg.gameObject);
            m_FingerImg.transform.localScale = Vector3.one;
            m_FingerImg.gameObject.SetActive(isShow);

            if (isShow)
            {
                TweenScale.Tween(m_FingerImg.gameObject, new Vector3(0.9f, 0.9f, 0.9f),
                                   EaseType.Linear, LoopType.None, 0.5f);
            }
        }
    }

	#endregion
}
