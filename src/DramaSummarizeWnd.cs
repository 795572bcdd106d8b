/*
 * Shows the end-of-stage summary built from a DramaStageEndNtf: the score, one row per star
 * target, a pass or fail title, reward items and the player models. PrepareToShow fills the
 * widgets from the notification. ReadyToShow attaches the shared CommonUI panels to this window's
 * canvas, and AlreadyHide detaches them. While autoClose is set, Update counts down and then
 * leaves the scene with DramaStageLogic.Instance.mContinue set to false. The back button leaves
 * the scene, and the continue button sets mContinue to true before leaving, unless it is blocked
 * by a thew check.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using UnityEngine.UI;
using StaticData;

public class DramaSummarizeWnd : UIWindow {

    [SerializeField] private Text m_SecondsText;
    [SerializeField] private Image m_TitleImg;
    [SerializeField] private Sprite[] m_TitleSprites;
    [SerializeField] private Text m_StageInfo;
    [SerializeField] private Text m_ScoreText;
    [SerializeField] private GameObject[] m_Estimates;
    [SerializeField] private GameObject[] m_GrayStars;
    [SerializeField] private Text[] m_EstimateDesc;
    [SerializeField] private Text[] m_TargetTxt;

    [SerializeField] private GameObject m_RewardView;

    [SerializeField] private GameObject m_PreReward;

    [SerializeField] private RectTransform m_RewardContainer;
    
    [SerializeField] private Text m_TxtFriendShip;
    [SerializeField] private Text m_FailureTxt;
    [SerializeField] private RankModelView m_RankModelView;
    private bool m_HasPass;
    private List<CommonItemBrief> m_RewardList = new List<CommonItemBrief>();
    private int m_StageId;
    private bool autoClose = true;
    /// <summary>
    /// Starting at float.MaxValue keeps the close test in Update false until Start stores the real
    /// time, because MaxValue plus 10 still rounds to MaxValue.
    /// </summary>
    private float m_fAutoTime = float.MaxValue;
    /// <summary>
    /// Length of the auto-close countdown in seconds.
    /// </summary>
    private float m_fStrTime = 10.0f;

    void Start()
    {
        // The countdown start is recorded only here. OnDoEnable turns autoClose back on but does
        // not move this start time.
        m_fAutoTime = Time.time;

        transform.SetAsLastSibling();
    }

    void Update()
    {
        if(!autoClose)
        {
            return;
        }
        // The remaining seconds are truncated to an int. For example, with a start of 5.0 and a
        // current time of 8.7, the text gets 10 - 3.7 = 6.3, shown as 6.
        m_SecondsText.text = SystemTips.GetTipsContent("Drama_AutoCloseAfterSomeSeconds",
                                                        new string[]{((int)(m_fStrTime - (Time.time - m_fAutoTime))).ToString()});

        // After the full m_fStrTime has passed, mContinue is cleared before leaving, so the
        // timeout counts as not continuing.
        if(Time.time >= m_fStrTime + m_fAutoTime)
        {
            DramaStageLogic.Instance.mContinue = false;
            OnLeaveDanceRoom();
        }
    }

    private void OnLeaveDanceRoom()
    {
        SceneLogic.Instance.PlayerLeaveSceneReq(false);
    }

    protected override void PrepareToShow(object uiData)
    {
        // If uiData is not a DramaStageEndNtf, nothing in the window is updated.
        DramaStageEndNtf ntf = uiData as DramaStageEndNtf;
        if(ntf != null)
        {
            if(ntf.is_time_out)
            {
                TipsBoxContent content = new TipsBoxContent(SystemTips.GetTipsContent("SummarizeOverTime"));
                CommonUI.Instance.TipsBox.ShowOKTipsBox(content);
            }

            m_StageId = ntf.StageId;
            DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(ntf.StageId);
            if(stageEntry != null)
            {
                m_StageInfo.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushSucStageTips,
                                                      new string[]{stageEntry.Name});
            }
            
            m_ScoreText.text = ntf.Score.ToString();
            // Every estimate row is hidden first, so only rows that have a matching star entry
            // become visible.
            for(int i = 0; i < m_Estimates.Length; ++i)
            {
                m_Estimates[i].SetActive(false);
            }
            
            // Star i writes to slot i of m_EstimateDesc, m_TargetTxt, m_GrayStars and m_Estimates,
            // so those arrays need at least ntf.Stars.Count slots.
            for(int i = 0; i < ntf.Stars.Count; ++i)
            {
                DramaStarEntry entry = DramaLogic.Instance.GetStarEntryByStarId(ntf.Stars[i].StarId);

				m_EstimateDesc[i].text = entry.Desc;
                // Passing depends only on the first star's flag. The test repeats on every
                // iteration but gives the same answer each time.
                if (ntf.Stars[0].flag != 0)
                {
                    m_HasPass = true;
                }

                if(ntf.Stars[i].flag != 0)
                {
					m_TargetTxt[i].text = SystemTips.GetTipsContent(ETipsCode.Drama_SummarizeTargetSucTip,
                                                                     new string[]{ntf.Stars[i].count.ToString(),
                                                                                  entry.Param.ToString()});
                }
                else
                {
                    m_TargetTxt[i].text = SystemTips.GetTipsContent(ETipsCode.Drama_SummarizeTargetFailTip,
                                                             new string[]{ntf.Stars[i].count.ToString(),
                                                                         entry.Param.ToString()});
                }
				// A gray star marks a target whose flag is 0.
				m_GrayStars[i].SetActive(ntf.Stars[i].flag == 0);
                m_Estimates[i].SetActive(true);
            }

            // m_HasPass is a field that lives across shows. The pass branch clears it after use,
            // so the next notification starts from false.
            if(!m_HasPass)
            {
                m_StageInfo.gameObject.SetActive(false);
                // Title sprite index 0 is the failure title and index 1 is the pass title.
                m_TitleImg.sprite = m_TitleSprites[0];
                m_TitleImg.SetNativeSize();
                m_FailureTxt.text = SystemTips.GetTipsContent(ETipsCode.Drama_SummarizeFailureTip);
                m_FailureTxt.gameObject.SetActive(true);
                m_RewardView.SetActive(false);
            }
            else
            {
                m_HasPass = false;
                m_StageInfo.gameObject.SetActive(true);
                m_TitleImg.sprite = m_TitleSprites[1]; 
                m_TitleImg.SetNativeSize();

                SetRewardView(ntf.Rewards);

                m_FailureTxt.gameObject.SetActive(false);
				m_RewardView.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Removes the friendship resource from the reward list and shows its amount as text, then
    /// builds the remaining items into m_RewardContainer from the m_PreReward template, tracking
    /// them in m_RewardList.
    /// </summary>
    private void SetRewardView(string rewards)
    {
        List<GameItemBase> itemList = RewardItem.CreateAndFill(rewards, rewards).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
        int count = 0;
        for(int i = 0; i < itemList.Count; ++i)
        {
            GameItemBase item = itemList[i];
            // This is an exact type comparison, so a subclass of GameResourceItem is not matched.
            if(item.GetType() == typeof(GameResourceItem))
            {
                GameResourceItem resItem = (GameResourceItem)item;
                // Resource ids 200 to 255 count as friendship. Each match overwrites count, so
                // with several matches the last one wins. After RemoveAt, --i revisits the same
                // index: for [A, R210, B], removal at 1 makes B the new index 1.
                if(resItem.ItemId >= 200 && resItem.ItemId <= 255)
                {
                    count = resItem.ItemCount;
                    itemList.RemoveAt(i);
                    --i;
                }
            }
        }

        if(count > 0)
        {
            m_TxtFriendShip.text = SystemTips.GetTipsContent(ETipsCode.Drama_CampFriendShip, new string[]{count.ToString()});
        }
        m_TxtFriendShip.gameObject.SetActive(count > 0);
        
        GlobalFunc.CheckCreateRewardItem(itemList, m_RewardList, m_PreReward, m_RewardContainer, true);
    }

    protected override void ReadyToShow(object uiData)
    {
        // Each attach or register here has a matching Free or UnRegisterAttach in AlreadyHide, and
        // the two lists must stay paired.
        CommonUI.Instance.ItemDetailView.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.BuffTips.AttachTo(UICanvas.transform, true);
        CommonUI.Instance.OperatePanel.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ClothView.AttachTo(UICanvas.transform, false);
        CommonUI.Instance.PersonalBoard.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.RegisterAttach(UICanvas.transform);
        CommonUI.Instance.ChangeRemarkName.AttachTo(UICanvas.transform, false);

        ESex sex = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex;
        // The models come from DramaStageLogic's current stage id, not from the m_StageId taken
        // from the notification.
        PlayerAttrData playerData = DramaLogic.Instance.GetPlayerClothDataByStageId(DramaStageLogic.Instance.mCurDramaStageId,sex);
        m_RankModelView.ShowModels(playerData, null);

    }

    protected override void AlreadyHide()
    {
        CommonUI.Instance.ItemDetailView.Free();
        CommonUI.Instance.BuffTips.Free();
        CommonUI.Instance.OperatePanel.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ClothView.Free();
        CommonUI.Instance.PersonalBoard.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.WishView.UnRegisterAttach(UICanvas.transform);
        CommonUI.Instance.ChangeRemarkName.Free();

        m_RankModelView.RemoveModels();

    }
    protected override void OnDoEnable()
    {
        // The countdown text is restored by scale rather than by SetActive, mirroring
        // OnClickCamera.
        autoClose = true;
        m_SecondsText.transform.localScale = Vector3.one;
    }

	private void OnClickCamera()
	{
        // Stops the auto-close and hides the countdown text by scaling it to zero.
        autoClose = false;
        m_SecondsText.transform.localScale = Vector3.zero;
	}

    protected override void OnDoDisable()
    {
        // Releases the atlases held by the reward items that SetRewardView created.
        for (int i = 0; i < m_RewardList.Count; ++i)
        {
            m_RewardList[i].ReleaseAtlas();
        }
    }

	public void OnClickBack()
    {
        OnLeaveDanceRoom();
    }

    public void OnClickContinue()
    {
		DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(m_StageId);
		bool isFinish = DramaLogic.Instance.JudgeStageFinishStatus(m_StageId);

        // The thew cost is checked only when the stage counts as finished. Otherwise continuing
        // proceeds without comparing thew.
        if(isFinish && DramaLogic.Instance.m_Thew < stageEntry.ThewCost)
        {
            TipsBoxContent content = new TipsBoxContent(SystemTips.GetTipsContent("DramaStage_Thew_Not_Enough")); 
            CommonUI.Instance.TipsBox.ShowOKTipsBox(content);
        }
        else
        {
            DramaStageLogic.Instance.mContinue = true;
            OnLeaveDanceRoom();
        }
    }
}
