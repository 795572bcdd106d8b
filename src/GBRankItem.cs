/*
 * Fills one row of the guild-war ranking list from a ranking entry. It sets a rank badge, the
 * guild badge, a flag chosen by whether the entry is the player's own group, and text for name,
 * leader, scores, stages, resource and honour bonus. Flag and digit sprites come from the owning
 * GBRankView.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class GBRankItem : MonoBehaviour
{
    [SerializeField]
    GBRankView m_RankView;
    [SerializeField]
    GameObject[] RankNumObjs;
    [SerializeField]
    Image[] RankNumImgs;
    [SerializeField]
    Text RankNumTxt;
    [SerializeField]
    Image m_GuildIcon;
    [SerializeField]
    Image m_FlagIcon;
    [SerializeField]
    Text m_GuildNameTxt;
    [SerializeField]
    Text m_LeaderNameTxt;
    [SerializeField]
    Text m_CurrentPointTxt;
    [SerializeField]
    Text m_HoldNumTxt;
    [SerializeField]
    Text m_SourceNumTxt;
    [SerializeField]
    Text m_RewardTxt;

    public void InitItem(DanceGroupWarGroupRankingInfo info, int rankNum)
    {
        // The rank badge is set even when info is null, before the early return leaves every other
        // field unchanged.
        SetRankNumIco(rankNum);
        if (info == null)
        {
            GlobalFunc.LogError("GBRankItem:info is null!");
            return;
        }
        // The badge value is reduced by one before lookup, so badge 1 maps to index 0.
        m_GuildIcon.sprite = CommonUI.Instance.GetGuildBadge(info.badge - 1);

        // The player's own group gets Blue (index 1) and every other group gets Red (index 0), and
        // that value indexes FlagSprites.
        GBRankRecordView.TeamSide side = info.groupId != GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId ? GBRankRecordView.TeamSide.Red : GBRankRecordView.TeamSide.Blue;
        m_FlagIcon.sprite = m_RankView.FlagSprites[(int)side];
        m_GuildNameTxt.text = info.groupName;
        m_LeaderNameTxt.text = info.presidentName;
        m_CurrentPointTxt.text = info.scores.ToString();
        m_HoldNumTxt.text = info.stages.ToString();
        m_SourceNumTxt.text = info.totalResource.ToString();
        m_RewardTxt.text = info.honourBonus.ToString();
    }

    void SetRankNumIco(int ranknum)
    {
        // Only the object at index ranknum - 1 is activated, so ranks from 1 to the array length
        // get their dedicated object.
        for (int i = 0; i < RankNumObjs.Length; ++i)
        {
            RankNumObjs[i].SetActive(i == ranknum - 1);
        }

        // Ranks above 999 use plain text, since only three digit images exist.
        if (ranknum > 999)
        {
            RankNumTxt.gameObject.SetActive(true);
            RankNumTxt.text = ranknum.ToString();
        }
        else
        {
            RankNumTxt.gameObject.SetActive(false);
            if (ranknum > 3)
            {
                // Index 3 holds the digit-image badge used for ranks 4 to 999.
                RankNumObjs[3].SetActive(true);

                string str = string.Empty + ranknum;

                for (int i = 0; i < str.Length; ++i)
                {
                    // Subtracting 48 turns an ASCII digit character into 0-9. For example, rank 42
                    // shows sprites 4 and 2, and the loop below hides the third image.
                    RankNumImgs[i].sprite = m_RankView.NumSprites[str[i] - 48];
                    RankNumImgs[i].gameObject.SetActive(true);
                }

                for (int i = str.Length; i < 3; ++i)
                {
                    RankNumImgs[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
