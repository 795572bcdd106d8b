using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// The ranking page of the guild battle rank view: one GBRankItem per group, in the order given.
/// Rows are built when the page is shown, or later on the first switch to it.
/// </summary>
public class GBRankView : MonoBehaviour
{
    public Sprite[] FlagSprites;
    public Sprite[] NumSprites;

    [SerializeField]
    private GBRankItem m_ItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;

    private List<GBRankItem> m_Items = new List<GBRankItem>();
    private List<DanceGroupWarGroupRankingInfo> m_Infos;

    public bool RefreshDone { get; private set; }

    public void InitView(List<DanceGroupWarGroupRankingInfo> infos, bool refreshNow)
    {
        m_Infos = infos;
        RefreshDone = false;
        if (refreshNow)
            RefreshView();
    }

    public void RefreshView()
    {
        int count = m_Infos == null ? 0 : m_Infos.Count;
        for (int i = 0; i < count; ++i)
        {
            if (i >= m_Items.Count)
            {
                GameObject go = Instantiate(m_ItemPrefab.gameObject);
                go.transform.SetParent(m_ItemParent);
                go.transform.localScale = Vector3.one;
                m_Items.Add(go.GetComponent<GBRankItem>());
            }
            m_Items[i].gameObject.SetActive(true);
            m_Items[i].InitItem(m_Infos[i], i + 1);
        }
        for (int i = count; i < m_Items.Count; ++i)
            m_Items[i].gameObject.SetActive(false);
        RefreshDone = true;
    }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
}
