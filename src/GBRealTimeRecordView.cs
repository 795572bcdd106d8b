using System.Collections.Generic;
using Protocols;
using UnityEngine;

/// <summary>
/// The live record page of the guild battle rank view: one GBRealTimeRecordItem per challenge, in
/// the order given.
/// Rows are built when the page is shown, or later on the first switch to it.
/// </summary>
public class GBRealTimeRecordView : MonoBehaviour
{
    public Sprite[] FlagSprites;
    // 战斗结果文字的四种格式
    public string[] Tips;
    public GBRecordDetail RecordDetailView;

    [SerializeField]
    private GBRealTimeRecordItem m_ItemPrefab;
    [SerializeField]
    private Transform m_ItemParent;

    private List<GBRealTimeRecordItem> m_Items = new List<GBRealTimeRecordItem>();
    private List<ChallengeRecord> m_Infos;

    public bool RefreshDone { get; private set; }

    public void InitView(List<ChallengeRecord> infos, bool refreshNow)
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
                m_Items.Add(go.GetComponent<GBRealTimeRecordItem>());
            }
            m_Items[i].gameObject.SetActive(true);
            m_Items[i].InitItem(m_Infos[i]);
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
