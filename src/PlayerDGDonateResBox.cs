/*
 * Shows the items that can be donated to the player's dance group, for either resources or
 * etiquette, and sends the chosen donation. ShowDonateBox maps item ids to per-item amounts from
 * the group data, then reuses, creates or destroys row elements to match. RefreshGetDGRes totals
 * the amounts times the counts chosen in the rows. OnAffirmDonateRes collects each row's count and
 * sends the request for the remembered donation type.
 */
using Protocols;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerDGDonateResBox : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ItemPreb;
    [SerializeField]
    private Text m_GetDGResouce;
    [SerializeField]
    private Transform m_Layout;
    [SerializeField]
    private Text m_DonateTypeText;

    /// <summary>
    /// Kept so that confirming and refreshing use the same type the box was opened with.
    /// </summary>
    private EDonateType m_DonateType;
    /// <summary>
    /// Rows are kept across openings and reused by index.
    /// </summary>
    private List<DonateElem> m_DonateElemList = new List<DonateElem>();

    /// <summary>
    /// 捐赠获得舞团资源
    /// </summary>
    /// <param name="type">捐赠物资or礼节</param>
    public void ShowDonateBox(EDonateType type = EDonateType.Resource)
    {
        m_DonateType = type;

        // Keyed by item id, so a repeated id in the group data makes Add throw.
        Dictionary<int, int> donateItemDic = new Dictionary<int, int>();
        int donateItemCount = 0;
        if (type == EDonateType.Resource)
        {
            donateItemCount = MyDanceGroupData.s_MyDanceGroupData.DonateResourceExchangeItemSet.Count;
            for (int i = 0; i < donateItemCount;i++ )
            {
                DanceGroupDonateResourceExchangeItemBody tempMsgBody = MyDanceGroupData.s_MyDanceGroupData.DonateResourceExchangeItemSet[i];
                donateItemDic.Add(tempMsgBody.ItemTemplateId, tempMsgBody.ExchangeGroupResourceAmount);
            }
        }
        else if (type == EDonateType.Etiquette)
        {
            donateItemCount = MyDanceGroupData.s_MyDanceGroupData.DanceGroupEtiquetteItems.Count;
            for (int i = 0; i < donateItemCount; i++)
            {
                DanceGroupEtiquetteItem tempMsgBody = MyDanceGroupData.s_MyDanceGroupData.DanceGroupEtiquetteItems[i];
                donateItemDic.Add(tempMsgBody.Id, tempMsgBody.Etiquette);
            }
        }

        // Removes surplus rows from the end. For example, 5 old rows and 3 items remove indexes 4
        // and then 3.
        for (int i = m_DonateElemList.Count - 1; i >= donateItemDic.Count; i--)
        {
            Destroy(m_DonateElemList[i].gameObject);
            m_DonateElemList.RemoveAt(i);
        }

        // With nothing to donate, the method returns after the old elements are removed, without a refresh.
        if (donateItemDic.Count <= 0)
        {
            return;
        }

        List<int> keys = new List<int>(donateItemDic.Keys);
        for (int i = 0; i < keys.Count; i++ )
        {
            DonateElem donateElem = null;
            // Existing rows are reused first, and new ones are created only past the current row
            // count.
            if(i < m_DonateElemList.Count)
            {
                donateElem = m_DonateElemList[i];
            }
            else
            {
                GameObject tempObj = GameObject.Instantiate(m_ItemPreb);
                tempObj.transform.SetParent(m_Layout);
                if(tempObj.GetComponent<RectTransform>() != null)
                {
                    // The transform is reset after parenting so the new row fits the layout.
                    GlobalFunc.InitialRectTransform(tempObj.GetComponent<RectTransform>());
                }
                donateElem = tempObj.GetComponent<DonateElem>();
                // Each new row gets a reference back to this box.
                donateElem.SetParent(this);
                m_DonateElemList.Add(donateElem);
            }
            donateElem.Init(keys[i], donateItemDic[keys[i]]);
        }
        RefreshGetDGRes();
    }

    public void OnAffirmDonateRes()
    {
        int sumCount = 0;
        Dictionary<int, int> donateItems = new Dictionary<int, int>();
        for (int i = 0; i < m_DonateElemList.Count; i++ )
        {
            donateItems.Add(m_DonateElemList[i].ItemId, m_DonateElemList[i].CurDonateItemCount);
            sumCount += m_DonateElemList[i].CurDonateItemCount;
        }
        // A total of zero shows a tip and sends nothing.
        if(sumCount <= 0)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("DG_InvalidDonatedItem"), string.Empty));
            return;
        }

        // No request is sent for a type other than Resource or Etiquette.
        if(m_DonateType == EDonateType.Resource)
        {
            PlayerDonateDGResourceReq reqMsg = new PlayerDonateDGResourceReq();
            reqMsg.GroupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            reqMsg.dictItemCount = donateItems;
            ClientNet.SendMessage(reqMsg);
        }
        else if(m_DonateType == EDonateType.Etiquette)
        {
            DanceGroupDonateEtiquetteReq reqMsg = new DanceGroupDonateEtiquetteReq();
            reqMsg.groupId = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            reqMsg.items = donateItems;
            ClientNet.SendMessage(reqMsg);
        }
    }

    /// <summary>
    /// 取消按钮事件
    /// </summary>
    public void OnCancelDonate()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// 刷新界面数据
    /// </summary>
    public void RefreshGetDGRes()
    {
        int sumGetGroupRes = 0;
        int donateElemCount = m_DonateElemList.Count;
        for (int i = 0; i < donateElemCount; i++ )
        {
            // Adds the per-item amount times the chosen count for each row. For example, 10 × 3 +
            // 5 × 2 gives 40, shown as "X40".
            sumGetGroupRes +=  m_DonateElemList[i].DonateResQuantity * m_DonateElemList[i].CurDonateItemCount;
        }
        if (m_DonateType == EDonateType.Resource)
        {
            m_DonateTypeText.text = SystemTips.GetTipsContent("Guild_Resources");
        }
        else if (m_DonateType == EDonateType.Etiquette)
        {
            m_DonateTypeText.text = SystemTips.GetTipsContent("Guild_Etiquette");
        }
        m_GetDGResouce.text = "X" + sumGetGroupRes;
    }

}
