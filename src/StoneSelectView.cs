using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// The gemstone synthesis panel: the chosen gem and, below it, each lower gem it is made from that is made
/// itself, one SynthetizeGemstoneElem each; synthesize sends the counts chosen (jewel id to count).
/// </summary>
public class StoneSelectView : MonoBehaviour
{
    [SerializeField]
    private SynthetizeGemstoneElem[] m_Elems;

    private int m_ItemId;

    /// <summary>
    /// Material id to the count left once the counts chosen are made, shown by every element.
    /// </summary>
    private readonly Dictionary<int, int> m_MaterialNums = new Dictionary<int, int>();

    public void ShowView(int itemId)
    {
        m_ItemId = itemId;
        m_MaterialNums.Clear();
        List<JewelConf> chain = new List<JewelConf>();
        int id = itemId;
        while (id > 0 && chain.Count < m_Elems.Length)
        {
            JewelConf conf = BuildData.Instance.GetJewelConfByItemId(id);
            StoneNode node = BuildData.Instance.GetNodeByItemId(id);
            if (conf == null || node == null || !node.HasNeedItem)
                break;
            chain.Add(conf);
            id = node.needId;
        }
        for (int i = 0; i < m_Elems.Length; ++i)
        {
            m_Elems[i].SetViewVisible(i < chain.Count);
            if (i < chain.Count)
            {
                m_Elems[i].Attach(this);
                m_Elems[i].Init(chain[i]);
            }
        }
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        for (int i = 0; i < m_Elems.Length; ++i)
            m_Elems[i].SetViewVisible(false);
        gameObject.SetActive(false);
    }

    public void OnClickSynthetize()
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        for (int i = 0; i < m_Elems.Length; ++i)
        {
            if (m_Elems[i].gameObject.activeSelf && m_Elems[i].Pair.Value > 0)
                dict[m_Elems[i].Pair.Key] = m_Elems[i].Pair.Value;
        }
        if (dict.Count == 0)
            return;
        SynthesizeJewelReq req = new SynthesizeJewelReq();
        req.id_dict = dict;
        ClientNet.SendMessage(req);
    }

    /// <summary>
    /// An element's count changed: change holds the materials it takes more of (cost) or gives back.
    /// </summary>
    public void OnMaterialChange(Dictionary<int, int> change, bool cost)
    {
        foreach (var pair in change)
        {
            if (!m_MaterialNums.ContainsKey(pair.Key))
                m_MaterialNums[pair.Key] = ItemBagLogic.Instance.GetItemCount(pair.Key);
            m_MaterialNums[pair.Key] += cost ? -pair.Value : pair.Value;
        }
        for (int i = 0; i < m_Elems.Length; ++i)
        {
            if (m_Elems[i].gameObject.activeSelf)
                m_Elems[i].ResetMaterialItemNum(m_MaterialNums);
        }
    }

    // 背包变化后刷新可合成的最大数量
    public void OnUpdateItemNtf()
    {
        for (int i = 0; i < m_Elems.Length; ++i)
        {
            if (m_Elems[i].gameObject.activeSelf)
                m_Elems[i].SetMaxNum();
        }
    }

    public void OnHandleSynthesizeJewelRsp()
    {
        HideView();
        ShowView(m_ItemId);
    }
}
