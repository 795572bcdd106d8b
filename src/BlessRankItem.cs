/*
 * Fills one wedding ranking row. The base class fills the shared couple fields, then the ceremony
 * time is shown as two-digit year, month and day, and the key value as the blessing value.
 */
using Protocols;
using UnityEngine.UI;

public class BlessRankItem : RankCoupleItem
{
    [UnityEngine.SerializeField]
    Text m_CeremonyTimeText;

    [UnityEngine.SerializeField]
    Text m_BlessValueText;

    /// <summary>
    /// 刷新数据
    /// </summary>
    /// <param name="rankInfo"></param>
    public override void RefreshData(RankBaseInfo rankInfo)
    {
        RankCoupleInfo info = rankInfo as RankCoupleInfo;
        base.RefreshData(rankInfo);
        m_CeremonyTimeText.text = info.CeremonyTime.ToString("yy-MM-dd");
        m_BlessValueText.text = info.KeyValue.ToString();
    }
}
