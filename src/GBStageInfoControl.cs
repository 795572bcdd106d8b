/*
 * Drives a floating marker for one group-war stage that sits over the stage object in canvas space
 * and shows who holds the stage, who is challenging it, and how a challenge went. Refresh is the
 * entry point: it hides every child, records whether an occupier and a challenger exist, then lays
 * out one or two GBStageInfoBrief cards by challenge state. While a challenge runs, the two head
 * objects bob in an endless two-phase tween loop, and when it ends a result badge rises above the
 * cards. Start caches the heads' rest positions, which both animations return to.
 */
using System;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBStageInfoControl : MonoBehaviour
{
    [SerializeField]
    private GBStageInfoBrief m_OccupyInfo;
    [SerializeField]
    private GBStageInfoBrief m_ChallengeInfo;
    [SerializeField]
    private GameObject m_ChallengingObj;
    [SerializeField]
    private Image m_ChallengeResultImg;
    [SerializeField]
    private Sprite[] m_ChallengeResultSprites;
    [SerializeField]
    private Image m_FlagImg;
    [SerializeField]
    private Sprite[] m_FlagSprites;
    [SerializeField]
    private Transform m_TopMid;
    [SerializeField]
    private Transform m_BottemMid;
    [SerializeField]
    private Transform m_Mid;
    [SerializeField]
    private GameObject m_CanOccupyObj;
    [SerializeField]
    private Text m_StageName;
    [SerializeField]
    private GameObject m_OccupyHeadObj;
    [SerializeField]
    private GameObject m_ChellengeHeadObj;
    [SerializeField]
    private Text m_ModeText;
    [SerializeField]
    private Text m_BpmText;
    [SerializeField]
    private GameObject m_ModeAndBpmObj;
    /// <summary>
    /// Stage id from the last Refresh. The scene's battle and success effects are addressed by this
    /// id minus one, so stage 1 uses index 0.
    /// </summary>
    private int m_StageId;
    private Canvas m_ParetnCanvas;
    private bool m_HasOccupy;
    private bool m_HasChallenge;
    /// <summary>
    /// These flags stop a repeated Refresh from restarting the result tween or stacking a second
    /// bob loop.
    /// </summary>
    private bool m_IsPlayingChallengeResultAnimation;
    private bool m_IsPlayingChallengingAnimation;
    private Vector3 m_SourcePosition;
    private Vector3 m_OccupyPosition;
    private Vector3 m_ChellengePosition;

    private void Start()
    {
        m_OccupyInfo.SetScoreObjVisible(false);
        m_OccupyPosition = m_OccupyHeadObj.transform.localPosition;
        m_ChellengePosition = m_ChellengeHeadObj.transform.localPosition;
    }

    public void SetParentCanvas(Canvas canvas)
    {
        m_ParetnCanvas = canvas;
    }

    /// <summary>
    /// Takes the top edge of the occupier card, or of the challenger card when there is no
    /// occupier, as the card's local position plus its background height. A card at y 20 with
    /// height 80 gives y 100, the badge's start point.
    /// </summary>
    private void GetSourcePosition()
    {
        if (m_HasOccupy)
        {
            Vector2 size = m_OccupyInfo.GetSize();
            m_SourcePosition = m_OccupyInfo.transform.localPosition;
            m_SourcePosition.y += size.y;
        }
        else
        {
            Vector2 size = m_ChallengeInfo.GetSize();
            m_SourcePosition = m_ChallengeInfo.transform.localPosition;
            m_SourcePosition.y += size.y;
        }
    }

    public void HideView()
    {
        base.gameObject.SetActive(false);
    }

    /// <summary>
    /// Needs SetParentCanvas first. Projects the stage object's world position through the scene
    /// camera into the parent canvas and lifts the marker 180 units above it. The index selects the
    /// entry in the scene's GVGStages list.
    /// </summary>
    public void InitPosition(int index)
    {
        GameObject stageObj = MSceneBehaviour.Current.GVGStages[index];
        RectTransform rectTransform = base.gameObject.GetComponent<RectTransform>();
        Vector2 canvasPos = GlobalFunc.WorldToCanvasPos(MSceneBehaviour.Current.CurSceneCamera, m_ParetnCanvas, stageObj.transform.position);
        rectTransform.anchoredPosition = canvasPos + new Vector2(0f, 180f);
    }

    /// <summary>
    /// Sends the request with the id stored by the last Refresh. Before any Refresh, that id is 0.
    /// </summary>
    public void OnClickStage()
    {
        DanceGroupWarOpenStageInfoUIReq req = new DanceGroupWarOpenStageInfoUIReq {
            opCode = 1,
            stageId = m_StageId
        };
        ClientNet.SendMessage(req);
    }

    public void Refresh(StageIconInfo info)
    {
        m_StageId = info.stageId;
        m_StageName.text = info.stageName;
        // Everything is hidden first, so the state branches below only switch on what they use.
        m_CanOccupyObj.gameObject.SetActive(false);
        m_ChallengingObj.SetActive(false);
        m_ChallengeInfo.SetScoreObjVisible(info.challengeState == ChallengeState.Challenging);
        m_ChallengeResultImg.gameObject.SetActive(false);
        m_OccupyInfo.gameObject.SetActive(false);
        m_ChallengeInfo.gameObject.SetActive(false);
        m_FlagImg.gameObject.SetActive(false);
        m_ModeText.text = this.GetModeNameByType((EDanceMode) info.danceMode);
        // If the song is not found, the BPM text keeps whatever it showed before.
        RoomMusicInfo musicInfo = MusicData.GetMusicInfoByID(info.songId);
        if (musicInfo != null)
        {
            m_BpmText.text = musicInfo.MusicBpm.ToString();
        }
        // The battle effect is on only while the challenge is in progress. A finished challenge
        // turns it off again further down.
        MSceneBehaviour.Current.SetGVGBattleEffect(m_StageId - 1, info.challengeState == ChallengeState.Challenging);
        if (info.occupierIconInfo == null)
        {
            m_HasOccupy = false;
        }
        else
        {
            m_HasOccupy = true;
        }
        if (info.challengerIconInfo == null)
        {
            m_HasChallenge = false;
        }
        else
        {
            m_HasChallenge = true;
        }
        // Mode and BPM are hidden only when both cards are shown during a live challenge.
        if ((m_HasChallenge && m_HasOccupy) && (info.challengeState == ChallengeState.Challenging))
        {
            m_ModeAndBpmObj.SetActive(false);
        }
        else
        {
            m_ModeAndBpmObj.SetActive(true);
        }
        // With neither an occupier nor a challenger, only the can-occupy object is shown.
        if (m_HasChallenge || m_HasOccupy)
        {
            m_CanOccupyObj.gameObject.SetActive(false);
            this.GetSourcePosition();
            switch (info.challengeState)
            {
                case ChallengeState.Challenging:
                case ChallengeState.ChallengeSucceeded:
                case ChallengeState.ChallengeFailed:
                    // When both are present, the occupier card goes to the top slot with the stage
                    // stars, and the challenger card goes to the bottom slot with its own stars
                    // and score.
                    if (m_HasOccupy && m_HasChallenge)
                    {
                        m_FlagImg.gameObject.SetActive(true);
                        // Flag sprite 0 is used when the occupier's group is the main player's
                        // dance group, and sprite 1 otherwise.
                        if (info.occupierIconInfo.groupId == GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId)
                        {
                            m_FlagImg.sprite = m_FlagSprites[0];
                        }
                        else
                        {
                            m_FlagImg.sprite = m_FlagSprites[1];
                        }
                        m_OccupyInfo.gameObject.SetActive(true);
                        m_ChallengeInfo.gameObject.SetActive(true);
                        m_ChallengeInfo.SetScoreObjVisible(true);
                        m_OccupyInfo.gameObject.transform.localPosition = m_TopMid.localPosition;
                        m_ChallengeInfo.gameObject.transform.localPosition = m_BottemMid.localPosition;
                        m_OccupyInfo.Refresh(info.occupierIconInfo, info.stars);
                        m_ChallengeInfo.Refresh(info.challengerIconInfo, info.challengerIconInfo.challengeStar);
                        m_ChallengeInfo.RefreshScore(info.challengerIconInfo.challengeMark);
                    }
                    else if (m_HasOccupy && !m_HasChallenge)
                    {
                        m_FlagImg.gameObject.SetActive(true);
                        if (info.occupierIconInfo.groupId == GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId)
                        {
                            m_FlagImg.sprite = m_FlagSprites[0];
                        }
                        else
                        {
                            m_FlagImg.sprite = m_FlagSprites[1];
                        }
                        m_OccupyInfo.gameObject.SetActive(true);
                        m_OccupyInfo.gameObject.transform.localPosition = m_Mid.localPosition;
                        m_OccupyInfo.Refresh(info.occupierIconInfo, info.stars);
                    }
                    else if (!m_HasOccupy && m_HasChallenge)
                    {
                        // With only a challenger, there is no flag and the challenger card takes
                        // the middle slot.
                        m_FlagImg.gameObject.SetActive(false);
                        m_ChallengeInfo.gameObject.SetActive(true);
                        m_ChallengeInfo.gameObject.transform.localPosition = m_Mid.localPosition;
                        m_ChallengeInfo.Refresh(info.challengerIconInfo, info.challengerIconInfo.challengeStar);
                        m_ChallengeInfo.RefreshScore(info.challengerIconInfo.challengeMark);
                    }
                    // While still challenging, the bob loop starts, and its flag keeps later
                    // refreshes from restarting it. On success or failure, the battle effect is
                    // dropped, the result badge is shown and the bob stops.
                    if ((info.challengeState != ChallengeState.ChallengeSucceeded) && (info.challengeState != ChallengeState.ChallengeFailed))
                    {
                        this.PlayChallengingAnimation();
                        m_ChallengingObj.SetActive(true);
                        break;
                    }
                    MSceneBehaviour.Current.SetGVGBattleEffect(m_StageId - 1, false);
                    this.PlayChallengeResultAnimation(info.challengeState);
                    this.StopChallengingAnimation();
                    break;

                // With no challenge, the occupier, if any, sits in the middle. A challenger alone
                // with state None shows no card.
                case ChallengeState.None:
                    if (info.occupierIconInfo != null)
                    {
                        m_FlagImg.gameObject.SetActive(true);
                        if (info.occupierIconInfo.groupId == GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId)
                        {
                            m_FlagImg.sprite = m_FlagSprites[0];
                        }
                        else
                        {
                            m_FlagImg.sprite = m_FlagSprites[1];
                        }
                        m_OccupyInfo.gameObject.SetActive(true);
                        m_OccupyInfo.gameObject.transform.localPosition = m_Mid.localPosition;
                        m_OccupyInfo.Refresh(info.occupierIconInfo, info.stars);
                        this.StopChallengingAnimation();
                    }
                    break;
            }
        }
        else
        {
            m_CanOccupyObj.gameObject.SetActive(true);
        }
        // Showing the marker comes last, after all children are laid out.
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Maps the mode to a localized tip text. Any mode not listed yields an empty string.
    /// </summary>
    private string GetModeNameByType(EDanceMode danceMode)
    {
        switch (danceMode)
        {
            case EDanceMode.Audition:
                return SystemTips.GetTipsContent("DanceMode_Audition");

            case EDanceMode.Beatup:
                return SystemTips.GetTipsContent("DanceMode_Beatup");

            case EDanceMode.Bubble:
                return SystemTips.GetTipsContent("DanceMode_Bubble");

            case EDanceMode.Karaoke:
                return SystemTips.GetTipsContent("DanceMode_Karaoke");

            case EDanceMode.AuditionReverse:
                return SystemTips.GetTipsContent("DanceMode_AuditionInverse");
        }
        return string.Empty;
    }

    /// <summary>
    /// Badge sprite 1 marks success and sprite 0 anything else. The badge starts at the cards' top
    /// edge and moves 60 units up over one second, then FinishAnimation runs with the same state.
    /// </summary>
    private void PlayChallengeResultAnimation(ChallengeState state)
    {
        if (!m_IsPlayingChallengeResultAnimation)
        {
            m_IsPlayingChallengeResultAnimation = true;
            m_ChallengeResultImg.gameObject.SetActive(true);
            if (state == ChallengeState.ChallengeSucceeded)
            {
                m_ChallengeResultImg.sprite = m_ChallengeResultSprites[1];
                MSceneBehaviour.Current.SetGVGSuccessEffect(m_StageId - 1, true);
            }
            else
            {
                m_ChallengeResultImg.sprite = m_ChallengeResultSprites[0];
            }
            m_ChallengeResultImg.transform.localPosition = m_SourcePosition;
            Vector3 position = new Vector3(m_SourcePosition.x, m_SourcePosition.y + 60f, m_SourcePosition.z);
            TweenPosition.Tween(m_ChallengeResultImg.gameObject, position, true, EaseType.Linear, LoopType.None, 1f, delegate {
                this.FinishAnimation(state);
            });
        }
        else
        {
            // A second result that arrives while the badge is still rising is logged and ignored.
            GlobalFunc.LogError("reiceive success or failed again");
        }
    }

    /// <summary>
    /// The winner's card takes the middle slot: the challenger on success, the occupier on failure.
    /// The badge is hidden and put back at its start point for the next result.
    /// </summary>
    private void FinishAnimation(ChallengeState state)
    {
        m_IsPlayingChallengeResultAnimation = false;
        if (state == ChallengeState.ChallengeSucceeded)
        {
            m_ChallengeInfo.gameObject.transform.localPosition = m_Mid.localPosition;
            m_ChallengeResultImg.gameObject.SetActive(false);
            MSceneBehaviour.Current.SetGVGSuccessEffect(m_StageId - 1, false);
        }
        else
        {
            m_OccupyInfo.gameObject.transform.localPosition = m_Mid.localPosition;
            m_ChallengeResultImg.gameObject.SetActive(false);
        }
        m_ChallengeResultImg.transform.localPosition = m_SourcePosition;
        m_ChallengeInfo.SetScoreObjVisible(false);
    }

    private void PlayChallengingAnimation()
    {
        if (!m_IsPlayingChallengingAnimation)
        {
            this.PlayChallengingAniPhaseOne();
            m_IsPlayingChallengingAnimation = true;
        }
    }

    /// <summary>
    /// Any running tweens on the heads are removed with DestroyImmediate before new tweens are
    /// added. DestroyImmediate takes effect at once, whereas Destroy waits until the end of the
    /// frame.
    /// </summary>
    private void PlayChallengingAniPhaseOne()
    {
        if (m_OccupyHeadObj.GetComponent<TweenPosition>() != null)
        {
            UnityEngine.Object.DestroyImmediate(m_OccupyHeadObj.GetComponent<TweenPosition>());
        }
        if (m_ChellengeHeadObj.GetComponent<TweenPosition>() != null)
        {
            UnityEngine.Object.DestroyImmediate(m_ChellengeHeadObj.GetComponent<TweenPosition>());
        }
        this.PlayAniPhaseOne();
    }

    /// <summary>
    /// The heads move 10 units toward each other over 0.2 seconds, the occupier down and the
    /// challenger up. Only the challenger tween has a finish callback, and because both tweens last
    /// equally long, that callback steps the loop to phase two.
    /// </summary>
    private void PlayAniPhaseOne()
    {
        TweenPosition.Tween(m_OccupyHeadObj, m_OccupyPosition - new Vector3(0f, 10f, 0f), true, EaseType.Linear, LoopType.None, 0.2f, null);
        TweenPosition.Tween(m_ChellengeHeadObj, m_ChellengePosition + new Vector3(0f, 10f, 0f), true, EaseType.Linear, LoopType.None, 0.2f, new TweenFinishCB(this.PlayChallengingAniPhaseTwo));
    }

    private void PlayChallengingAniPhaseTwo()
    {
        if (m_OccupyHeadObj.GetComponent<TweenPosition>() != null)
        {
            UnityEngine.Object.DestroyImmediate(m_OccupyHeadObj.GetComponent<TweenPosition>());
        }
        if (m_ChellengeHeadObj.GetComponent<TweenPosition>() != null)
        {
            UnityEngine.Object.DestroyImmediate(m_ChellengeHeadObj.GetComponent<TweenPosition>());
        }
        this.PlayAniPhaseTwo();
    }

    /// <summary>
    /// The heads return to rest over one second. The challenger's finish callback goes back to
    /// phase one, so the loop runs until StopChallengingAnimation.
    /// </summary>
    private void PlayAniPhaseTwo()
    {
        TweenPosition.Tween(m_OccupyHeadObj, m_OccupyPosition, true, EaseType.Linear, LoopType.None, 1f, null);
        TweenPosition.Tween(m_ChellengeHeadObj, m_ChellengePosition, true, EaseType.Linear, LoopType.None, 1f, new TweenFinishCB(this.PlayChallengingAniPhaseOne));
    }

    /// <summary>
    /// Removes the head tweens and puts both heads back at the positions cached in Start. It does
    /// nothing if the loop was never started.
    /// </summary>
    private void StopChallengingAnimation()
    {
        if (m_IsPlayingChallengingAnimation)
        {
            if (m_OccupyHeadObj.GetComponent<TweenPosition>() != null)
            {
                UnityEngine.Object.Destroy(m_OccupyHeadObj.GetComponent<TweenPosition>());
            }
            if (m_ChellengeHeadObj.GetComponent<TweenPosition>() != null)
            {
                UnityEngine.Object.Destroy(m_ChellengeHeadObj.GetComponent<TweenPosition>());
            }
            // The loop may stop mid-tween with the heads offset by up to 10 units, so their
            // positions are set back explicitly.
            m_OccupyHeadObj.transform.localPosition = m_OccupyPosition;
            m_ChellengeHeadObj.transform.localPosition = m_ChellengePosition;
            m_IsPlayingChallengingAnimation = false;
        }
    }
}
