/*
 * Shows the detail page of the total-recharge activity. InitUI fills the header once and creates
 * one ActivityTRechargeElem per tier config. On every call it then refreshes each row from the
 * server status list and may show the near-target pop-up. While enabled, the page listens for the
 * total-recharge state notification and refreshes the rows when it arrives. Shortly after each
 * enable it scrolls to the first claimable or not-yet-reached tier and moves the shared selection
 * frame onto that row.
 */
using Protocols;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TRechargeContent : ActivityDetailBase
{
    [SerializeField] RectTransform m_ElemContainer;
    [SerializeField] ActivityTRechargeElem m_ElemPrefab;

    //header
    [SerializeField] Text m_ActivityDescription;
    [SerializeField] Text m_TimeRange;
    [SerializeField] Text m_TxtCurRecharge;
    [SerializeField] ActivityTRechargeTipBox m_ActivityTRechargeTipBox;
    
    /// <summary>
    /// Rows are stored in the order the tier dictionary was enumerated. Row i is refreshed with
    /// TargetStatus[i], so both must follow the same tier order.
    /// </summary>
    List<ActivityTRechargeElem> m_Elems = new List<ActivityTRechargeElem>();
   
    #region unity methods

    private void OnEnable()
    {
        EventManager.AddL2UEventListener("L2U_PlayerActivityTotalRechargeStateNtf", HandleActivityTotalRechargeStateNtf);
        StartCoroutine(LocateItem());
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_PlayerActivityTotalRechargeStateNtf", HandleActivityTotalRechargeStateNtf);
        // Hides the shared selection frame that LocateItem moved onto a row.
        CommonUI.Instance.HideActivityItemSelected();
    }
    #endregion

    #region public methods

    public void OnRechargeBtnClick()
    {
        UIManager.ShowUISync(EWndID.UI_Recharge);
    }

    public override void InitUI()
    {
        // Rows are built only on the first call. Later calls go straight to the refresh and the
        // pop-up check.
        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            var data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
            m_ActivityDescription.text = data.Description;
            m_TimeRange.text = data.BeginTime + " - " + data.EndTime;

            var dict = ActivityLogic.Instance.GetActivityData().TotalRechargeStaticDataDic;
            foreach (var item in dict)
            {
                GameObject go = GameObject.Instantiate(m_ElemPrefab.gameObject);
                ActivityTRechargeElem elem = go.GetComponent<ActivityTRechargeElem>();
                m_Elems.Add(elem);
                elem.InitUI(item.Value);
                var rTransform = go.transform;
                rTransform.SetParent(m_ElemContainer);
                rTransform.localPosition = Vector3.zero;
                rTransform.localScale = Vector3.one;
            }
        }
        HandleActivityTotalRechargeStateNtf();

        TipBox();
    }

    private void HandleActivityTotalRechargeStateNtf()
    {
       var data = ActivityLogic.Instance.GetActivityData().TotalRechargeData;
        if (data.TargetStatus!=null)
        {
            for (int i = 0; i < data.TargetStatus.Count; ++i)
            {
                // Statuses beyond the number of rows are ignored.
                if (i < m_Elems.Count)
                {
                    m_Elems[i].RefreshUI(data.TargetStatus[i]);
                }
            }
        }
        else
        {
          GlobalFunc.LogError("have not get the TotalRechargeData status");
        }

        // A total above the highest tier is capped in the label. With a highest tier of 5000 and a
        // total of 6000, the label shows "5000+".
        if (data.CurTotalRecharge > data.GetMaxLevelRecharge())
        {
            m_TxtCurRecharge.text = data.GetMaxLevelRecharge() + "+";
        }
        else
        {
            m_TxtCurRecharge.text = data.CurTotalRecharge.ToString();
        }
        
    }

    #endregion

    #region private methods

    private IEnumerator LocateItem()
    {
        // The row positions and sizes are read 0.2 seconds after the page is enabled.
        yield return new WaitForSeconds(0.2f);

        // 调整滚动条位置
        RectTransform m_SelfRect = transform as RectTransform;
        Vector2 m_SelfRectSize = m_SelfRect.sizeDelta;
        RectTransform m_PRect = m_ScrollContent.transform.parent as RectTransform;
        // This is half of the page height plus the viewport height. A page 200 high with a
        // viewport 600 high gives 400.
        float m_OffsetToCenterY = (m_SelfRectSize.y + m_PRect.sizeDelta.y) / 2.0f;
        int targetIndex = -1;
        var data = ActivityLogic.Instance.GetActivityData().TotalRechargeData;
        // The loop stops at the first row that is claimable or whose threshold is at or above the
        // current total. If no row matches, nothing scrolls and nothing is selected.
        for (int i = 0; i < m_Elems.Count; ++i)
        {
            if (m_Elems[i].CanGot())
            {
                targetIndex = i;
                break;
            }

            if (m_Elems[i].m_TotalRechargeConf.TotalRecharge >= data.CurTotalRecharge)
            {
                targetIndex = i;
                break;
            }
        }

        if (targetIndex != -1)
        {
            var m_ItemRect = m_Elems[targetIndex].transform as RectTransform;
            var m_ItemPos = m_ItemRect.anchoredPosition3D;
            var rect = m_ScrollContent.transform as RectTransform;
            var m_Pos = rect.anchoredPosition3D;
            // Continuing the example, a row at y -300 gives 400 + 300 - 40 = 660. With content
            // 1500 high the cap is 1500 - 800 = 700, so 660 stands.
            m_Pos.y = m_OffsetToCenterY + Mathf.Abs(m_ItemPos.y) - 40;
            float maxY = rect.sizeDelta.y - m_OffsetToCenterY * 2;
            if (m_Pos.y > maxY)
            {
                m_Pos.y = maxY;
            }
            rect.anchoredPosition3D = m_Pos;

            CommonUI.Instance.ActivityItemSelected.SetParent(m_Elems[targetIndex].transform);
            CommonUI.Instance.ActivityItemSelected.localScale = Vector3.one;
            CommonUI.Instance.ActivityItemSelected.localPosition = Vector3.zero;
            (CommonUI.Instance.ActivityItemSelected as RectTransform).sizeDelta = new Vector2(512,128);
            CommonUI.Instance.ActivityItemSelected.gameObject.SetActive(true);
            // Placing the frame first among the row's children draws it beneath the row's other
            // children.
            CommonUI.Instance.ActivityItemSelected.transform.SetAsFirstSibling();
        }
    }

    private void TipBox()
    {
        if (!ActivityLogic.Instance.GetActivityData().TotalRechargeTipShow)
        {
            return;
        }

        var dict = ActivityLogic.Instance.GetActivityData().TotalRechargeStaticDataDic;
        // The dictionary's last enumerated key is taken as the tier to aim for.
        List<int> idList = new List<int>(dict.Keys);
        if (idList.Count == 0)
        {
            return;
        }
        var data = dict[idList[idList.Count - 1]];
        var totalRechargeData = ActivityLogic.Instance.GetActivityData().TotalRechargeData;
        int recharge = data.TotalRecharge - totalRechargeData.CurTotalRecharge;

        // The pop-up shows only when the gap is positive and at most 10% of that tier. For a 1000
        // tier, a total of 950 leaves 50 (5%) and shows it; a total of 850 leaves 150 (15%) and
        // does not.
        if (recharge > 0 && (recharge / (float)data.TotalRecharge) <= 0.1f)
        {
            m_ActivityTRechargeTipBox.gameObject.SetActive(true);
            m_ActivityTRechargeTipBox.InitUI(data, recharge);
        }
    }

    #endregion
}
