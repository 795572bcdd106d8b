/*
 * Ranking row that also shows the entry's dance group name, read after the base row has been
 * filled.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankContributeItem : RankBaseItem
{
    [SerializeField]
    private Text m_TxtGroupName;
    public override void RefreshData(RankBaseInfo rankInfo)
    {
        base.RefreshData(rankInfo);

        RankContributeInfo info = rankInfo as RankContributeInfo;
        m_TxtGroupName.text = info.DanceGrounName;
    }
}
