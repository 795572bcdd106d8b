/*
 * Shows up to three star goals for the current drama stage. Each goal row has a description, a
 * progress counter and a pair of toggles, one in the main view and one in the collapsed view, that
 * mark whether the goal is met. InitDramaStarPanel fills rows 0 to 2 from the stage's three star
 * ids and records each non-zero id. RefreshStarStatus later finds a row by looking up the star id
 * in that record. The show and hide handlers slide the content and swap the two buttons.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticData;
using Protocols;

public class DramaStarPanel : MonoBehaviour
{
    #region UI Members
    [SerializeField]
    private Toggle[] m_StarStatus;
    [SerializeField]
    private GameObject[] m_Estimates;
    [SerializeField]
    private Text[] m_EstimateDesc;
    [SerializeField]
    private Text[] m_TargetTxt;
    //背景框
    [SerializeField]
    private RectTransform m_BGRectt;

    [SerializeField]
    private GameObject m_ContentObj;
    [SerializeField]
    private GameObject m_ShowBtn;
    [SerializeField]
    private GameObject m_HideBtn;
    
    [SerializeField]
    private Toggle[] m_HideStarStatus;

    #endregion

    /// <summary>
    /// Star ids in the order InitStarView recorded them. RefreshStarStatus uses an id's position in
    /// this list as the row index into the UI arrays. Entries are only appended here.
    /// </summary>
    private List<int> starIndex = new List<int>();

    public void InitDramaStarPanel()
    {
        // If the current stage has no entry, no row is touched.
        DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(DramaStageLogic.Instance.mCurDramaStageId);
        if (stageEntry != null)
        {
            // Star1, Star2 and Star3 go to rows 0, 1 and 2 in that order.
            InitStarView(stageEntry.Star1, 0);
            InitStarView(stageEntry.Star2, 1);
            InitStarView(stageEntry.Star3, 2);
        }
    }
    //初始化评价信息
    private void InitStarView(int starId, int index)
    {
        // A star id of 0 means the row has no goal, so it is hidden. The bound is checked only
        // against m_EstimateDesc, so the other per-row arrays need at least as many elements.
        if (starId != 0 && index < m_EstimateDesc.Length)
        {
            DramaStarEntry starEntry = DramaLogic.Instance.GetStarEntryByStarId(starId);
            starIndex.Add(starId);
            m_EstimateDesc[index].text = starEntry.Desc;
            // Progress starts at zero against the goal's Param, e.g. "( 0/3) " with the brackets
            // coloured white by rich-text tags.
            m_TargetTxt[index].text = "<color=white>( </color>" + 0 + "<color=white>/" + starEntry.Param + ") </color>";
            if (starEntry.Type == 5)//无嘴星，直接为达成
            {
                m_StarStatus[index].isOn = true;
                m_HideStarStatus[index].isOn = true;
            }
            else//默认未达成
            {
                m_StarStatus[index].isOn = false;
                m_HideStarStatus[index].isOn = false;
            }
            m_Estimates[index].SetActive(true);
        }
        else
        {
            m_Estimates[index].SetActive(false);
        }
    }
    /// <summary>
    /// A single record changes nothing on this panel. Any other count only logs an error.
    /// </summary>
    public void RefreshBasicMark(List<SyncRoundMarkNtf> roundMarks)
    {
        //drama每回合只有一个纪录
        if (roundMarks.Count == 1)
        {
        }
        else
        {
            GlobalFunc.LogError("DramaStarPanel RefreshBasicMark error  roundMarks.Count:" + roundMarks.Count);
        }
    }
    /// <summary>
    /// 星级状态改变
    /// </summary>
    /// <param name="item"></param>
    public void RefreshStarStatus(StarItemData item)
    {
        // Every recorded row whose id equals item.StarId is updated. A flag other than 0 or 1
        // leaves the toggles as they are but still rewrites the counter, e.g. count 2 and Param 3
        // gives "( 2/3) ".
        DramaStarEntry starEntry = DramaLogic.Instance.GetStarEntryByStarId(item.StarId);
        for (int i = 0; i < starIndex.Count; i++)
        {
            if (starIndex[i] == item.StarId)
            {
                if (item.flag == 0)//未达成
                {
                    m_StarStatus[i].isOn = false;
                    m_HideStarStatus[i].isOn = false;
                }
                else if (item.flag == 1)//已达成
                {
                    m_StarStatus[i].isOn = true;
                    m_HideStarStatus[i].isOn = true;
                }
                m_TargetTxt[i].text = "<color=white>( </color>" + item.count + "<color=white>/" + starEntry.Param + ") </color>";
            }
        }
    }

    public void OnClickShow()
    {
        m_ShowBtn.gameObject.SetActive(false);
        // The hide button appears at once, while the content is still moving back to the origin.
        TweenPosition.Tween(m_ContentObj, new Vector3(0, 0, 0), true, EaseType.Linear, LoopType.None, 0.5f, null);
        m_HideBtn.gameObject.SetActive(true);
    }
    public void OnClickHide()
    {
        // The buttons swap only in the completion callback, so the show button appears after the
        // content has moved to (300, 0, 0).
        TweenPosition.Tween(m_ContentObj, new Vector3(300, 0, 0), true, EaseType.Linear, LoopType.None, 0.5f, delegate
        {
            m_HideBtn.gameObject.SetActive(false);
            m_ShowBtn.gameObject.SetActive(true);
        });
    }
}
