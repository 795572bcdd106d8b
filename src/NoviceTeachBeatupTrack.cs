/// <summary>
/// Runs one rhythm track in a tutorial. Beat elements come from per-type pools or new prefab
/// instances and are placed at the track begin under a root transform. The root slides along x with
/// song time, so elements travel toward the exam point. Presses and releases are judged on the
/// element at the head of the check queue; judged elements move to an idle queue and return to
/// their pool once they reach the track end. Ranks go to the match control for sound and scoring,
/// and some tutorial steps advance on input or when an element nears the exam point. m_fElemSpeedX
/// stays zero until InitBeatupTrack sets it.
/// </summary>
public class NoviceTeachBeatupTrack : UnityEngine.MonoBehaviour {
    [UnityEngine.SerializeField]
    private NoviceTeachBeatup m_BeatupMatchControl;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_TrackBegin;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_TrackEnd;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_ExamCenter;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_ExamEnd;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_ElemRoot;

    [UnityEngine.SerializeField]
    private UnityEngine.Transform m_ElemCache;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_ClickPreb;

    [UnityEngine.SerializeField]
    private UnityEngine.GameObject m_PressPreb;

    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem m_CheckEffect;

    [UnityEngine.SerializeField]
    private UnityEngine.ParticleSystem m_PressEffect;

    /// <summary>
    /// Start time of the current pass; while it is zero or negative, UpdateBeatupTrack neither
    /// moves nor judges anything.
    /// </summary>
    private float m_fRestoreTime = 0.0f;
    /// <summary>
    /// Local x distance travelled per second, shared by root movement, press tail length and fade
    /// time.
    /// </summary>
    private float m_fElemSpeedX = 0.0f;
    
    /// <summary>
    /// Elements still awaiting judgement, in creation order; only the head is ever judged.
    /// </summary>
    private System.Collections.Generic.Queue<BeatupMatchElement> m_BeatupCheckElems = new System.Collections.Generic.Queue<BeatupMatchElement>();
    /// <summary>
    /// Judged elements still moving toward the track end, in order, so recycling can stop at the
    /// first one not yet in range.
    /// </summary>
    private System.Collections.Generic.Queue<BeatupMatchElement> m_BeatupIdleElems = new System.Collections.Generic.Queue<BeatupMatchElement>();

    /// <summary>
    /// Recycled elements, kept per type so a reused instance matches the prefab it was made from.
    /// </summary>
    private System.Collections.Generic.Queue<BeatupMatchElement> m_ClickCacheElems = new System.Collections.Generic.Queue<BeatupMatchElement>();
    private System.Collections.Generic.Queue<BeatupMatchElement> m_PressCacheElems = new System.Collections.Generic.Queue<BeatupMatchElement>();
    
    public void OnTrackPressDown() {
        // Input is ignored in the steps where the track runs on its own until an element reaches
        // the exam point.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdatePress) {
            return;
        }

        if (m_BeatupCheckElems.Count > 0) {
            BeatupMatchElement beatupElem = m_BeatupCheckElems.Peek();
            
            EMatchBeatRank eBeatRank = beatupElem.PressDownAct(m_ExamCenter.position);
            // Max means the element gave no rank for this press, so nothing is reported and the
            // queue is not shifted.
            if (eBeatRank != EMatchBeatRank.Max) {
                if (eBeatRank != EMatchBeatRank.Miss) {
                    m_CheckEffect.Play();
                    if (beatupElem.BeatupElemType == EBeatupElemType.Press) {
                        m_PressEffect.Play();
                    }
                }
                
                m_BeatupMatchControl.BeatupBeatSound(eBeatRank);
                m_BeatupMatchControl.BeatupBeatRank(this, eBeatRank);

                // The head leaves the check queue only once the element reports HasDone.
                ShiftCheckElem();
            }

            //NOVICE BEATUP Click 判不错
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupOneClickReachPFirst || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupOneClickReachPSecond) {
                StartCoroutine(DelayedNextStep());
            }
            
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupPressReachP) {
                NoviceTeachLogic.Instance.NextStep();
            }

            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupMixClickReachPFirst || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupMixClickReachPSecond) {
                // Each press in the mix steps uses up one of ElementClickNeed; with 3 needed, the
                // third press brings it to 0 and starts the delayed step.
                m_BeatupMatchControl.ElementClickNeed -= 1;
                if (m_BeatupMatchControl.ElementClickNeed <= 0) {
                    StartCoroutine(DelayedNextStep());
                }
            }
        }
    }

    /// <summary>
    /// Hides the guide at once and advances to the next step one second later.
    /// </summary>
    private System.Collections.IEnumerator DelayedNextStep() {
        EventManager.BroadcastU2UEvent("U2U_NoviceTeachHideGuide", MessengerMode.DONT_REQUIRE_LISTENER);
        yield return new UnityEngine.WaitForSeconds(1.0f);
        NoviceTeachLogic.Instance.NextStep();
    }

    /// <summary>
    /// Same as above, but jumps to the given step.
    /// </summary>
    private System.Collections.IEnumerator DelayedNextStep(ENoviceTeachStep nextStep) {
        EventManager.BroadcastU2UEvent("U2U_NoviceTeachHideGuide", MessengerMode.DONT_REQUIRE_LISTENER);
        yield return new UnityEngine.WaitForSeconds(1.0f);
        NoviceTeachLogic.Instance.NextStep(nextStep);
    }

    /// <summary>
    /// Mirrors OnTrackPressDown for releases, without the press effect.
    /// </summary>
    public void OnTrackPressUp() {
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdatePress) {
            return;
        }

        if (m_BeatupCheckElems.Count > 0) {
            BeatupMatchElement beatupElem = m_BeatupCheckElems.Peek();

            EMatchBeatRank eBeatRank = beatupElem.PressUpAct(m_ExamCenter.position);
            if (eBeatRank != EMatchBeatRank.Max) {
                if (eBeatRank != EMatchBeatRank.Miss) {
                    m_CheckEffect.Play();
                }
                
                m_BeatupMatchControl.BeatupBeatSound(eBeatRank);
                m_BeatupMatchControl.BeatupBeatRank(this, eBeatRank);

                ShiftCheckElem();
            }

            // BeatupUp 完成之后 Good START
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupPressEnd) {
                if (eBeatRank == EMatchBeatRank.Good || eBeatRank == EMatchBeatRank.Great || eBeatRank == EMatchBeatRank.Perfect){
                    StartCoroutine(DelayedNextStep(ENoviceTeachStep.BeatupGoodPressDialog4));
                }
                else {
                    StartCoroutine(DelayedNextStep());
                }
            }
            // BeatupUp 完成之后 Good END
        }
    }

    public void InitBeatupTrack(float fTrackTime) {
        // Speed is set so the track moves the begin-to-center distance in fTrackTime seconds; with
        // begin x -800, center x 0 and 2 s, speed is 400 per second.
        float fOriPathLen = m_ExamCenter.localPosition.x - m_TrackBegin.localPosition.x;
        m_fElemSpeedX = fOriPathLen / fTrackTime;
    }

    public float TrackFadeTime() {
        // Time to travel from exam center to track end; with center 0, end 200 and speed 400 this
        // is 0.5 s.
        float fDsetPathLen = m_TrackEnd.localPosition.x - m_ExamCenter.localPosition.x;
        float fFadeTime = fDsetPathLen / m_fElemSpeedX;
        
        return fFadeTime;
    }

    public void RestoreBeatupTrack(float fRestoreTime, float fCurrentTime) {
        m_fRestoreTime = fRestoreTime;

        // The root is reset to the origin before its x is set for the current time.
        m_ElemRoot.localPosition = UnityEngine.Vector3.zero;

        UpdateRootPosition(fCurrentTime);
    }

    public void UpdateBeatupTrack(float fCurrentTime) {
        if (m_fRestoreTime > 0.0f) {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateOneClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickFirst
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdateMixClickSecond
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupUpdatePress) {
                // In the auto steps, the tutorial advances when the head element is within 2 units
                // of the exam center, measured along its own local x; the check repeats every
                // update.
                if (m_BeatupCheckElems.Count > 0) {
                    if(UnityEngine.Mathf.Abs(m_BeatupCheckElems.Peek().transform.InverseTransformPoint(m_ExamCenter.position).x) < 2.0f) {
                        NoviceTeachLogic.Instance.NextStep();
                    }
                }
            }

            UpdateRootPosition(fCurrentTime);

            if (m_BeatupCheckElems.Count > 0) {
                BeatupMatchElement beatupElem = m_BeatupCheckElems.Peek();
                // The head rates itself against the exam point without input; the rank is
                // forwarded only when it is not Max, and is passed to ShiftCheckElem either way.
                EMatchBeatRank eIgnoreRank = beatupElem.ExamPointCheck(m_ExamCenter.position);
                if (eIgnoreRank != EMatchBeatRank.Max) {
                    m_BeatupMatchControl.BeatupBeatSound(eIgnoreRank);
                    m_BeatupMatchControl.BeatupBeatRank(this, eIgnoreRank);
                }
                ShiftCheckElem(eIgnoreRank);
            }

            // Idle elements are in track order, so the loop stops at the first one not yet in
            // recycle range.
            while (m_BeatupIdleElems.Count > 0) {
                BeatupMatchElement beatupElem = m_BeatupIdleElems.Peek();
                if (beatupElem.InElemRecycleRange(m_TrackEnd.position)) {
                    m_BeatupIdleElems.Dequeue();
                    RecycleBeatupElement(beatupElem);
                }
                else {
                    break;
                }
            }
        }
    }

    public void HandleBeatupOperator(float fOperatorTime, BeatupMatchOperator beatupOperator) {
        if (beatupOperator != null) {
            BeatupMatchElement beatupElem = CreateBeatupElem(beatupOperator.BeatupOpType);
            if (beatupElem != null) {
                m_BeatupCheckElems.Enqueue(beatupElem);

                // New elements go first in sibling order and are placed at the track begin with
                // local y and z zeroed; as the root moves with time, they start there at the
                // moment they are created.
                beatupElem.transform.SetParent(m_ElemRoot);

                beatupElem.transform.SetAsFirstSibling();
                beatupElem.transform.position = m_TrackBegin.position;
                beatupElem.transform.localPosition = new UnityEngine.Vector3(beatupElem.transform.localPosition.x, 0.0f, 0.0f);
                beatupElem.transform.localScale = UnityEngine.Vector3.one;
                beatupElem.transform.localRotation = UnityEngine.Quaternion.identity;
                
                // The exam range is set again for every element, pooled ones included.
                beatupElem.ReinitExamRange(m_ExamCenter.position, m_ExamEnd.position);

                if (BeatupMatchOperator.IsBeatupPress(beatupOperator.BeatupOpType)) {
                    BeatupOperatorPress beatupPress = (BeatupOperatorPress)beatupOperator;

                    // The tail spans the distance the track moves during the press, speed × pulses
                    // × pulse interval; 400 × 4 × 0.25 gives 400 units behind the track begin,
                    // turned into world space through this transform.
                    float fTailLen = m_fElemSpeedX * beatupPress.PressPulse * m_BeatupMatchControl.PulseInterval;
                    UnityEngine.Vector3 tmpTailPt = m_TrackBegin.localPosition;
                    tmpTailPt.x -= fTailLen;
                    UnityEngine.Vector3 worldTailPt = this.transform.TransformPoint(tmpTailPt);

                    BeatupElemPress beatupElemPress = (BeatupElemPress)beatupElem;
                    beatupElemPress.SettleElemTail(beatupPress.PressPulse, worldTailPt);
                }
            }
        }
    }

    /// <summary>
    /// Passed to each new element through AttachToTrack; stops the press effect for press elements
    /// and forwards the result to the match control.
    /// </summary>
    public void BeatupElemFinish(EBeatupElemType eBeatupElem, EMatchBeatRank eBeatRank, EMatchBeatRank eEndRank, int nMidPerfect) {
        if (eBeatupElem == EBeatupElemType.Press) {
            m_PressEffect.Stop();
        }
        m_BeatupMatchControl.BeatupBeatFinish(eBeatupElem, eBeatRank, eEndRank, nMidPerfect);
    }

    private void UpdateRootPosition(float fCurrentTime) {
        // Root x is speed times the time since restore, less one pulse interval; speed 400,
        // restore 10, interval 0.5 and current 11 give x = 200, and x is negative before 10.5.
        float fRepathTs = fCurrentTime - m_fRestoreTime - m_BeatupMatchControl.PulseInterval;
        float fPathX = m_fElemSpeedX * fRepathTs;
        UnityEngine.Vector3 stPos = m_ElemRoot.localPosition;
        stPos.x = fPathX;
        m_ElemRoot.localPosition = stPos;
    }
    
    private BeatupMatchElement CreateBeatupElem(EBeatupOperator eBeatupOpType) {
        bool bPress = BeatupMatchOperator.IsBeatupPress(eBeatupOpType);

        BeatupMatchElement beatupElem = null;

        System.Collections.Generic.Queue<BeatupMatchElement> beatupCacheElems = bPress ? m_PressCacheElems : m_ClickCacheElems;

        // Pooled elements are reset with ReinitBeatupElem; only new instances are registered with
        // AttachToTrack.
        if (beatupCacheElems.Count > 0) {
            beatupElem = beatupCacheElems.Dequeue();
            beatupElem.ReinitBeatupElem();
        }
        else {
            UnityEngine.GameObject beatupInst = UnityEngine.Object.Instantiate(bPress ? m_PressPreb : m_ClickPreb);
            beatupElem = beatupInst.GetComponent<BeatupMatchElement>();
            beatupElem.AttachToTrack(new BeatupMatchElement.OnBeatupElemFinish(BeatupElemFinish));
        }
        return beatupElem;
    }

    private void RecycleBeatupElement(BeatupMatchElement beatupElem) {
        // Parked under the cache with position and rotation reset; scale is set again when the
        // element is reused.
        beatupElem.transform.SetParent(m_ElemCache);
        beatupElem.transform.localPosition = UnityEngine.Vector3.zero;
        beatupElem.transform.localRotation = UnityEngine.Quaternion.identity;

        if (beatupElem.BeatupElemType == EBeatupElemType.Press) {
            m_PressCacheElems.Enqueue(beatupElem);
        }
        else {
            m_ClickCacheElems.Enqueue(beatupElem);
        }
    }

    private void ShiftCheckElem(EMatchBeatRank eBeatRank = EMatchBeatRank.Max) {
        if (m_BeatupCheckElems.Count > 0) {
            BeatupMatchElement beatupElem = m_BeatupCheckElems.Peek();
            if (beatupElem.HasDone) {
                // BeatupUp 完成之后 Good START
                if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupPressEnd && eBeatRank == EMatchBeatRank.Perfect) {
                    StartCoroutine(DelayedNextStep(ENoviceTeachStep.BeatupGoodPressDialog4));
                }
                // BeatupUp 完成之后 Good END
                m_BeatupCheckElems.Dequeue();
                m_BeatupIdleElems.Enqueue(beatupElem);
            }
        }
    }
}
