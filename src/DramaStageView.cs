/*
 * Stage detail panel. ShowView hides the given MoppingUpControl's view and stores the stage id. It
 * then fills the panel from the static stage, boss, star and quest config and from the player's
 * StageDataInfo: score, earned stars, boss model, name, BPM, dance mode, difficulty icons, energy
 * cost, star requirements and rewards. The buttons use the stored id to enter the stage, open a
 * stage ranking that is created lazily beside this panel, or hand the stage to MoppingUpControl's
 * sweep UI. InitView parents the panel and stretches it over a given transform.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

/// <summary>
/// 副本选择界面
/// </summary>

public class DramaStageView : MonoBehaviour {

    [SerializeField]
    RankModelView m_RankModelView;

    [SerializeField]
    Text m_NameText;

    [SerializeField]
    GameObject[] m_LevelStars;

    [SerializeField]
    Text m_ScoreText;

    [SerializeField]
    Text m_StageText;

    [SerializeField]
    GameObject[] m_Difficults;

    [SerializeField]
    GBossRandomMusic m_DramaRandomMusic;

    [SerializeField]
    Text m_DanceModeText;

    [SerializeField]
    Text m_EnergyCostingText;

    [SerializeField]
    Text[] m_StarDemands;

    [SerializeField]
    DramaRewardInfoView m_DramaRewardInfoView;

    [SerializeField]
    Button m_BtnRush;

    [SerializeField]
    Text m_BpmText;

    [SerializeField]
    Image[] m_StarStatus;

    [SerializeField]
    Sprite[] m_StarSprites;

    int m_StageId;

    MoppingUpControl m_MoppingUpCtrl;

    [SerializeField]
    GameObject m_StageRankPreb;

    DramaStageRankView m_StageRankView;
    /// <summary>
    /// Created on first access from m_StageRankPreb as a sibling of this panel, at zero position
    /// with zero sizeDelta and unit scale; later calls reuse it.
    /// </summary>
    DramaStageRankView DramaStageRankView
    {
        get
        {
            if (m_StageRankView == null)
            {
                GameObject itemView = Instantiate(m_StageRankPreb.gameObject);
                itemView.transform.SetParent(this.transform.parent);
                itemView.transform.localPosition = Vector3.zero;
                itemView.transform.localScale = Vector3.one;
                RectTransform trans = itemView.GetComponent<RectTransform>();
                trans.anchoredPosition3D = Vector3.zero;
                trans.sizeDelta = Vector2.zero;
                m_StageRankView = itemView.GetComponent<DramaStageRankView>();

            }
            return m_StageRankView;

        }
    }

	[SerializeField]
	GameObject m_UnCompleted;

    /// <summary>
    /// Anchors 0 to 1 with zero offsets make the panel fill the new parent; z is zeroed and scale
    /// set to 1 so the parent's values apply.
    /// </summary>
    public void InitView(Transform trans)
    {
        RectTransform viewTrans = GetComponent<RectTransform>();
        viewTrans.SetParent(trans);
        viewTrans.localScale = Vector3.one;
        Vector3 localPos = viewTrans.anchoredPosition3D;
        localPos.z = 0;
        viewTrans.anchoredPosition3D = localPos;
        viewTrans.anchorMin = Vector2.zero;
        viewTrans.anchorMax = Vector2.one;
        viewTrans.offsetMax = Vector2.zero;
        viewTrans.offsetMin = Vector2.zero;

    }
    public void ShowView(int stageId, MoppingUpControl ctrl)
    {
        // Becomes the 1-based position of this stage in its camp's list, which is shown in the
        // stage label.
        int index = 0;
        m_StageId = stageId;
        m_MoppingUpCtrl = ctrl;
        m_MoppingUpCtrl.SetViewVisible(false);
        this.gameObject.SetActive(true);

        StaticData.DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(stageId);
        StaticData.DramaBossConf bossConf = DramaLogic.Instance.GetDramaBossConfByBossId(stageEntry.BossID);

        Protocols.StageDataInfo stageInfo = DramaLogic.Instance.GetStageInfoByStageId(m_StageId);

        List<StaticData.DramaStageEntry> stageList = DramaLogic.Instance.GetStageEntryListByCampId(stageEntry.CampId);

        // All stars are shown, then hidden from the end down to the earned count. Example: 3 stars
        // with Star = 1 run i = 3 and 2, hiding [2] and [1] and keeping [0]. Without stage info,
        // every star is hidden and the score is cleared.
        if (stageInfo != null)
        {
            for (int i = 0; i < m_LevelStars.Length; i++)
            {
                m_LevelStars[i].SetActive(true);
            }
            m_ScoreText.text = stageInfo.Score.ToString();

            for (int i = m_LevelStars.Length; i > stageInfo.Star; i--)
            {
                m_LevelStars[i - 1].SetActive(false);
            }
        }
        else
        {
            m_ScoreText.text = string.Empty;
            for (int i = m_LevelStars.Length; i > 0; i--)
            {
                m_LevelStars[i - 1].SetActive(false);
            }
        }

        if (stageEntry != null)
        {
            for (int i = 0; i < stageList.Count; i++)
            {
                if (stageList[i].Id == stageEntry.Id)
                {
                    index = i + 1;
                }
            }

            // The boss look is built on a fresh PlayerAttrData from BossAttr, with the boss name
            // and male sex.
            PlayerAttrData attrData = new PlayerAttrData();
            attrData.Merge(bossConf.BossAttr);
            attrData.Name = bossConf.BossName;
            attrData.Sex = ESex.Male;

            m_RankModelView.ShowModels(attrData, null);
            m_DramaRandomMusic.SetMusicDifficulty(stageEntry.Difficulty);
            m_NameText.text = stageEntry.Name;
            // Example: the third stage of the camp gives "Lvl：" + boss name + "-3".
            m_StageText.text = "Lvl：" + bossConf.BossName + "-" + index;
            m_BpmText.text = SystemTips.GetTipsContent(ETipsCode.Drama_SuitableBPM, stageEntry.BPM.ToString());
            RefreshDanceMod((EDanceMode)stageEntry.DanceMode, (EDifficulty)stageEntry.Difficulty);
            m_EnergyCostingText.text = "X" + stageEntry.ThewCost.ToString();
            SetStarDemands(stageEntry);
            SetRewardView(stageEntry.Quest, stageEntry);
        }
    }

    /// <summary>
    /// Fills three requirement texts and three star slots. Each slot shows empty or complete from
    /// the player's stage record, and m_UnCompleted is shown when no star has been earned.
    /// </summary>
    void SetStarDemands(StaticData.DramaStageEntry entry)
    {

        // A star id of 0 or less leaves that slot's previous text.
        InitStarView(entry.Star1, 0);
        InitStarView(entry.Star2, 1);
        InitStarView(entry.Star3, 2);

        // All slots are reset to empty first. With Star above 0 and no StarsData, the first Star
        // slots become complete, so Star = 2 marks slots 0 and 1. Otherwise each StarsData entry
        // with flag 1 marks its own slot.
        if (DramaLogic.Instance.GetStageInfoByStageId(m_StageId) != null)
        {
            Protocols.StageDataInfo info = DramaLogic.Instance.GetStageInfoByStageId(m_StageId);

            for (int i = 0; i < m_StarStatus.Length; i++)
            {
                m_StarStatus[i].sprite = m_StarSprites[(int)StarType.ST_EMPTY];
            }
            if (info.Star > 0 && info.StarsData.Count == 0)
            {
                for (int i = 0; i < info.Star; i++)
                {
                    m_StarStatus[i].sprite = m_StarSprites[(int)StarType.ST_COMPLETE];
                }
            }
            else if (info.StarsData.Count != 0)
            {
                for (int i = 0; i < info.StarsData.Count; i++)
                {
                    if (info.StarsData[i].flag == 1)
                    {
                        m_StarStatus[i].sprite = m_StarSprites[(int)StarType.ST_COMPLETE];
                    }
                }
            }

			// Star of 0 or below clears the slots again and shows m_UnCompleted.
			if (info.Star <= 0) {
				for (int i = 0; i < info.StarsData.Count; i++) 
				{
					m_StarStatus [i].sprite = m_StarSprites [(int)StarType.ST_EMPTY];
				}
				m_UnCompleted.SetActive (true);
			} else {
				m_UnCompleted.SetActive (false);
			}

        }
		else
        {
            // With no record, the first three slots are empty and the stage shows as uncompleted.
            for (int i = 0; i < 3; i++)
            {
                m_StarStatus[i].sprite = m_StarSprites[(int)StarType.ST_EMPTY];
            }
			m_UnCompleted.SetActive (true);
        }
    }

    void InitStarView(int starId, int index)
    {
        // Skipped for star id 0 or less, or when the slot index is past the text array.
        if (starId > 0 && index < m_StarDemands.Length)
        {
            StaticData.DramaStarEntry entry = DramaLogic.Instance.GetStarEntryByStarId(starId);
            if (entry != null)
            {
                m_StarDemands[index].text = entry.Desc;
            }
        }
    }

    /// <summary>
    /// The mode text uses tip key "DanceMode_" plus the enum name. The first (int)difficulty icons
    /// are shown, so difficulty 2 shows icons 0 and 1.
    /// </summary>
    void RefreshDanceMod(EDanceMode mode, EDifficulty difficulty)
    {
        m_DanceModeText.text = SystemTips.GetTipsContent("DanceMode_" + mode.ToString());
        for (int i = 0; i < m_Difficults.Length; i++)
        {
            m_Difficults[i].SetActive(i < (int)difficulty);
        }
    }

    void SetRewardView(int questId, StaticData.DramaStageEntry info)
    {
        StaticData.DramaQuestEntry entry = DramaQuestLogic.Instance.GetTemplateById(questId);
        if (entry != null)
        {
            // Called with hasRush false, so the friendship line shows the stage's min–max range.
            // Nothing is updated when the quest is not found.
            m_DramaRewardInfoView.RefreshRewardView(entry.Drop, info.FriendshipMin, info.FriendshipMax, false);
        }
    }

    public void OnClickOpenRush()
    {
        // Works only after ShowView has supplied a control. It opens the sweep UI for this stage,
        // then closes the panel.
        if (m_MoppingUpCtrl != null)
        {
            m_MoppingUpCtrl.InitBossUI(m_StageId);
            OnCloseBtn();
        }
    }

    public void OnClickFight()
    {
        // Only sends the enter request; the panel is not changed here.
        DramaLogic.Instance.EnterStageReq(m_StageId);
    }

    public void OnLookRankList()
    {
        // The first call creates the ranking view through the lazy property.
        DramaStageRankView.ShowRankView(m_StageId);
    }

    public void OnCloseBtn()
    {
        // Removes the boss models before hiding so they are rebuilt on the next ShowView.
        m_RankModelView.RemoveModels();
        this.gameObject.SetActive(false);
    }
}
