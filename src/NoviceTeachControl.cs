/*
 * Runs the novice tutorial window. When shown, it picks one of four mini-game prefabs by the
 * current dance mode, stores it as m_MatchBase and starts the tutorial at that mode's first dialog
 * step. After that, control goes through the U2U_NoviceTeachStepChange event. Each time
 * NoviceTeachLogic changes step, OnNoviceTeachStepChange reads CurrentStep and shows dialog text,
 * toggles the match view, switches cameras and animations, builds scripted operators and sets
 * GuideData steps. DrawGuide then draws the pointer for that guide step a frame later.
 * OnClickNext, the Update timer after round-over steps and the skip confirmation move the sequence
 * on or end it, and step Max hands control to the login logic.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;

/// <summary>
/// A UIWindow whose own children hold the dialog box, the teacher's name and the skip button. The
/// match view is created at runtime and placed under the same transform.
/// </summary>
public class NoviceTeachControl : UIWindow
{
    /// <summary>
    /// Dialog panel. ShowDialog and HideDialog toggle it, and its visibility decides whether the
    /// match view can be seen alongside the teacher's text.
    /// </summary>
    [SerializeField]
    private GameObject m_Dialog;

    [SerializeField]
    private Text m_DialogTxt;

    [SerializeField]
    private Text m_NameTxt;

    /// <summary>
    /// Four prefabs, one per tutorial mode. ReadyToShow instantiates only the one matching
    /// CurNoviceTeachType and keeps it in m_MatchBase.
    /// </summary>
    [SerializeField]
    private NoviceTeachAudition m_AuditionPrefab;

    [SerializeField]
    private NoviceTeachOsu m_OsuPrefab;

    [SerializeField]
    private NoviceTeachLyric m_LyricPrefab;

    [SerializeField]
    private NoviceTeachBeatup m_BeatupPrefab;

    [SerializeField]
    private RectTransform m_SkipBtn;

	/// <summary>
	/// Time.time when the current Round*_Over step began. Update compares against it to wait two
	/// seconds before moving on.
	/// </summary>
	private float m_StartTime;

    /// <summary>
    /// The instantiated mode view. Many step handlers cast it with `as` to the concrete type for
    /// their mode, so the cast gives null if a step from another mode ever arrives.
    /// </summary>
    private NoviceTeachMatchBase m_MatchBase;

	protected override void OnDoAwake ()
    {
    }

    /// <summary>
    /// Polls every frame, but only acts during the three round-over steps. It calls NextStep again
    /// on each frame after the two-second mark until CurrentStep is no longer one of them.
    /// </summary>
    void Update ()
    {
		if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_Over
		    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_Over
		    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round2_Over) 
		{
			// Example: if Round1_Over began at Time.time 10.0, the first frame with Time.time
			// above 12.0 calls NextStep.
			if (Time.time - m_StartTime > 2f) {
				NoviceTeachLogic.Instance.NextStep();
			}
		}
    }

    /// <summary>
    /// Prepares the scene for the tutorial and creates the mode view before the window is shown.
    /// </summary>
    protected override void ReadyToShow ( object uiData )
    {
        m_NameTxt.text = NoviceTeachLogic.Instance.Teacher.PlayerAttr.AttrData.Name;

        // The main player and the teacher get the tutorial animation set up with opposite flags.
        GamePlayer.MainPlayer.RoleAni.PrepareNoviceTeachAni(false);
        NoviceTeachLogic.Instance.Teacher.RoleAni.PrepareNoviceTeachAni(true);

        NoviceTeachScene.Current.PlayerEnterNoviceTeachScene();

        // go stays null for any dance mode not listed below. In that case no view is created,
        // m_MatchBase stays unset and no first step is requested.
        GameObject go = null;
        switch(NoviceTeachLogic.Instance.CurNoviceTeachType)
        {
            // Both audition variants share the same prefab and the same first dialog step.
            case EDanceMode.Audition:
            case EDanceMode.AuditionReverse:
                go = Instantiate(m_AuditionPrefab.gameObject);

                // m_MatchBase is assigned before NextStep so that the step-change code, which
                // reads m_MatchBase, can find the view.
                m_MatchBase = go.GetComponent<NoviceTeachAudition>();

                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.AuditionDialog0);
                break;

            case EDanceMode.Bubble:
                go = Instantiate(m_OsuPrefab.gameObject);

                m_MatchBase = go.GetComponent<NoviceTeachOsu>();

                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuStartDialog0);
                break;

            case EDanceMode.Karaoke:
                go = Instantiate(m_LyricPrefab.gameObject);

                m_MatchBase = go.GetComponent<NoviceTeachLyric>();

                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.LyrciStartDialog0);
                break;

            case EDanceMode.Beatup:
                go = Instantiate(m_BeatupPrefab.gameObject);

                m_MatchBase = go.GetComponent<NoviceTeachBeatup>();

                NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.BeatupStartDialog0);
                break;
        }

        // Layout runs after NextStep, so whatever visibility the first step set on the view is
        // overridden by the SetActive(false) below. The view stays hidden until a later step turns
        // it on.
        if(null != go)
        {
            // Parented under the window with unit scale, zero local position and zero sizeDelta,
            // so the view's rect takes exactly the extent of its anchors inside the window.
            go.transform.SetParent(this.transform);
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;
            go.GetComponent<RectTransform>().sizeDelta = Vector2.zero;

            go.SetActive(false);

            // In uGUI, earlier siblings render first, so moving the view to index 0 draws it
            // behind the dialog panel and the skip button.
            go.transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Listeners are only live while the window is enabled. Step changes raised while it is
    /// disabled are not handled here.
    /// </summary>
    protected override void OnDoEnable ()
    {
        EventManager.AddU2UEventListener("U2U_NoviceTeachStepChange", OnNoviceTeachStepChange);
        EventManager.AddU2UEventListener("U2U_NoviceTeachHideGuide", HideGuide);
    }

    /// <summary>
    /// Removes the same two listeners added in OnDoEnable so the event manager keeps no handlers on
    /// a disabled window. It also moves the main player back to their usual position.
    /// </summary>
    protected override void OnDoDisable ()
    {
        EventManager.RemoveU2UEventListener("U2U_NoviceTeachStepChange", OnNoviceTeachStepChange);
        EventManager.RemoveU2UEventListener("U2U_NoviceTeachHideGuide", HideGuide);

		GamePlayer.MainPlayer.ResetPlayerPosition();
    }

    /// <summary>
    /// Shows teacher dialog text with the teacher camera. The match view is shown only when
    /// isShowMatch is true, which plain dialog steps leave false.
    /// </summary>
    private void ShowDialog(string str, bool isShowMatch = false)
    {
        NoviceTeachScene.Current.ShowTeacherCamera();

        m_MatchBase.gameObject.SetActive(isShowMatch);

        m_Dialog.SetActive(true);
        m_DialogTxt.text = str;
    }

    private void HideDialog()
    {
        m_Dialog.SetActive(false);
    }

    /// <summary>
    /// Audition only: hides the dialog, shows the view and has it display the given operator's
    /// balls as a static demonstration.
    /// </summary>
    private void ShowImmobileBall(AuditionMatchOperator auOperator)
    {
        HideDialog();

        m_MatchBase.gameObject.SetActive(true);
        (m_MatchBase as NoviceTeachAudition).ShowImmobileBall(auOperator);
    }

	/// <summary>
	/// Builds a long-press Osu operator with fixed start, bad-time and timing values and has the
	/// Osu view show only that operator. It is called when the long-press dialog first appears and
	/// again on retry after the fail dialog.
	/// </summary>
	private void InitOsuLongPress()
    {
        OsuOperatorLongPress operatorUI = new OsuOperatorLongPress();
        operatorUI.InitOperatorBasic(0.0f, OsuMatchOperator.BadTime, Vector2.zero, 0.0f);
        operatorUI.InitLongPress(1.43f, new float[5] { 0.82f, 0.942f, 1.064f, 1.186f, 1.308f });

        (m_MatchBase as NoviceTeachOsu).OnlyShowOsuOperator(operatorUI);
    }

    /// <summary>
    /// Central step handler, raised through U2U_NoviceTeachStepChange. Each case works out the UI
    /// state from CurrentStep alone, so the same step always gives the same screen whatever step
    /// came before.
    /// </summary>
    private void OnNoviceTeachStepChange()
    {
        switch(NoviceTeachLogic.Instance.CurrentStep)
        {
            // Every dialog step of all four modes shares this block: it picks the dialog line
            // index from the step name, then sets music, teacher animation and match visibility.
            case ENoviceTeachStep.AuditionDialog0:
            case ENoviceTeachStep.AuditionDialog1:
            case ENoviceTeachStep.AuditionDialog2:
            case ENoviceTeachStep.AuditionDialog3:
            case ENoviceTeachStep.AuditionDialog4:

			case ENoviceTeachStep.OsuStartDialog0:
			case ENoviceTeachStep.OsuShowOneClickDialog1:
			case ENoviceTeachStep.OsuGoodOneClickDialog2:
			case ENoviceTeachStep.OsuShowMultiClickDialog3:
			case ENoviceTeachStep.OsuGoodMultiClickDialog4:
            case ENoviceTeachStep.OsuShowOneSlideDialog5:
            case ENoviceTeachStep.OsuGoodOneSlideDialog6:
            case ENoviceTeachStep.OsuShowLongPressDialog7:
            case ENoviceTeachStep.OsuFailLongPressDialog8:
            case ENoviceTeachStep.OsuGoodLongPressDialog9:
            case ENoviceTeachStep.OsuEndDialog10:

            case ENoviceTeachStep.LyrciStartDialog0:
            case ENoviceTeachStep.LyricMixClickDialog1:
            case ENoviceTeachStep.LyricLongPressDialog2:
            case ENoviceTeachStep.LyricFailOnePressDialog3:
            case ENoviceTeachStep.LyricGoodMixPressDialog4:
            case ENoviceTeachStep.LyricEndDialog5:

            case ENoviceTeachStep.BeatupStartDialog0:
            case ENoviceTeachStep.BeatupMixClickDialog1:
            case ENoviceTeachStep.BeatupPressDialog2:
            case ENoviceTeachStep.BeatupFailPressDialog3:
            case ENoviceTeachStep.BeatupGoodPressDialog4:
            case ENoviceTeachStep.BeatupEndDialog5:
            {
                // The index is the number at the end of the enum name. For OsuEndDialog10 the last
                // two characters "10" parse to 10. For AuditionDialog3 the last two, "g3", fail,
                // then the last one, "3", gives 3. If both fail, index is left at 0 by TryParse
                // and an error is logged.
                string st = NoviceTeachLogic.Instance.CurrentStep.ToString();
                int index = 0;
                if( !int.TryParse(st.Substring(st.Length - 2, 2), out index) && !int.TryParse(st.Substring(st.Length - 1, 1), out index) )
                {
                    GlobalFunc.LogError("Fail to get index with suffix, not int");
                }
                // Any pointer left over from an action step is removed before the dialog appears.
                HideGuide();
				// Each mode's final dialog resumes the background music that the practice steps
				// pause.
				if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog4
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuEndDialog10
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricEndDialog5
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupEndDialog5)
				{
					BgMusicManager.Instance.ResumeCurMusic();
				}
				// The good animation plays on the last success dialog of each mode. Every other
				// dialog step uses the social animation.
				if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog3
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodLongPressDialog9
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricGoodMixPressDialog4
				    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupGoodPressDialog4) 
				{
					NoviceTeachLogic.Instance.Teacher.RoleAni.ChangePlayerAnimation(AnimationLoader.GetGuideGoodAni());
				}
				else
				{
					NoviceTeachLogic.Instance.Teacher.RoleAni.ChangePlayerAnimation(AnimationLoader.GetGuideSocialAni());
				}

				// Osu "show" dialogs keep the match visible and place one sample operator of the
				// kind being taught, built at time 0 and position zero, next to the text.
				if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuShowOneClickDialog1) 
				{
					ShowDialog(NoviceTeachLogic.Instance.GetDialogStr(index), true);

					OsuOperatorOneClick operatorUI = new OsuOperatorOneClick();
					operatorUI.InitOperatorBasic(0.0f, OsuMatchOperator.BadTime, Vector2.zero, 0.0f);

					(m_MatchBase as NoviceTeachOsu).OnlyShowOsuOperator(operatorUI);
				}
				else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuShowMultiClickDialog3) 
				{
					ShowDialog(NoviceTeachLogic.Instance.GetDialogStr(index), true);

					OsuOperatorMultiClick operatorUI = new OsuOperatorMultiClick();
					operatorUI.InitOperatorBasic(0.0f, OsuMatchOperator.BadTime, Vector2.zero, 0.0f);
					// The multi-click operator gets two extra timing entries, both 0.
					operatorUI.InitMultiClick(new float[]{ 0.0f, 0.0f });

					(m_MatchBase as NoviceTeachOsu).OnlyShowOsuOperator(operatorUI);
				}
                else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuShowOneSlideDialog5)
                {
                    ShowDialog(NoviceTeachLogic.Instance.GetDialogStr(index), true);

                    OsuOperatorOneSlide operatorUI = new OsuOperatorOneSlide();
                    operatorUI.InitOperatorBasic(0.0f, OsuMatchOperator.BadTime, Vector2.zero, 0.0f);

                    (m_MatchBase as NoviceTeachOsu).OnlyShowOsuOperator(operatorUI);
                }
                else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuShowLongPressDialog7)
                {
                    ShowDialog(NoviceTeachLogic.Instance.GetDialogStr(index), true);
                    InitOsuLongPress();
                }
                else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodOneClickDialog2
                    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodMultiClickDialog4
                    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodOneSlideDialog6
                    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuFailLongPressDialog8
                    || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodLongPressDialog9)
				{
					ShowDialog (NoviceTeachLogic.Instance.GetDialogStr (index), true);
                   
                    if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodOneSlideDialog6)
                    {
                        (m_MatchBase as NoviceTeachOsu).ShowOneSlideTween(false);
                    }
                    else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuFailLongPressDialog8
                        || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuGoodLongPressDialog9)
                    {
                        (m_MatchBase as NoviceTeachOsu).ShowLongPressTween(false);
                    }
				}
				else
				{
					// Dialogs with no preview, including every audition, lyric and beatup dialog,
					// hide the match view.
					ShowDialog(NoviceTeachLogic.Instance.GetDialogStr(index));
				}
            }
                break;

            // Round 0 demo: one Left ball shown still, with the guide pointing at the left button.
            case ENoviceTeachStep.Round0_ImmobileBall:
                NoviceTeachScene.Current.ShowPlayerCamera();

                int round = 0;
                List<EAuditionBallType> list = new List<EAuditionBallType>();
                list.Add(EAuditionBallType.Left);

                ShowImmobileBall(new AuditionMatchOperator(round, list, EAuditionType.Normal, null));
                GuideData.Instance.NextStep(EGuideStep.NoviceTeach_ClickLeft);
                ShowGuide();
                break;

            // During ball movement the pointer is removed and nothing else changes.
            case ENoviceTeachStep.Round0_MoveBall:
            case ENoviceTeachStep.Round1_MoveBall:
                HideGuide();
                break;

            // Both rounds' space steps move the guide to the space button.
            case ENoviceTeachStep.Round0_ClickSpace:
            case ENoviceTeachStep.Round1_ClickSpace:
                GuideData.Instance.NextStep(EGuideStep.NoviceTeach_ClickSpace);
                ShowGuide();
                break;

            // Starts the two-second wait that Update checks. The first two rounds play their round
            // win animation chosen by the player's gender, while Round2_Over keeps the current
            // animation.
            case ENoviceTeachStep.Round0_Over:
            case ENoviceTeachStep.Round1_Over:
            case ENoviceTeachStep.Round2_Over:
                HideGuide();

                m_StartTime = Time.time;
                if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round0_Over) 
                {
                    GamePlayer.MainPlayer.RoleAni.ChangePlayerAnimation(AnimationLoader.GetDanceWinAni_Round1(GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy()));
                } 
                else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.Round1_Over) 
                {
                    GamePlayer.MainPlayer.RoleAni.ChangePlayerAnimation(AnimationLoader.GetDanceWinAni_Round2(GamePlayer.MainPlayer.PlayerAttr.AttrData.IsBoy()));
                }
                break;

            // Round 1 demo uses two balls, Left then Up. The guide step is set to ClickLeft again,
            // so the pointer starts on the left button.
            case ENoviceTeachStep.Round1_ImmobileBall:
                NoviceTeachScene.Current.ShowPlayerCamera();

                int round1 = 0;
                List<EAuditionBallType> list1 = new List<EAuditionBallType>();
                list1.Add(EAuditionBallType.Left);
                list1.Add(EAuditionBallType.Up);

                ShowImmobileBall(new AuditionMatchOperator(round1, list1, EAuditionType.Normal, null));
                GuideData.Instance.NextStep(EGuideStep.NoviceTeach_ClickLeft);
                ShowGuide();
                break;

            // Entry to free practice for each mode. It resets the operator area to zero for the
            // audition and lyric views, shows the view and pauses the background music.
            case ENoviceTeachStep.Round2_Start:
            case ENoviceTeachStep.OsuPractice:
            case ENoviceTeachStep.LyricPractice:
            case ENoviceTeachStep.BeatupPractice:
                HideDialog();
                NoviceTeachScene.Current.ShowPlayerCamera();
                if (m_MatchBase is NoviceTeachAudition)
                {
                    (m_MatchBase as NoviceTeachAudition).SetOperatorAreaPos(Vector2.zero);
                }
                else if (m_MatchBase is NoviceTeachLyric)
                {
                    (m_MatchBase as NoviceTeachLyric).SetOperatorAreaPos(Vector2.zero);
                }
                m_MatchBase.gameObject.SetActive(true);

				BgMusicManager.Instance.PauseCurMusic();

                // StartMatch on the scene runs before the view's PrepareData.
                NoviceTeachScene.Current.StartMatch();
                m_MatchBase.PrepareData();
                break;

            // Osu action steps hide the dialog and leave only the basic circle of the current
            // element enabled for input.
            case ENoviceTeachStep.OsuUpdateOneClick:
            case ENoviceTeachStep.OsuUpdateMultiClickFirst:
            case ENoviceTeachStep.OsuUpdateOneSlide:
            case ENoviceTeachStep.OsuUpdateLongPress:
                HideDialog();
                (m_MatchBase as NoviceTeachOsu).OnlyEnableBasicCircle();
                break;

            // The ReachP steps fire when a scripted element reaches its hit point. Each sets the
            // matching guide step and draws the pointer.
            case ENoviceTeachStep.OsuOneClickReachP:
                GuideData.Instance.NextStep(EGuideStep.NTOsu_ClickOneClick);
                ShowGuide();
                break;

            case ENoviceTeachStep.OsuMultiClickReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTOsu_ClickMultiClickFirst);
                ShowGuide();
                break;

            // The second half of the multi-click hides the first pointer and enables only the
            // extra circle. OsuMultiClickReachPSecond then points at it again.
            case ENoviceTeachStep.OsuUpdateMultiClickSecond:
                HideGuide();
                (m_MatchBase as NoviceTeachOsu).OnlyEnableExtraCircle();
                break;

            case ENoviceTeachStep.OsuMultiClickReachPSecond:
                GuideData.Instance.NextStep(EGuideStep.NTOsu_ClickMultiClickSecond);
                ShowGuide();
                break;

            // The slide tween is switched on here and switched off again when
            // OsuGoodOneSlideDialog6 appears.
            case ENoviceTeachStep.OsuOneSlideReachP:
                (m_MatchBase as NoviceTeachOsu).ShowOneSlideTween(true);
                GuideData.Instance.NextStep(EGuideStep.NTOsu_SlideOneSlide);
                ShowGuide();
                break;

            case ENoviceTeachStep.OsuLongPressReachP:
                (m_MatchBase as NoviceTeachOsu).ShowLongPressTween(true);
                GuideData.Instance.NextStep(EGuideStep.NTOsu_PointerDownLongPress);
                ShowGuide();
                break;

            // Each lyric Update step hides the dialog, gives the lyric view a fixed operator
            // string with a flag, and shows the view. The matching ReachP step then draws the
            // guide.
            case ENoviceTeachStep.LyricUpdateOneClickFirst:
                HideDialog();
                (m_MatchBase as NoviceTeachLyric).OnlyShowLyricOperator("1000000020000000", true);
                m_MatchBase.gameObject.SetActive(true);
                break;

            case ENoviceTeachStep.LyricOneClickReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTLyric_OneClickFirst);
                ShowGuide();

            break;

            // These lyric steps only remove the pointer. OnePressSecond has no guide step set
            // here, although DrawGuide can handle NTLyric_OnePressSecond.
            case ENoviceTeachStep.LyricUpdateOneClickSecond:
            case ENoviceTeachStep.LyricOneClickEnd:

            case ENoviceTeachStep.LyricUpdateMixClickSecond:
            case ENoviceTeachStep.LyricUpdateMixClickThird:
            case ENoviceTeachStep.LyricMixClickEnd:

            case ENoviceTeachStep.LyricUpdateOnePressSecond:
                HideGuide();
                break;

            case ENoviceTeachStep.LyricOneClickReachPSecond:
                GuideData.Instance.NextStep(EGuideStep.NTLyric_OneClickSecond);
                ShowGuide();

                break;
            
            case ENoviceTeachStep.LyricUpdateMixClickFirst:
                HideDialog();
                (m_MatchBase as NoviceTeachLyric).OnlyShowLyricOperator("3000030000030000", false);
                m_MatchBase.gameObject.SetActive(true);
                break;

            case ENoviceTeachStep.LyricMixClickReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTLyric_MixClick);
                ShowGuide();

            break;

            case ENoviceTeachStep.LyricUpdateOnePressFirst:
                HideDialog();
                (m_MatchBase as NoviceTeachLyric).OnlyShowLyricOperator("4000009005000009", true);
                m_MatchBase.gameObject.SetActive(true);
                break;

            case ENoviceTeachStep.LyricOnePressReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTLyric_OnePressFirst);
                ShowGuide();

            break;
            
            case ENoviceTeachStep.LyricUpdateMixPress:
                HideDialog();
                (m_MatchBase as NoviceTeachLyric).OnlyShowLyricOperator("0006000000009000", false);
                m_MatchBase.gameObject.SetActive(true);
                break;

            case ENoviceTeachStep.LyricMixPressReachP:
                GuideData.Instance.NextStep(EGuideStep.NTLyric_MixPress);
                ShowGuide();

            break;

            // Beatup steps pass scripted element strings to OnlyShowBeatupOperator, one string per
            // element.
            case ENoviceTeachStep.BeatupUpdateOneClickFirst:
                HideDialog();
                {
                    NoviceTeachBeatup match = m_MatchBase as NoviceTeachBeatup;

                    List<string> stringList = new List<string> { "1,1,0" };
                    match.OnlyShowBeatupOperator(stringList);
                    m_MatchBase.gameObject.SetActive(true);
                }
                break;

            case ENoviceTeachStep.BeatupOneClickReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTBeatup_OneClickFirst);
                ShowGuide();
            break;

            // The second single click uses the entry "3,1,0". The guide for it points at RTBtn,
            // while the first click's guide points at LTBtn.
            case ENoviceTeachStep.BeatupUpdateOneClickSecond:
                HideGuide();
            {
                NoviceTeachBeatup match = m_MatchBase as NoviceTeachBeatup;

                List<string> stringList = new List<string> { "3,1,0" };
                match.OnlyShowBeatupOperator(stringList);
                m_MatchBase.gameObject.SetActive(true);
            }
                break;

            case ENoviceTeachStep.BeatupOneClickReachPSecond:
                GuideData.Instance.NextStep(EGuideStep.NTBeatup_OneClickSecond);
                ShowGuide();

            break;

            // The mix click shows the two single-click entries together. ElementClickNeed is set
            // to 2 to match the two elements, and the guide for this step outlines both LTBtn and
            // RTBtn.
            case ENoviceTeachStep.BeatupUpdateMixClickFirst:
                HideDialog();
                HideGuide();
            {
                NoviceTeachBeatup match = m_MatchBase as NoviceTeachBeatup;

                List<string> stringList = new List<string>{ "1,1,0", "3,1,0" };
                match.OnlyShowBeatupOperator(stringList);
                (m_MatchBase as NoviceTeachBeatup).ElementClickNeed = 2;
                m_MatchBase.gameObject.SetActive(true);
            }
                break;

            case ENoviceTeachStep.BeatupMixClickReachPFirst:
                GuideData.Instance.NextStep(EGuideStep.NTBeatup_MixClickFirst);
                ShowGuide();

            break;

            // Second mix uses a different pair, and its guide outlines LBBtn and RBBtn.
            case ENoviceTeachStep.BeatupUpdateMixClickSecond:
                HideGuide();
            {
                NoviceTeachBeatup match = m_MatchBase as NoviceTeachBeatup;

                List<string> stringList = new List<string> { "2,1,0", "4,1,0" };
                match.OnlyShowBeatupOperator(stringList);
                (m_MatchBase as NoviceTeachBeatup).ElementClickNeed = 2;
                m_MatchBase.gameObject.SetActive(true);
            }
                break;

            case ENoviceTeachStep.BeatupMixClickReachPSecond:
                GuideData.Instance.NextStep(EGuideStep.NTBeatup_MixClickSecond);
                ShowGuide();

            break;

            // The press element string has a fourth field, which the click entries lack. Its guide
            // reuses LTBtn.
            case ENoviceTeachStep.BeatupUpdatePress:
                HideDialog();
                HideGuide();
            {
                NoviceTeachBeatup match = m_MatchBase as NoviceTeachBeatup;

                List<string> stringList = new List<string> { "5,1,0,4" };
                match.OnlyShowBeatupOperator(stringList);
                m_MatchBase.gameObject.SetActive(true);
            }
                break;

            case ENoviceTeachStep.BeatupPressReachP:
                GuideData.Instance.NextStep(EGuideStep.NTBeatup_Press);
                ShowGuide();
            break;

            // The end of the tutorial hands control to the login logic. OnClickNext reaches this
            // step from each mode's final dialog.
            case ENoviceTeachStep.Max:
                LoginLogic.loginLogic.AfterNoviceTeach();
                break;
        }
    }

    /// <summary>
    /// Asks for confirmation first. The tutorial is only left when the player confirms through
    /// QuitMatchConfirm.
    /// </summary>
    public void OnClickSkip()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
            new TipsBoxContent(SystemTips.GetTipsContent("Guide_ConfirmToLeaveTeach")),
            QuitMatchConfirm);
    }

    /// <summary>
    /// Removes any pointer, marks the run as skipped on NoviceTeachLogic and goes straight to the
    /// post-tutorial flow without passing through step Max.
    /// </summary>
    void QuitMatchConfirm()
    {
        HideGuide();
        NoviceTeachLogic.Instance.Skip = true;
        LoginLogic.loginLogic.AfterNoviceTeach();
    }

    /// <summary>
    /// Handler for the dialog's next button. It first sends one-time behaviour reports, then either
    /// sends fail dialogs back to their retry steps, jumps from end dialogs to Max, or moves to the
    /// next step in order.
    /// </summary>
    public void OnClickNext()
    {
        // Each audition dialog sends its behaviour id at most once per role. A PlayerPrefs key of
        // RoleId plus the step name marks it as sent, and only the key's presence is checked, not
        // the stored value.
        if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour))
        {
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog0 
                && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId+"AuditionDialog0"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 43;
                GlobalFunc.SendPlayerBehavious(req);
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog0", 43);
            }
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog1 
                && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog1"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 46;
                GlobalFunc.SendPlayerBehavious(req);
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog1", 46);
            }
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog2
                && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog2"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 47;
                GlobalFunc.SendPlayerBehavious(req);
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog2", 47);
            }
            if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog3
                && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog3"))
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 51;
                GlobalFunc.SendPlayerBehavious(req);
                PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "AuditionDialog3", 51);
            }
        }
        // The Osu retry rebuilds the long-press operator before returning to OsuUpdateLongPress,
        // because that step only hides the dialog and enables the basic circle.
        if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuFailLongPressDialog8)
        {
            InitOsuLongPress();
            NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.OsuUpdateLongPress);
        }
        else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricFailOnePressDialog3)
        {
            NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.LyricUpdateOnePressFirst);
        }
        else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupFailPressDialog3)
        {
            NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.BeatupUpdatePress);
        }
        else if (NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog4
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.OsuEndDialog10
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.LyricEndDialog5
            || NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.BeatupEndDialog5)
        {
            // The id-53 report has no PlayerPrefs key, so it is sent each time AuditionDialog4 is
            // passed while reporting is on.
            if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour) && NoviceTeachLogic.Instance.CurrentStep == ENoviceTeachStep.AuditionDialog4)
            {
                PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                req.behaviourId = 53;
                GlobalFunc.SendPlayerBehavious(req);
            }
            NoviceTeachLogic.Instance.NextStep(ENoviceTeachStep.Max);
        }
        else
        {
            NoviceTeachLogic.Instance.NextStep();
        }
    }

    /// <summary>
    /// Draws the pointer for GuideData's current step. StartCoroutine needs an active, enabled
    /// component, so nothing is drawn while the window is inactive.
    /// </summary>
    public void ShowGuide()
    {
        if(isActiveAndEnabled)
        {
            StartCoroutine(DrawGuide());
        }
    }

    /// <summary>
    /// Frees the shared guide only when it is showing and parented to this window's canvas, which
    /// leaves a guide shown by another UI untouched.
    /// </summary>
    void HideGuide()
    {
        if(CommonUI.Instance.CommonGuide.gameObject.activeSelf
            && CommonUI.Instance.CommonGuide.transform.parent == UICanvas.transform)
        {
            CommonUI.Instance.CommonGuide.Free();
        }
    }

    /// <summary>
    /// Outlines the control that matches GuideData.CurrentStep on this window's canvas. Each branch
    /// casts m_MatchBase to the view type for that guide step.
    /// </summary>
    IEnumerator DrawGuide()
    {
        // Waits one frame, so the button rects and positions are read after the view changes made
        // in the same step handler have been through a frame.
        yield return null;

        if (GuideData.Instance.CurrentStep == EGuideStep.NoviceTeach_ClickLeft)
        {
            NoviceTeachAudition m_Audition = m_MatchBase as NoviceTeachAudition;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Audition.LeftBtn.position, m_Audition.LeftBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NoviceTeach_ClickUp)
        {
            NoviceTeachAudition m_Audition = m_MatchBase as NoviceTeachAudition;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Audition.UpBtn.position, m_Audition.UpBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NoviceTeach_ClickSpace)
        {
            NoviceTeachAudition m_Audition = m_MatchBase as NoviceTeachAudition;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[] { new GuidePosData(m_Audition.SpaceBtn.position, m_Audition.SpaceBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTOsu_ClickOneClick
                 || GuideData.Instance.CurrentStep == EGuideStep.NTOsu_ClickMultiClickFirst
                 || GuideData.Instance.CurrentStep == EGuideStep.NTOsu_ClickMultiClickSecond
                 || GuideData.Instance.CurrentStep == EGuideStep.NTOsu_SlideOneSlide
                 || GuideData.Instance.CurrentStep == EGuideStep.NTOsu_PointerDownLongPress)
        {
            NoviceTeachOsu m_Osu = m_MatchBase as NoviceTeachOsu;

            // All five Osu guide steps outline the BasicBall of the Osu view's current element,
            // even for the second multi-click circle.
            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{new GuidePosData(m_Osu.CurOsuElement.BasicBall.position, m_Osu.CurOsuElement.BasicBall.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTLyric_OneClickFirst
                 || GuideData.Instance.CurrentStep == EGuideStep.NTLyric_OnePressFirst)
        {
            NoviceTeachLyric m_Lyric = m_MatchBase as NoviceTeachLyric;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Lyric.LeftBtn.position, m_Lyric.LeftBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTLyric_OneClickSecond
                 || GuideData.Instance.CurrentStep == EGuideStep.NTLyric_OnePressSecond)
        {
            NoviceTeachLyric m_Lyric = m_MatchBase as NoviceTeachLyric;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Lyric.RightBtn.position, m_Lyric.RightBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTLyric_MixClick
                 || GuideData.Instance.CurrentStep == EGuideStep.NTLyric_MixPress)
        {
            NoviceTeachLyric m_Lyric = m_MatchBase as NoviceTeachLyric;

            // Mixed lyric steps pass two rects, so the guide highlights the left and right buttons
            // at the same time.
            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Lyric.LeftBtn.position, m_Lyric.LeftBtn.rect),
                                                                                         new GuidePosData(m_Lyric.RightBtn.position, m_Lyric.RightBtn.rect) }, true);
        }

        else if (GuideData.Instance.CurrentStep == EGuideStep.NTBeatup_OneClickFirst
                 || GuideData.Instance.CurrentStep == EGuideStep.NTBeatup_Press)
        {
            NoviceTeachBeatup m_Beatup = m_MatchBase as NoviceTeachBeatup;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Beatup.LTBtn.position, m_Beatup.LTBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTBeatup_OneClickSecond)
        {
            NoviceTeachBeatup m_Beatup = m_MatchBase as NoviceTeachBeatup;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Beatup.RTBtn.position, m_Beatup.RTBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTBeatup_MixClickFirst)
        {
            NoviceTeachBeatup m_Beatup = m_MatchBase as NoviceTeachBeatup;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Beatup.LTBtn.position, m_Beatup.LTBtn.rect),
                                                                                         new GuidePosData(m_Beatup.RTBtn.position, m_Beatup.RTBtn.rect) }, true);
        }
        else if (GuideData.Instance.CurrentStep == EGuideStep.NTBeatup_MixClickSecond)
        {
            NoviceTeachBeatup m_Beatup = m_MatchBase as NoviceTeachBeatup;

            CommonUI.Instance.CommonGuide.ShowUI(UICanvas.transform, new GuidePosData[]{ new GuidePosData(m_Beatup.LBBtn.position, m_Beatup.LBBtn.rect),
                                                                                         new GuidePosData(m_Beatup.RBBtn.position, m_Beatup.RBBtn.rect) }, true);
        }
    }
}
