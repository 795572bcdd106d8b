using System.Collections.Generic;
using StaticData;
using UnityEngine;

/// <summary>
/// The handbook's level rewards: every level in order, scrolled to the player's current level.
/// </summary>
public class ManualRewardView : MonoBehaviour
{
    [SerializeField]
    private ManualListView m_ListView;

    public void InitRewardView()
    {
        List<ManulLevelConf> levels = new List<ManulLevelConf>(ManualLogic.Instance.m_DicManualLevelConf.Values);
        levels.Sort((a, b) => a.ManualLevel.CompareTo(b.ManualLevel));
        int top = levels.FindIndex(conf => conf.ManualLevel == ManualLogic.Instance.m_ManualLevel);
        gameObject.SetActive(true);
        m_ListView.RefreshData(levels, top, true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
    }
}
