/*
 * Shows the friendship reward panel for one camp of a drama. ShowRewardView stores the drama and
 * camp ids. InitElemUI then reads the camp status, the drama and camp entries and the friendship
 * level table from DramaLogic, and fills the names, the progress slider and one pooled
 * DramRewardElem per reward tier. While the view is enabled it listens for the claim response,
 * then marks the matching tier as claimed or shows the error text in a tips box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticData;
using Protocols;

public class CampRewardView : UINetBehaviour
{
    [SerializeField]
    private RectTransform m_ElemLayout;

    [SerializeField]
    private GameObject m_DramaRewardElem;

    [SerializeField]
    private Text m_DramaNameText;

    [SerializeField]
    private Text m_CampText;

    [SerializeField]
    private Text m_CampFriendDegreeText;
   
    [SerializeField]
    private Text m_RewardTipTxt;

    [SerializeField]
    Slider m_ValueSlider;

    [SerializeField]
    private Text m_LevelTxt;

    private int m_CampId;

    private int mDramaId;

    private List<DramRewardElem> m_Elems = new List<DramRewardElem>();

    /// <summary>
    /// Reparents the panel under trans with unit scale, keeping the anchored x and y but zeroing z.
    /// </summary>
    public void InitView(Transform trans)
    {
        RectTransform rectTran = transform.GetComponent<RectTransform>();
        rectTran.SetParent(trans);
        rectTran.localScale = Vector3.one;
        Vector3 normalPos = rectTran.anchoredPosition3D;
        normalPos.z = 0;
        rectTran.anchoredPosition3D = normalPos;
    }

    /// <summary>
    /// The ids are stored first because InitElemUI reads them.
    /// </summary>
    public void ShowRewardView(int dramaId, int campId)
    {
        mDramaId = dramaId;
        m_CampId = campId;
        InitElemUI();
        gameObject.SetActive(true);
    }

    void InitElemUI()
    {
        m_RewardTipTxt.text = SystemTips.GetTipsContent(ETipsCode.DramaRewardTips);
        CampData campData = DramaLogic.Instance.GetCampStatusByCampId(m_CampId);
        DramaEntry drama = DramaLogic.Instance.GetDramaEntryByDramaId(mDramaId);
        DramaCampEntry camp = DramaLogic.Instance.GetDramaCampEntryByCampId(m_CampId);
        Dictionary<int, DramaFriendShipLevelEntry> dicDram = DramaLogic.Instance.m_DicFriendShipLevel;

        // If any of the three lookups returns null, the panel hides itself instead of filling.
        if (camp != null && drama != null && campData != null)
        {
            m_CampText.text = camp.Name;
            m_DramaNameText.text = drama.Name;

            if ((null != dicDram))
            {
                // Shows progress toward the first level whose TotalExp exceeds FriendshipValue.
                // Example with TotalExp 100, 300 and 600 at keys 1 to 3 and a count of 4: a value
                // of 150 passes key 1 and stops at key 2, leaving the slider at 0.5 and the text
                // "150/300". A value of 700 passes every key and ends showing "700/600" against
                // the last key.
                for (int i = 0; i < dicDram.Count - 1; i++)
                {
                    if (campData.FriendshipValue >= dicDram[i + 1].TotalExp)
                    {
                        m_ValueSlider.value = campData.FriendshipValue / (float)dicDram[Mathf.Min(i + 2, dicDram.Count - 1)].TotalExp;
                        m_CampFriendDegreeText.text = campData.FriendshipValue + "/" + dicDram[Mathf.Min(i + 2, dicDram.Count - 1)].TotalExp;
                    }
                    else
                    {
                        m_ValueSlider.value = campData.FriendshipValue / (float)dicDram[i + 1].TotalExp;
                        m_CampFriendDegreeText.text = campData.FriendshipValue + "/" + dicDram[i + 1].TotalExp;
                        break;
                    }
                }
            }

            // Each entry's Key becomes the element's degree, the friendship amount sent in its
            // claim request. Value holds the two reward strings.
            List<KeyValuePair<int, KeyValuePair<string, string>>> lvs = camp.GetFriendshipRewardsList();
            DramRewardElem elem = null;
            // All pooled elements are hidden, then the first lvs.Count are shown again. When the
            // pool is too small, new ones are instantiated under m_ElemLayout, so m_Elems.Count is
            // at least lvs.Count afterwards and the indexing below stays in range.
            for (int j = 0; j < m_Elems.Count; j++)
            {
                m_Elems[j].gameObject.SetActive(false);
            }

            if (lvs.Count < m_Elems.Count)
            {
                for (int j = 0; j < lvs.Count; j++)
                {
                    elem = m_Elems[j];
                    m_Elems[j].gameObject.SetActive(true);
                }
            }
            else
            {
                for (int i = 0; i < m_Elems.Count; i++)
                {
                    elem = m_Elems[i];
                    m_Elems[i].gameObject.SetActive(true);
                }

                for (int i = m_Elems.Count; i < lvs.Count; i++)
                {
                    GameObject obj = Instantiate(m_DramaRewardElem);
                    elem = obj.GetComponent<DramRewardElem>();
                    m_Elems.Add(elem);

                    Transform trans = obj.transform;
                    trans.SetParent(m_ElemLayout);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = Vector3.one;
                }
            }

            for (int i = 0; i < lvs.Count; i++)
            {
                // Male players get the pair's Key string; any other sex gets the Value string.
                string rewardStr = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male ? lvs[i].Value.Key : lvs[i].Value.Value;
                // RewardStates may be shorter than the tier list; tiers without a state default to
                // 0.
                if (campData.RewardStates.Count > i)
                {
                    m_Elems[i].InitUI(i + 1, rewardStr, m_CampId, campData.RewardStates[i], lvs[i].Key);
                }
                else
                {
                    m_Elems[i].InitUI(i + 1, rewardStr, m_CampId, 0, lvs[i].Key);
                }
            }
            RefreshBtnStatus(campData.RewardStates);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    //0 未达成 1 可领取 2已领取
    public void RefreshBtnStatus(List<int> btnStatus)
    {
        // Elements past the end of btnStatus, including hidden extras, are reset to state 0.
        for (int i = 0; i < m_Elems.Count;i++ )
        {            
            if(i < btnStatus.Count)
            {
                m_Elems[i].RefreshStatus(btnStatus[i]);
            }
            else
            {
                m_Elems[i].RefreshStatus(0);
            }
        }
    }

    /// <summary>
    /// On success, every element whose m_Degree equals the returned Friendship switches to state 2.
    /// A null body is ignored, and a failure shows tip text looked up by the error code's name.
    /// </summary>
    private void OnHandleCampRewardRsp(Protocols.Protocol netmsg)
    {
        DramaCampRewardRsp rep = netmsg.GetBody() as DramaCampRewardRsp;

        if (rep != null &&  rep.ErrorCode == ProtoErrorCode.SUCCESS)
        {
            for (int i = 0; i < m_Elems.Count; i++)
            {
                if (m_Elems[i].m_Degree == rep.Friendship)
                {
                    m_Elems[i].RefreshStatus(2);
                }
            }
        }

        if (rep != null && rep.ErrorCode != ProtoErrorCode.SUCCESS)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(rep.ErrorCode.ToString()), string.Empty, null), null);
        }
    }

    public void HideRewardView()
    {
        gameObject.SetActive(false);
    }


    #region 继承接口


    /// <summary>
    /// The handler is attached only while the view is enabled, so responses arriving while it is
    /// disabled are not processed here.
    /// </summary>
    protected override void OnDoEnable()
    {        
        AttachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_CAMP_REWARD_RSP, OnHandleCampRewardRsp);
    }
    
    protected override void OnDoDisable()
    {        
        DetachUIMsgProcessor((ushort)ProtoID.CMD_DRAMA_CAMP_REWARD_RSP);
    }
    #endregion
}
