/*
 * Lays out one round's operator codes as elements across a horizontal track, sweeps a timeline
 * marker over them at constant speed, and passes press input and marker crossings to the element
 * currently in range, reporting ranks and completion to LyricMatchControl. InitLyricTrack must run
 * first to set the speed; ResetLyricTrack then places elements, OpenLyricTrack starts the sweep
 * and UpdateLyricTrack moves it each frame. Elements are handled in order through
 * m_nTrackElemIndex, and the track closes itself and recycles its elements once the marker reaches
 * m_TrackEnd.
 */
using UnityEngine;
using System.Collections.Generic;

public class LyricMatchTrack : MonoBehaviour
{
    public bool TrackOpened
    {
        get { return m_bTrackOpen; }
    }

    private void Awake()
    {
        // Zeroing the root lets ResetLyricTrack use marker local positions directly as element
        // local positions.
        m_ElemRoot.localPosition = Vector3.zero;
    }

    public void InitLyricTrack( float fRoundTime )
    {
        // The speed makes the marker cross the element span in one round: a span of 800 with a
        // round time of 2 gives 400 per second.
        float fTimeLineDistance = m_ElemEnd.localPosition.x - m_ElemBegin.localPosition.x;
        m_fTimeLineSpeedX = fTimeLineDistance / fRoundTime;
    }

    public float TrackSmoothTime()
    {
        // Time the marker needs from the track start to the first element slot, e.g. 200 units at
        // 400 per second is 0.5 seconds.
        float fBGDistance     = m_ElemBegin.localPosition.x - m_TrackBegin.localPosition.x;
        float fTimeLineTime   = fBGDistance / m_fTimeLineSpeedX;
        return fTimeLineTime;
    }

    public float TrackFadeTime()
    {
        // Time the marker needs from the end of the element span to the track end, at the same
        // speed.
        float fBGDistance   = m_TrackEnd.localPosition.x - m_ElemEnd.localPosition.x;
        float fTimeLineTime = fBGDistance / m_fTimeLineSpeedX;
        return fTimeLineTime;
    }

    public void LyricElemFinish( ELyricBallType          eLyricElemType, 
                                 EMatchBeatRank          eBeatRank, 
                                 EMatchBeatRank          eEndRank,
                                 int                     nMidPerfect )
    {
        m_LyricMatchControl.LyricBeatFinish( eLyricElemType, eBeatRank, eEndRank, nMidPerfect );
    }

    public void EnterPressDown( ELyricInputType eInputType )
    {
        // Input counts only while the track is open, an element is in its check range and that
        // element accepts this input type; otherwise it is ignored.
        if( TrackOpened &&
            null != m_HandlingTrackElem &&
            m_HandlingTrackElem.PressDownValid(eInputType) )
        {
            EMatchBeatRank eBeatRank = m_HandlingTrackElem.PressDownAct(eInputType, m_TimeLine.position);
            m_LyricMatchControl.LyricBeatSound(eBeatRank);
            Vector3 rankPos = m_HandlingTrackElem.RankWorldPosition();

            LyricRankElement lyricRankObj = m_LyricMatchControl.CreateLyricRank(eBeatRank);
            lyricRankObj.EnableLyricRank(rankPos);

            this.ReassignHandlingElem();
        }
    }

    public void EnterPressUp( ELyricInputType eInputType )
    {
        if (TrackOpened &&
            null != m_HandlingTrackElem &&
            m_HandlingTrackElem.PressUpValid(eInputType))
        {
            EMatchBeatRank eBeatRank = m_HandlingTrackElem.PressUpAct(eInputType, m_TimeLine.position);
            // Max means the release produced no rank, so no sound or popup is shown, but the
            // element still gets a chance to advance.
            if (eBeatRank != EMatchBeatRank.Max)
            {
                m_LyricMatchControl.LyricBeatSound(eBeatRank);
                Vector3 rankPos = m_HandlingTrackElem.RankWorldPosition();

                LyricRankElement lyricRankObj = m_LyricMatchControl.CreateLyricRank(eBeatRank);
                lyricRankObj.EnableLyricRank(rankPos);
            }
            this.ReassignHandlingElem();
        }
    }

    public void UpdateLyricTrack( float fCurrentTime )
    {
        if( this.TrackOpened )
        {
            // The marker x is the track start plus speed times the time since opening.
            float fOffsetTime = fCurrentTime - m_fOpenTime;
            float fOffsetX    = m_fTimeLineSpeedX*fOffsetTime;
            Vector3 timeLinePos = m_TrackBegin.localPosition;
            timeLinePos.x += fOffsetX;
            m_TimeLine.localPosition = timeLinePos;

            if (m_nTrackElemIndex < m_LyricTrackElems.Count)
            {
                if (m_HandlingTrackElem != null)
                {
                    EMatchBeatRank eRankChecked = m_HandlingTrackElem.TimeLineCheck(m_TimeLine.position);
                    // A rank other than Max from TimeLineCheck is shown just like a rank from
                    // input.
                    if (eRankChecked != EMatchBeatRank.Max)
                    {
                        m_LyricMatchControl.LyricBeatSound(eRankChecked);
                        Vector3 rankPos = m_HandlingTrackElem.RankWorldPosition();
                        
                        LyricRankElement lyricRankObj = m_LyricMatchControl.CreateLyricRank(eRankChecked);
                        lyricRankObj.EnableLyricRank(rankPos);
                    }
                }
                // Runs every frame so the next element is picked up as soon as the marker enters
                // its check range.
                this.ReassignHandlingElem();
            }
            else
            {
                // Reached only once the index covers the list; ReassignHandlingElem clears
                // m_bElemValid when it reports finish, so this path reports finish only for a
                // round with no elements, once the marker passes the first slot plus
                // LyricElemRange.
                if( m_bElemValid && m_TimeLine.localPosition.x >= m_ElemBegin.localPosition.x + LyricMatchElement.LyricElemRange )
                {
                    m_bElemValid = false;
                    m_LyricMatchControl.LyricTrackFinish( this );
                }
            }

            if( m_TimeLine.localPosition.x >= m_TrackEnd.localPosition.x)
            {
                this.CloseLysicTrack();
            }
        }
    }

    public void ResetLyricTrack( LyricMatchOperator lyricOperator )
    {
        // Elements are appended to m_LyricTrackElems, which relies on CloseLysicTrack having
        // emptied it.
        m_bElemValid       = true;
        m_nTrackElemIndex  = 0;
        m_HandlingTrackElem = null;
        for( int j = 0, nTotalCount = lyricOperator.OperatorBalls.Count; j < nTotalCount; ++ j )
        {
            ELyricOperatorType eOpType       = lyricOperator.OperatorBalls[j];    
            LyricMatchElement  newLyricElem  = this.CreateTrackBall(eOpType);
            if( newLyricElem != null )
            {
                newLyricElem.SetTrueLoveState(m_LyricMatchControl.IsLoveSection);
                m_LyricTrackElems.Add(newLyricElem);
                // Element j sits at j/n of the span, where n counts every code including None and
                // PressEnd; with 4 codes and a span of 800, slot 2 is 400 from m_ElemBegin.
                float fGap = m_ElemEnd.localPosition.x - m_ElemBegin.localPosition.x;
                float fOffset = fGap * j / nTotalCount;
                Vector3 elemPos = m_ElemBegin.localPosition;
                elemPos.x += fOffset;
                newLyricElem.transform.SetParent(m_ElemRoot);
                newLyricElem.transform.SetAsFirstSibling();
                newLyricElem.transform.localPosition = elemPos;
                newLyricElem.transform.localScale    = Vector3.one;
                newLyricElem.transform.localRotation = Quaternion.identity;

                if( LyricMatchOperator.IsLyricPressOp(eOpType)  )
                {
                    // Scans for the next PressEnd; if none remains, nPressEndIndex stops at n and
                    // the tail reaches the end of the span.
                    int nPressEndIndex = j + 1;
                    for( ; nPressEndIndex < nTotalCount; ++ nPressEndIndex )
                    {
                        if( lyricOperator.OperatorBalls[nPressEndIndex] == ELyricOperatorType.PressEnd )
                        {
                            break;
                        }
                    }
                    // For codes 4119, the press at 0 finds PressEnd at 3, so nOpCount is 3 and the
                    // tail lies three quarters of the span further on.
                    int nOpCount     = nPressEndIndex - j;
                    float fGap2      = fGap*nOpCount/nTotalCount;
                    Vector3 tailPos = elemPos;
                    tailPos.x       += fGap2;
                    Vector3 worldPos = this.transform.TransformPoint(tailPos);

                    // Press ball types must come back from CreateLyricElement as
                    // LyricElemLongPress for the tail to be placed.
                    LyricElemLongPress pressElem = newLyricElem as LyricElemLongPress;
                    pressElem.PlaceElemTail(nOpCount, worldPos);

                    // Jumping to the PressEnd index, plus the loop increment, skips every code
                    // inside the press, so 4119 creates only one element.
                    j = nPressEndIndex;
                }
            }
        }
    }

    public void OpenLyricTrack( float fOpenTime, float fCurrentTime )
    {
        m_bTrackOpen = true;
        m_fOpenTime  = fOpenTime;
        Vector3 timeLinePos = m_TrackBegin.localPosition;
        float fOffsetX    = m_fTimeLineSpeedX * (fOpenTime - fCurrentTime);
        timeLinePos.x     += fOffsetX;
        m_TimeLine.localPosition = timeLinePos;
        m_TimeLine.gameObject.SetActive(true);
        m_TimeEffect.Play();
    }

    public void ChooseLyricTrack( bool bChoosed )
    {
        m_ActiveBG.SetActive(bChoosed);
        m_DeactiveBG.SetActive(!bChoosed);
    }

    /// <summary>
    /// None and PressEnd have no ball type and return null, creating no element; each created
    /// element is attached to this track first.
    /// </summary>
    private LyricMatchElement CreateTrackBall( ELyricOperatorType eOperatorType )
    {
        LyricMatchElement newElement = null;
        if( eOperatorType == ELyricOperatorType.LeftClick )
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LeftClick);
        }
        else if( eOperatorType == ELyricOperatorType.RightClick )
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.RightClick);
        }
        else if( eOperatorType == ELyricOperatorType.LRMixClick )
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LRMixClick);
        }
        else if( eOperatorType == ELyricOperatorType.LeftPress )
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LeftPress);
        }
        else if (eOperatorType == ELyricOperatorType.RightPress)
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.RightPress);
        }
        else if( eOperatorType == ELyricOperatorType.LRMixPress)
        {
            newElement = m_LyricMatchControl.CreateLyricElement(ELyricBallType.LRMixPress);
        }

        if( newElement != null )
        {
            newElement.AttachToTrack(this);
        }

        return newElement;
    }

    private void ReassignHandlingElem()
    {
        // First drop a finished element and advance; reaching the end of the list reports finish
        // once and clears m_bElemValid.
        if (null != m_HandlingTrackElem 
            && m_HandlingTrackElem.HasDone)
        {
            ++m_nTrackElemIndex;
            m_HandlingTrackElem = null;
            if (m_nTrackElemIndex >= m_LyricTrackElems.Count)
            {
                m_bElemValid = false;
                m_LyricMatchControl.LyricTrackFinish(this);
            }
        }

        // Then pick the next element only when the marker is in its check range, so input between
        // elements finds nothing to act on; control is told whether that element needs mixed-input
        // checking.
        if (null == m_HandlingTrackElem && m_nTrackElemIndex < m_LyricTrackElems.Count)
        {
            LyricMatchElement trackObject = m_LyricTrackElems[m_nTrackElemIndex];
            if (trackObject.InElemCheckRange(m_TimeLine.position))
            {
                m_HandlingTrackElem = trackObject;
                m_LyricMatchControl.NeedVerifyInput(m_HandlingTrackElem.IsMixInputElem());
            }
        }
    }

    private void CloseLysicTrack()
    {
        m_bTrackOpen = false;
        m_bElemValid = false;
        m_fOpenTime = 0;
        m_nTrackElemIndex = 0;
        m_HandlingTrackElem = null;
        // Removing from the front hands every element back to the control's pool before the marker
        // is hidden.
        while (m_LyricTrackElems.Count > 0)
        {
            LyricMatchElement lyricElem = m_LyricTrackElems[0];
            m_LyricTrackElems.RemoveAt(0);
            m_LyricMatchControl.RecycleLyricElement(lyricElem);
        }

        this.m_TimeLine.gameObject.SetActive(false);
        this.ChooseLyricTrack(false);
    }

    [SerializeField]
    private LyricMatchControl m_LyricMatchControl;
    [SerializeField]
    private GameObject m_ActiveBG;
    [SerializeField]
    private GameObject m_DeactiveBG;
    [SerializeField]
    private Transform m_TrackBegin;
    [SerializeField]
    private Transform m_TrackEnd;
    [SerializeField]
    private Transform m_ElemBegin;
    [SerializeField]
    private Transform m_ElemEnd;
    [SerializeField]
    private Transform m_ElemRoot;
    [SerializeField]
    private Transform m_TimeLine;
    [SerializeField]
    private ParticleSystem m_TimeEffect;

    private bool                      m_bTrackOpen    = false;
    /// <summary>
    /// True from ResetLyricTrack until the round's finish is reported, so LyricTrackFinish is
    /// called once per round.
    /// </summary>
    private bool                      m_bElemValid    = false;
    private float                     m_fOpenTime     = 0.0f;
    private float                     m_fTimeLineSpeedX = 0.0f;
    /// <summary>
    /// Index of the next element to handle; elements before it are done.
    /// </summary>
    private int                       m_nTrackElemIndex = 0;
    /// <summary>
    /// Element that input and marker checks go to; null while no element is in range.
    /// </summary>
    private LyricMatchElement         m_HandlingTrackElem = null;
    private List<LyricMatchElement>   m_LyricTrackElems = new List<LyricMatchElement>();
}
