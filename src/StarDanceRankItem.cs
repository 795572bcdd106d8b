/*
 * Fills one row of the dance group extra star light ranking: the rank as digit sprites, the group
 * name, its star total and up to three reward slots. Ranks 1 to 3 use m_SpecialNumArr at rank−1,
 * ranks 4 to 9 use one sprite from m_NumArr, and ranks from 10 use two sprites for the tens and
 * units digits. A reward slot is shown as drawable only when the row's group name equals the main
 * player's dance group name and the hasReward flag passed in is false.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///  舞团额外星光排行榜项
/// </summary>
public class StarDanceRankItem : MonoBehaviour
{
    #region 数据成员定义

    [SerializeField]
    private Image m_NumLeft = null;

    [SerializeField]
    private Image m_NumRight = null;

    [SerializeField]
    private Text m_GuildName = null;

    [SerializeField]
    private Text m_StarCount = null;

    [SerializeField]
    private StarDanceRankRewardItem[] m_Rewards = null;

    [SerializeField]
    private Sprite[] m_SpecialNumArr = null;

    /// <summary>
    /// Indexed by digit value, so entry d must hold the sprite for digit d.
    /// </summary>
    [SerializeField]
    private Sprite[] m_NumArr = null;

    #endregion

    #region 公共方法定义

    /// <summary>
    /// 初始化排行榜项
    /// </summary>
    public void InitItem(int rank, string guildName, int starCount, List<Protocols.ItemAddInfo> rewardList, bool hasReward)
    {
        SetRankNum(rank);

        m_GuildName.text = guildName;
        // A row with no group name shows an empty star count instead of a number.
        m_StarCount.text = !string.IsNullOrEmpty(guildName) ? starCount.ToString() : string.Empty;

        // 初始化奖励
        if (rewardList.Count < 3)
        {
            // With fewer than three rewards every slot is hidden first, so slots left over from an
            // earlier fill stay hidden; the loop below then reshows slots 0 to Count−1.
            for (int i = 0; i < m_Rewards.Length; i++)
            {
                m_Rewards[i].SetViewVisible(false);
            }
        }

        for (int i = 0; i < rewardList.Count; i++)
        {
            // Rewards past the third are ignored.
            if (i < 3)
            {
                CommonItemInfo itemInfo = new CommonItemInfo();
                itemInfo.ItemId = rewardList[i].ItemId;
                itemInfo.Count = rewardList[i].ItemCount;
                itemInfo.LeftTime = rewardList[i].ItemDuration;
                // 只有自己的舞团且尚未获得排名奖励,才显示可抽取状态
                m_Rewards[i].InitItem(itemInfo, !string.IsNullOrEmpty(guildName) && guildName.Equals(GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupName) && !hasReward);
                m_Rewards[i].SetViewVisible(true);
            }
           
        }

        SetViewVisible(true);
    }

    /// <summary>
    /// 设置界面UI的显示或隐藏
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// 设置排行数字资源
    /// </summary>
    private void SetRankNum(int rank)
    {
        if (rank <= 3)
        {
            m_NumLeft.sprite = m_SpecialNumArr[rank - 1]; // 前3使用漂亮的图片数字
            // Rank 1 sits 10 units higher than ranks 2 and 3.
            m_NumLeft.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-251, rank == 1 ? 10 : 0, 0);
            m_NumLeft.SetNativeSize();

            m_NumRight.gameObject.SetActive(false);
        }
        else if (rank < 10)
        {
            m_NumLeft.sprite = m_NumArr[rank];
            m_NumLeft.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-256, 0, 0);
            m_NumLeft.SetNativeSize();

            m_NumRight.gameObject.SetActive(false);
        }
        else
        {
            // Two digits, e.g. rank 12: the left image gets m_NumArr[1] at x −267 and the right
            // image gets m_NumArr[2] at x −248.
            m_NumLeft.sprite = m_NumArr[rank / 10];
            m_NumLeft.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-267, 0, 0);
            m_NumLeft.SetNativeSize();
            m_NumLeft.gameObject.SetActive(true);

            m_NumRight.sprite = m_NumArr[rank % 10];
            m_NumRight.GetComponent<RectTransform>().anchoredPosition3D = new Vector3(-248, 0, 0);
            m_NumRight.SetNativeSize();
            m_NumRight.gameObject.SetActive(true);
        }
    }

    #endregion

}
