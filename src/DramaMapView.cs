using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// The stage map of a drama camp: one stage item per stage of the camp (a boss item for dance
/// stages), each showing its state; a stage clicked opens the stage view.
/// </summary>
public class DramaMapView : MonoBehaviour
{
    [SerializeField]
    private StageNormalItem m_NormalItemPrefab;
    [SerializeField]
    private StageBossItem m_BossItemPrefab;
    [SerializeField]
    private Transform m_StageParent;
    [SerializeField]
    private DramaStageView m_StageView;
    [SerializeField]
    private MoppingUpControl m_MoppingUpCtrl;

    private List<StageBaseItem> m_Items = new List<StageBaseItem>();
    private int m_CampId;

    private void OnEnable()
    {
        EventManager.AddU2UEventListener<int>("U2U_Drama_ClickStage", ShowStage);
    }

    private void OnDisable()
    {
        EventManager.RemoveU2UEventListener<int>("U2U_Drama_ClickStage", ShowStage);
    }

    public void ShowMapView(int dramaId, int campId)
    {
        m_CampId = campId;
        for (int i = 0; i < m_Items.Count; ++i)
            Destroy(m_Items[i].gameObject);
        m_Items.Clear();
        List<Protocols.StageDataInfo> reached = DramaLogic.Instance.GetStageInfoListByCampId(campId);
        foreach (DramaStageEntry entry in DramaLogic.Instance.GetStageEntryListByCampId(campId))
        {
            StageBaseItem prefab = (EDramaStageType)entry.Type == EDramaStageType.Dance ? m_BossItemPrefab : m_NormalItemPrefab;
            GameObject go = Instantiate(prefab.gameObject);
            go.transform.SetParent(m_StageParent);
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            StageBaseItem item = go.GetComponent<StageBaseItem>();
            item.InitStage(entry);
            // A stage not reached yet has no progress: it stays grey.
            Protocols.StageDataInfo info = reached.Find(r => r.StageId == entry.Id);
            if (info != null)
                item.RefreshStage(info);
            m_Items.Add(item);
        }
        gameObject.SetActive(true);
    }

    public void HideMapView()
    {
        m_StageView.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Opens the camp's current stage.
    /// </summary>
    public void DramaContinue()
    {
        Protocols.CampData campData = DramaLogic.Instance.GetCampStatusByCampId(m_CampId);
        if (campData != null && campData.CurrentStageId > 0)
            ShowStage(campData.CurrentStageId);
    }

    public void RushContinue(int stageId)
    {
        ShowStage(stageId);
        m_StageView.OnClickOpenRush();
    }

    private void ShowStage(int stageId)
    {
        DramaLogic.Instance.m_CurStageId = stageId;
        m_StageView.ShowView(stageId, m_MoppingUpCtrl);
    }
}
