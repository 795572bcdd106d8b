/*
 * Shows one ranking row: a name, a value (scout exp or damage, depending on the overload) and a
 * rank. The rank is zero-based and is drawn as a medal sprite for the top three, or as one or two
 * digit sprites for later ranks.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBossRankBaseItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ImgRankTxtGo;
    [SerializeField]
    private Image[] m_ImgTxtRank = null;
    [SerializeField]
    private Image m_ImgRank;
    [SerializeField]
    private Text m_TxtName;
    [SerializeField]
    private Text m_TxtValue;

    [SerializeField]
    private Sprite[] m_SprNums;
    [SerializeField]
    private Sprite[] m_SprRanks;

    private int m_RankId;

    public void InitElem(int rankId, Protocols.Scoutser info)
    {
        m_RankId          = rankId;
        m_TxtName.text    = info.Name;
        m_TxtValue.text   = info.ScoutsExp.ToString();

        RefreshData();
    }

    public void InitElem(int rankId, Protocols.Damager info)
    {
        m_RankId          = rankId;
        m_TxtName.text    = info.Name;
        m_TxtValue.text   = info.DamageValue.ToString();

        RefreshData();
    }

    public void RefreshData()
    {
        SetRankImage(m_RankId);
    }

    public virtual void HideSelf()
    {
        m_RankId = 0;
        this.gameObject.SetActive(false);
    }

    private void SetRankImage(int rankId)
    {
        // Zero-based ranks 0 to 2 use medal sprites; from rank 3 on, the number shown is rankId +
        // 1.
        if (rankId < 3)
        {
            m_ImgRankTxtGo.SetActive(false);

            m_ImgRank.sprite = GetRankSprite(rankId);
            m_ImgRank.gameObject.SetActive(true);
            m_ImgRank.SetNativeSize();
        }
        else
        {
            // set 十位数的值
            m_ImgRankTxtGo.SetActive(true);

            // Example: rankId 11 shows 12, giving tens 1 and units 2. rankId 4 shows 5, so the
            // tens digit is 0 and its image is hidden.
            int index = (rankId + 1) / 10 % 10;
            m_ImgTxtRank[0].gameObject.SetActive(index != 0);
            m_ImgTxtRank[0].sprite = GetRankNumSpr(index);

            // 个位
            index = (rankId + 1) % 10;
            m_ImgTxtRank[1].sprite = GetRankNumSpr(index);

            m_ImgRank.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// m_SprNums must hold ten digit sprites indexed 0 to 9.
    /// </summary>
    private Sprite GetRankNumSpr(int index)
    {
        if (index < 10)
        {
            return m_SprNums[index];
        }

        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }

    private Sprite GetRankSprite(int index)
    {
        if (index < 3)
        {
            return m_SprRanks[index];
        }

        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }
}
