/*
 * Fills one scroll row for a lucky-treasure record: the date and turn text, the item icon and name
 * parsed from the record's item string, and a list of code entries drawn by m_CodeListView. Code
 * items are destroyed and recreated on each RefreshUI and destroyed on Release. Scrolling stays
 * off until OnClickMore enables it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyCodeMessage : MonoBehaviour, IScrollItem
{
    [SerializeField]
    private Text m_DateTxt;
    [SerializeField]
    private CommonItemBrief m_ItemIcon;
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Transform m_ItemLayout;
    [SerializeField]
    private GameObject m_CodeItem;
    [SerializeField]
    private GameObject m_MoreObj;
    [SerializeField]
    private GameObject m_ScrollRect;
    [SerializeField]
    private CodeListView m_CodeListView;
    [SerializeField]
    private LayoutElement m_LayoutElement;

    /// <summary>
    /// InitItemInfo parses this from the first field of the item string, and RefreshUI then uses it
    /// for the name lookup.
    /// </summary>
    private int itemId;
    private List<CodeItem> m_CodeElems = new List<CodeItem>();
    private List<CodeItem> m_ItemsPool = new List<CodeItem>();

    public void RefreshUI(object info)
    {
        if (info != null)
        {
            Protocols.MyIndianaRecordItem item = info as Protocols.MyIndianaRecordItem;
            if (item != null)
            {
                m_DateTxt.text = SystemTips.GetTipsContent(ETipsCode.LuckTreasure_RecordMsg, item.dtPhase.ToString("yyyy/MM/dd"), item.turn.ToString());
                InitItemInfo(item.item);
                StaticData.ItemStaticData itemData = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(itemId);
                if (itemData != null)
                {
                    m_ItemName.text = itemData.Name;
                }
                ShowItems(item.records);
                // More than 12 records shows the More button. Scrolling is off in both branches
                // until OnClickMore turns it on.
                if (item.records.Count > 12)
                {
                    m_MoreObj.SetActive(true);
                    m_ScrollRect.GetComponent<ScrollRect>().enabled = false;
                }
                else
                {
                    m_ScrollRect.GetComponent<ScrollRect>().enabled = false;
                    m_MoreObj.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Height the scroll list uses for this row, taken from the LayoutElement.
    /// </summary>
    public float GetPreferredLength()
    {
        return m_LayoutElement.preferredHeight;
    }

    public void Release()
    {
        HideRankItems();
    }

    public void OnClickMore()
    {
        m_ScrollRect.GetComponent<ScrollRect>().enabled = true;
        m_MoreObj.SetActive(false);
    }

    /// <summary>
    /// Records whose value is 1 are moved to the front in reverse order. Example: records r0 to r3
    /// with values 0, 1, 0, 1 become r3, r1, r0, r2.
    /// </summary>
    private void ShowItems(List<KeyValuePair<string, int>> records)
    {
        HideRankItems();
        if (records != null)
        {
            List<KeyValuePair<string, int>> tmpRecords = new List<KeyValuePair<string, int>>();
            for (int i = 0; i < records.Count; i++)
            {
                if (records[i].Value == 1)
                { tmpRecords.Insert(0, records[i]); }
                else
                { tmpRecords.Add(records[i]); }
            }

            List<CodeItem> m_Elems = new List<CodeItem>();
            // Creates only as many item objects as the smaller of records.Count and ItemMaxCount,
            // while RefreshData receives the full reordered list.
            for (int i = 0; i < records.Count && i < m_CodeListView.ItemMaxCount; ++i)
            {
                CodeItem item = CreateElems();
                m_CodeElems.Add(item);
                m_Elems.Add(item);
            }
            m_CodeListView.RefreshData(tmpRecords, m_Elems);
        }
    }

    private CodeItem CreateElems()
    {
        CodeItem codeItem = null;
        if (m_ItemsPool.Count > 0)
        {
            codeItem = m_ItemsPool[0];
            m_ItemsPool.RemoveAt(0);
        }
        else
        {
            GameObject tagObj = GameObject.Instantiate(m_CodeItem);
            codeItem = tagObj.GetComponent<CodeItem>();
            Transform tf = tagObj.gameObject.transform;
            tf.SetParent(m_ItemLayout);
            GlobalFunc.InitialTransform(tf);
        }

        return codeItem;
    }

    /// <summary>
    /// Expects comma-separated id, count and left time. Fewer than three fields throws
    /// IndexOutOfRangeException. A failed parse leaves the icon untouched, and itemId then holds
    /// the parsed id, or 0 if the id itself failed.
    /// </summary>
    private void InitItemInfo(string itemInfo)
    {
        string[] tagStr = itemInfo.Split(',');
        int itemCount;
        int itemLeftTime;
        if (int.TryParse(tagStr[0], out itemId)
            && int.TryParse(tagStr[2], out itemLeftTime)
            && int.TryParse(tagStr[1], out itemCount))
        {
            m_ItemIcon.InitItem(new CommonItemInfo { ItemId = itemId, Count = itemCount, LeftTime = itemLeftTime }, true, false);
            m_ItemIcon.SetViewVisible(true);
        }
    }

    /// <summary>
    /// Destroys every code item created by ShowItems and clears the list.
    /// </summary>
    private void HideRankItems()
    {
        for (int i = 0; i < m_CodeElems.Count; ++i)
        {
            Destroy(m_CodeElems[i].gameObject);
        }
        m_CodeElems.Clear();
    }
}
