/*
 * Lets the player pick a new dance group badge. Opening the box collects the DGBadgeTogglElem
 * children, highlights the one that matches the group's current badge and shows the change price
 * from CommonConfig. The arrow buttons slide the badge strip 120 units over half a second. While
 * m_IsMove is set, new slides, closing and sending are blocked, and only the tween's callback
 * clears it. Update shows or hides the arrows each frame from the strip's position and the mask
 * width. Confirming asks yes or no, then sends PlayerChangeDGBadgeReq with the selected badge.
 */
using Protocols;
using UnityEngine;



public class ModifyBadgeBox : MonoBehaviour 
{
    [SerializeField] private RectTransform m_BadgeGroup;
    [SerializeField] private RectTransform m_Mask;
    [SerializeField] private UnityEngine.UI.Text m_BadgePrice;
    [SerializeField] private GameObject m_LefgButton;
    [SerializeField] private GameObject m_RightButton;

    private bool m_IsMove = false;
    private DGBadgeTogglElem m_DGBadgeToggleElem;
    private DGBadgeTogglElem[] m_badgeElems;


	void Start () 
    {
        // The children are collected again in OnShowModifyBadgeBox, so any badges added after
        // Start are picked up when the box opens.
        m_badgeElems = this.GetComponentsInChildren<DGBadgeTogglElem>(); 
	}
    
    /// <summary>
    /// 设置舞团徽章界面
    /// </summary>
    public void OnShowModifyBadgeBox()
    {
        int badgeId = MyDanceGroupData.s_MyDanceGroupData.GetMyDanceGroupBadgeID();
        m_badgeElems = this.GetComponentsInChildren<DGBadgeTogglElem>(); 
        // If CommonConfig is missing, the price shows "0".
        m_BadgePrice.text = MyDanceGroupData.s_MyDanceGroupData.CommonConfig == null? "0" : MyDanceGroupData.s_MyDanceGroupData.CommonConfig.DanceGroupBadgeChangeResourceAmount.ToString();
        for (int i = 0; i < m_badgeElems.Length; i++)
        {
            m_badgeElems[i].ClearBadgeState();
        }

        // If no child matches the current badge id, no badge is highlighted and the previous
        // selection stays.
        for (int i = 0; i < m_badgeElems.Length; i++)
        {
            if (m_badgeElems[i].m_BadgeId == badgeId)
            {
                m_DGBadgeToggleElem = m_badgeElems[i];
                m_DGBadgeToggleElem.SetBadgeState();
            }
        }

    }

    /// <summary>
    /// 左按钮
    /// </summary>
    public void OnLeftBadgeButton()
    {
        if (!m_IsMove)
        {
            // The left button moves the strip 120 units toward negative x, and the right button
            // moves it 120 units toward positive x.
            TweenPosition.Tween(m_BadgeGroup.gameObject, new Vector3(m_BadgeGroup.transform.localPosition.x - 120, m_BadgeGroup.transform.localPosition.y, m_BadgeGroup.transform.localPosition.z), true, EaseType.Linear, LoopType.None, 0.5f, FinishBadgeMove);
            m_IsMove = true;
        }
    }

    /// <summary>
    /// 右按钮
    /// </summary>
    public void OnRightBadgeButton()
    {
        if (!m_IsMove)
        {
            TweenPosition.Tween(m_BadgeGroup.gameObject, new Vector3(m_BadgeGroup.transform.localPosition.x + 120, m_BadgeGroup.transform.localPosition.y, m_BadgeGroup.transform.localPosition.z), true, EaseType.Linear, LoopType.None, 0.5f, FinishBadgeMove);
            m_IsMove = true;
        }
    }

    /// <summary>
    /// 当装备徽章选中时
    /// </summary>
    /// <param name="badgeToggleElem"></param>
    public void OnSelectBadgeButton(DGBadgeTogglElem badgeToggleElem)
    {
        m_DGBadgeToggleElem = badgeToggleElem;
    }

    /// <summary>
    /// 关闭修改舞团徽章界面
    /// </summary>
    public void OnCloseModifyBadge()
    {
        if (!m_IsMove)
        {
            ClearAllBadgesState();
            this.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 确认更改徽章
    /// </summary>
    public void OnAffirmModifyButton()
    {
        CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_WhetherContinueChange"), "", null), OnClickOk, null);
    }

    #region Help Function

    private void ClearAllBadgesState()
    {
        for (int i = 0; i < m_badgeElems.Length; i++)
        {
            m_badgeElems[i].ClearBadgeState();
        }
    }

    public void OnSetDanceGroupBadge(int badgeId)
    {
      
    }

    /// <summary>
    /// 结束时的回调函数
    /// </summary>
    private void FinishBadgeMove()
    {
        m_IsMove = false;
    }

    private void OnClickOk()
    {
        // The slide check is repeated here because the yes/no box can be answered while a slide is
        // running.
        if (!m_IsMove && m_DGBadgeToggleElem != null)
        {
            PlayerChangeDGBadgeReq playerChangeDGBadgeReq = new PlayerChangeDGBadgeReq();
            playerChangeDGBadgeReq.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            // If nothing was ever selected, nothing is sent.
            playerChangeDGBadgeReq.newBadge = m_DGBadgeToggleElem.m_BadgeId;
            ClientNet.SendMessage(playerChangeDGBadgeReq);
            this.gameObject.SetActive(false);
        }
    }
    #endregion


    void Update()
    {
        float containerWidth;
        float maskWidth ;
        float containerCurPosX ;
        containerWidth = m_BadgeGroup.sizeDelta.x;
        maskWidth = m_Mask.sizeDelta.x;
        containerCurPosX = m_BadgeGroup.anchoredPosition3D.x;
        // The right arrow shows once the strip is left of x = -1. The left arrow shows while x is
        // above maskWidth - containerWidth. Example: with a strip 600 wide and a mask 360 wide,
        // the left arrow shows while x > -240.
        m_RightButton.SetActive(containerCurPosX < -1 ? true : false);
        m_LefgButton.SetActive(containerCurPosX > maskWidth - containerWidth ? true : false);
    }

}
