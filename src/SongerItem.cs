/*
 * Draws one ranking row. InitUI parents the row under a grid and creates the row's own business
 * card once. RefreshUI copies the player fields into that card, sets the score and the rank
 * graphic, and shows the row. HideSelf clears the card and hides the row. Both RefreshUI and
 * HideSelf use the card that InitUI creates, so InitUI must come first.
 */
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class SongerItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ImgRankTxtGo;
    [SerializeField]
    private Image[] m_ImgTxtRank;

    [SerializeField]
    private Image m_ImgRank;
    [SerializeField]
    private Sprite[] m_SprRanks;
    [SerializeField]
    private Sprite[] m_SprNums;

    [SerializeField]
    private BusinessCardItem m_PreBusinessCard;
    [SerializeField]
    private Transform m_CardPoint;
    [SerializeField]
    private Text m_TxtScore;

    private BusinessCardItem m_BusinessCardItem;
    public void InitUI(Transform mParent)
    {
        var rectTrans = this.GetComponent<RectTransform>();
        rectTrans.SetParent(mParent);
        GlobalFunc.InitialRectTransform(rectTrans);
        // The null check means that repeat InitUI calls keep the existing card instead of creating
        // another one.
        if (null == m_BusinessCardItem)
        {
            var bui = GameObject.Instantiate(m_PreBusinessCard.gameObject);
            m_BusinessCardItem = bui.GetComponent<BusinessCardItem>();
            // The new card is given m_CardPoint's RectTransform as its template anchor.
            m_BusinessCardItem.InitTemplate(m_CardPoint.GetComponent<RectTransform>());
        }
    }

    /// <summary>
    /// rankId is 1-based; it drives only the rank graphic, not the data shown.
    /// </summary>
    public void RefreshUI(SongScoreRankInfo info, int rankId)
    {
        BusinessCardInfo cardInfo = new BusinessCardInfo();
        cardInfo.IsVIP = info.playerInfo.isVIP;
        cardInfo.Level = info.playerInfo.level;
        cardInfo.RoleId = info.playerInfo.id;
        cardInfo.RoleName = info.playerInfo.name;
        cardInfo.Sex = info.playerInfo.sex;
        cardInfo.VIPLevel = info.playerInfo.vipLevel;
        cardInfo.HeadIcon = info.playerInfo.headIcon;
        cardInfo.HeadFrameID = info.playerInfo.headFrameID;
        m_BusinessCardItem.RefreshUI(cardInfo);
        SetRankVale(rankId);
        m_TxtScore.text = info.score.ToString();

        HideSelf(false);
    }
    public void HideSelf(bool hide)
    {
        if (true == hide)
        {
            // The card's data is cleared before the row is hidden, so a hidden row keeps no player
            // data on its card.
            m_BusinessCardItem.ClearData();
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
            m_BusinessCardItem.gameObject.SetActive(true);
        }
    }

    private void SetRankVale(int rankId)
    {
        // Ranks 1 to 3 use whole-rank sprites from m_SprRanks[rankId - 1]; higher ranks use two
        // digit images.
        if (rankId <= 3)
        {
            m_ImgRankTxtGo.SetActive(false);
            m_ImgRank.sprite = GetRankSprite(rankId);
            m_ImgRank.gameObject.SetActive(true);
            m_ImgRank.SetNativeSize();
        }
        else {
            m_ImgRankTxtGo.SetActive(true);
            // Example: rank 27 gives tens 2 and ones 7. Rank 5 gives tens 0, so the tens image is
            // hidden and only "5" shows.
            int digit = (rankId / 10) % 10;
            m_ImgTxtRank[0].gameObject.SetActive(digit != 0);
            m_ImgTxtRank[0].sprite = GetRankNumSpr(digit);
            digit = rankId % 10;
            m_ImgTxtRank[1].sprite = GetRankNumSpr(digit);
            m_ImgRank.gameObject.SetActive(false);
        }
    }
    /// <summary>
    /// Maps ranks 1 to 3 to array slots 0 to 2; anything above 3 logs an error and returns null.
    /// </summary>
    private Sprite GetRankSprite(int index)
    {
        if (index <= 3)
        {
            return m_SprRanks[index - 1];
        }
        GlobalFunc.LogError("index is not available: " + index);
        return null;
    }
    /// <summary>
    /// A digit from 0 to 9 indexes m_SprNums directly; 10 or more logs an error and returns null.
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
}
