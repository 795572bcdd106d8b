/*
 * Drives one beatup lane: notes are spawned as children of a moving root, slide toward the
 * judgement point, are judged, and are then pooled for reuse. InitBeatupTrack must run first,
 * because it sets the speed that the other track methods rely on. Updates do nothing until
 * RestoreBeatupTrack sets a positive restore time. Elements move through queues in spawn order:
 * first the check queue, where only the head receives judgements, then the idle queue once the
 * head reports HasDone, and finally a per-type cache once they enter the recycle range near the
 * track end.
 */
using System.Collections.Generic;
using UnityEngine;

public class BeatupMatchTrack : MonoBehaviour
{
    [SerializeField]
    private BeatupMatchControl m_BeatupMatchControl = null;        // 搅拌 节奏评判主接口

    [SerializeField]
    private Transform m_TrackBegin = null;         // 赛道起点，Element起点
    [SerializeField]
    private Transform m_TrackEnd = null;           // 赛道终点，Element终点
    [SerializeField]
    private Transform m_ExamCenter = null;         // 节奏评判，需要按下按钮时，Element 的接触位置中点
    [SerializeField]
    private Transform m_ExamEnd = null;            // 节奏评判，需要按下按钮时，Element 的接触位置尾点

    [SerializeField]
    private Transform m_ElemRoot = null;           // 搅拌 搅拌员节奏根节点
    [SerializeField]
    private Transform m_ElemCache = null;          // 搅拌 搅拌员节奏 Cache

    [SerializeField]
    private GameObject m_ClickPreb = null;
    [SerializeField]
    private GameObject m_PressPreb = null;

    [SerializeField]
    private ParticleSystem m_CheckEffect = null;
    [SerializeField]
    private ParticleSystem m_PressEffect = null;

    [SerializeField]
    private ParticleSystem m_LoveEffect = null;
    [SerializeField]
    private ParticleSystem m_LoveLoopEffect = null;

    /// <summary>
    /// Time at which the root starts moving. While it is 0, UpdateBeatupTrack stays idle.
    /// </summary>
    private float m_fRestoreTime = 0f;
    /// <summary>
    /// Speed in local x units per second, found by dividing the distance from track begin to exam
    /// center by the track time.
    /// </summary>
    private float m_fElemSpeedX = 0f;
    /// <summary>
    /// Elements awaiting judgement. Because spawn order equals arrival order, only the head is
    /// checked.
    /// </summary>
    private Queue<BeatupMatchElement> m_BeatupCheckElems = new Queue<BeatupMatchElement>();
    private Queue<BeatupMatchElement> m_BeatupIdleElems = new Queue<BeatupMatchElement>();
    private Queue<BeatupMatchElement> m_ClickCacheElems = new Queue<BeatupMatchElement>();
    private Queue<BeatupMatchElement> m_PressCacheElems = new Queue<BeatupMatchElement>();

//-----------------------------------

    public BeatupMatchTrack() { }

    /// <summary>
    /// A press affects only the oldest unjudged element. A Max rank means the element ignored the
    /// press, so no sound, score or shift follows.
    /// </summary>
    public void OnTrackPressDown()
    {
        if (m_BeatupCheckElems.Count > 0)
        {
            BeatupMatchElement elem = m_BeatupCheckElems.Peek();
            EMatchBeatRank eBeatRank = elem.PressDownAct(m_ExamCenter.position);
            if (eBeatRank != EMatchBeatRank.Max)
            {
                if (eBeatRank != EMatchBeatRank.Miss)
                {
                    m_CheckEffect.Play();
                    if (m_BeatupMatchControl.IsLoveSection)
                    {
                        m_LoveEffect.Play();
                    }
                    // Press elements also start the hold effects, which BeatupElemFinish stops
                    // when the hold ends.
                    if (elem.BeatupElemType == EBeatupElemType.Press)
                    {
                        m_PressEffect.Play();
                        if (m_BeatupMatchControl.IsLoveSection)
                        {
                            m_LoveLoopEffect.Play();
                        }
                    }
                }

                m_BeatupMatchControl.BeatupBeatSound(eBeatRank);
                m_BeatupMatchControl.BeatupBeatRank(this, eBeatRank);
                // The head moves on only after it reports HasDone, so an element that still
                // expects a release keeps receiving input.
                ShiftCheckElem();
            }
        }
    }

    public void OnTrackPressUp()
    {
        if (m_BeatupCheckElems.Count > 0)
        {
            BeatupMatchElement elem = m_BeatupCheckElems.Peek();
            EMatchBeatRank eBeatRank = elem.PressUpAct(m_ExamCenter.position);
            if (eBeatRank != EMatchBeatRank.Max)
            {
                if (eBeatRank != EMatchBeatRank.Miss)
                {
                    m_CheckEffect.Play();
                    if (m_BeatupMatchControl.IsLoveSection)
                    {
                        m_LoveEffect.Play();
                    }
                }

                m_BeatupMatchControl.BeatupBeatSound(eBeatRank);
                m_BeatupMatchControl.BeatupBeatRank(this, eBeatRank);
                ShiftCheckElem();
            }
        }
    }

    /// <summary>
    /// Example: a track begin at x -600, an exam center at 0 and a track time of 2 seconds give a
    /// speed of 300 units per second.
    /// </summary>
    public void InitBeatupTrack(float fTrackTime)
    {
        float fTrackLength = m_ExamCenter.localPosition.x - m_TrackBegin.localPosition.x;
        m_fElemSpeedX = fTrackLength / fTrackTime;
    }

    /// <summary>
    /// Time an element needs to travel from the exam center to the track end. With the center at 0,
    /// the end at 150 and a speed of 300, this is 0.5 seconds.
    /// </summary>
    public float TrackFadeTime()
    {
        float fTrackLength = m_TrackEnd.localPosition.x - m_ExamCenter.localPosition.x;
        return fTrackLength / m_fElemSpeedX;
    }

    /// <summary>
    /// Puts the root back at the origin before placing it for the current time, which makes the
    /// restore time the track's time zero.
    /// </summary>
    public void RestoreBeatupTrack(float fRestoreTime, float fCurrentTime)
    {
        m_fRestoreTime = fRestoreTime;
        m_ElemRoot.localPosition = Vector3.zero;
        UpdateRootPosition(fCurrentTime);
    }

    public void UpdateBeatupTrack(float fCurrentTime)
    {
        if (m_fRestoreTime > 0)
        {
            UpdateRootPosition(fCurrentTime);

            if (m_BeatupCheckElems.Count > 0)
            {
                BeatupMatchElement elem = m_BeatupCheckElems.Peek();
                // The head decides from the exam center position whether the timeline has judged
                // it; a Max result means there is nothing to report.
                EMatchBeatRank eBeatRank = elem.ExamPointCheck(m_ExamCenter.position);
                if (eBeatRank != EMatchBeatRank.Max)
                {
                    m_BeatupMatchControl.BeatupBeatSound(eBeatRank);
                    m_BeatupMatchControl.BeatupBeatRank(this, eBeatRank);
                }
                // This runs every update, but it shifts at most one element per update.
                ShiftCheckElem();
            }

            // Idle elements are kept in spawn order, so the first one not yet in recycle range
            // ends the scan.
            while (m_BeatupIdleElems.Count > 0)
            {
                BeatupMatchElement elem = m_BeatupIdleElems.Peek();
                if (elem.InElemRecycleRange(m_TrackEnd.position))
                {
                    m_BeatupIdleElems.Dequeue();
                    RecycleBeatupElement(elem);
                }
                else
                {
                    break;
                }
            }
        }
    }

    public void HandleBeatupOperator(float fOperatorTime, BeatupMatchOperator beatupOperator)
    {
        if (beatupOperator != null)
        {
            BeatupMatchElement beatupElem = CreateBeatupElem(beatupOperator.BeatupOpType);
            if (beatupElem != null)
            {
                // Each operator yields one element that is parented to the moving root, so it
                // travels along with the root.
                m_BeatupCheckElems.Enqueue(beatupElem);

                beatupElem.transform.SetParent(m_ElemRoot);
                beatupElem.transform.SetAsFirstSibling();
                // Setting the world position and then zeroing local y and z keeps the element's x
                // at the track begin relative to the root's current offset, while seating it on
                // the root's axis.
                beatupElem.transform.position = m_TrackBegin.position;
                beatupElem.transform.localPosition = new Vector3(beatupElem.transform.localPosition.x, 0, 0);
                beatupElem.transform.localScale = Vector3.one;
                beatupElem.transform.localRotation = Quaternion.identity;
                beatupElem.ReinitExamRange(m_ExamCenter.position, m_ExamEnd.position);

                // Press operators are built as BeatupOperatorPress and press prefabs carry
                // BeatupElemPress, and the two casts below depend on both.
                if (BeatupMatchOperator.IsBeatupPress(beatupOperator.BeatupOpType))
                {
                    // 需要对应调整 press element 位置和Length
                    BeatupOperatorPress beatupOpPress = (BeatupOperatorPress)beatupOperator;

                    // Tail length equals press pulses times pulse interval times speed. For
                    // example, 4 pulses of 0.25 seconds at 300 units per second place the tail 300
                    // units behind the track begin, on the smaller-x side.
                    float fPressDistance = (m_fElemSpeedX * beatupOpPress.PressPulse * m_BeatupMatchControl.PulseInterval);
                    Vector3 pressLocalPos = m_TrackBegin.localPosition;
                    pressLocalPos.x = pressLocalPos.x - fPressDistance;
                    Vector3 pressWorldPos = base.transform.TransformPoint(pressLocalPos);

                    BeatupElemPress beatupPress = (BeatupElemPress)beatupElem;
                    beatupPress.SettleElemTail(beatupOpPress.PressPulse, pressWorldPos);
                }
            }
        }
    }

    /// <summary>
    /// Callback handed to each newly created element through AttachToTrack. When a press finishes,
    /// it stops the hold effects started in OnTrackPressDown before passing the result to the
    /// control.
    /// </summary>
    public void BeatupElemFinish(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect)
    {
        if (eBeatupElem == EBeatupElemType.Press)
        {
            m_PressEffect.Stop();
            m_LoveLoopEffect.Stop();
        }
        m_BeatupMatchControl.BeatupBeatFinish(eBeatupElem, eBeatRank, eEndRank, nMidPerfect);
    }

    private void UpdateRootPosition(float fCurrentTime)
    {
        // The root's x is the distance covered since the restore time, delayed by one pulse
        // interval. For example, speed 300, current time 5, restore time 3 and interval 0.5 place
        // it at 450.
        float fElemRootTime = fCurrentTime - m_fRestoreTime - m_BeatupMatchControl.PulseInterval;
        float m_fElemRootX = m_fElemSpeedX * fElemRootTime;
        Vector3 elemRootPos = m_ElemRoot.localPosition;
        elemRootPos.x = m_fElemRootX;
        m_ElemRoot.localPosition = elemRootPos;
    }

    /// <summary>
    /// Reuses a cached element of the matching kind when one exists. Only new instances call
    /// AttachToTrack, because pooled ones were attached when they were created.
    /// </summary>
    private BeatupMatchElement CreateBeatupElem(EBeatupOperator eBeatupOpType)
    {
        bool bPressElem = BeatupMatchOperator.IsBeatupPress(eBeatupOpType);
        BeatupMatchElement beatupElem = null;
        var ElemCacheQueue = bPressElem ? m_PressCacheElems : m_ClickCacheElems;
        if (ElemCacheQueue.Count > 0)
        {
            beatupElem = ElemCacheQueue.Dequeue();
            beatupElem.ReinitBeatupElem();
        }
        else
        {
            GameObject tmpObj = GameObject.Instantiate(bPressElem ? m_PressPreb : m_ClickPreb);
            beatupElem = tmpObj.GetComponent<BeatupMatchElement>();
            beatupElem.AttachToTrack(BeatupElemFinish);
        }

        return beatupElem;
    }

    /// <summary>
    /// The cache is chosen from the element's own type, mirroring the choice CreateBeatupElem makes
    /// from the operator type.
    /// </summary>
    private void RecycleBeatupElement(BeatupMatchElement beatupElem)
    {
        beatupElem.transform.SetParent(m_ElemCache);
        beatupElem.transform.localPosition = Vector3.zero;
        beatupElem.transform.localRotation = Quaternion.identity;

        if (beatupElem.BeatupElemType == EBeatupElemType.Press)
        {
            m_PressCacheElems.Enqueue(beatupElem);
        }
        else
        {
            m_ClickCacheElems.Enqueue(beatupElem);
        }
    }

    private void ShiftCheckElem()
    {
        if (m_BeatupCheckElems.Count > 0)
        {
            BeatupMatchElement elem = m_BeatupCheckElems.Peek();
            if (elem.HasDone)
            {
                m_BeatupCheckElems.Dequeue();
                m_BeatupIdleElems.Enqueue(elem);
            }
        }
    }

}
