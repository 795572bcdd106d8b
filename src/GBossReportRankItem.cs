/*
 * Fills one row of a damage ranking list from a Damager record: rank badge, face, sex icon, scout
 * level, fight count, total damage and damage rate. ShowView stores the row's role id so that a
 * later head click can open the operate panel for that player. The idx passed in is zero-based.
 * Indices 0 to 2 use medal sprites, and later indices are drawn as two digit images. HideView
 * releases the face image before it deactivates the row.
 */
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class GBossReportRankItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_ImgRankTxtGo;          //排行数字区
    [SerializeField]
    private Image[] m_ImgTxtRank;
    [SerializeField]
    private Image m_ImgRank;                    //排行图片区
    [SerializeField]
    private Sprite[] m_SprNums; 
    [SerializeField]
    private Sprite[] m_SprRanks;
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Text m_ScoutLevelText;
    [SerializeField]
    private Text m_FightCountText;
    [SerializeField]
    private Text m_TotalDamageText;
    [SerializeField]
    private Text m_DamageRateText;  //伤害比
    [SerializeField]
    private Image m_SexImg;

    private ulong m_RoleId;

    public void ShowView(Damager damager, int idx)
    {
        // Kept so OnClickHead knows whose panel to open after the row is shown.
        m_RoleId = damager.RoleId;
        SetRankImage(idx);
        // The previous face is released first because ShowView can be called again on the same row
        // for another damager.
        m_FaceItem.RelaseImage();
        m_FaceItem.InitImageItem(damager.RoleId, damager.sex, damager.headIcon, damager.headFrameID);

        m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(damager.sex);
        m_SexImg.SetNativeSize();

        m_ScoutLevelText.text = damager.ScountLevel.ToString();
        m_FightCountText.text = damager.FightTimes.ToString();
        m_TotalDamageText.text = damager.DamageValue.ToString();
        // DamageRate is shown as it is with a percent sign, truncated rather than rounded to two
        // decimals: 12.349 becomes 1234 and then 12.34.
        m_DamageRateText.text = ((int)(damager.DamageRate * 100f) / 100f).ToString() + "%";
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        m_FaceItem.RelaseImage();
        gameObject.SetActive(false);
    }

    public void OnClickHead()
    {
        // Clicking your own head does nothing.
        if (m_RoleId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, null, m_RoleId);
        }
    }

    private void SetRankImage(int rankId)
    {
        // Ranks 1 to 3 (idx 0 to 2) get a medal sprite, and the digit area is hidden.
        if (rankId < 3)
        {
            m_ImgRankTxtGo.SetActive(false);
            m_ImgRank.sprite = GetRankSprite(rankId);
            m_ImgRank.gameObject.SetActive(true);
            m_ImgRank.SetNativeSize();
        }
        else
        {
            m_ImgRankTxtGo.SetActive(true);
            // The displayed rank is idx + 1. For example, idx 11 shows 12, so tens = 1 and units =
            // 2. For idx 5, tens is 0 and the tens digit is hidden, so only 6 shows.
            int tens = ((rankId + 1) / 10) % 10;    //十位
            m_ImgTxtRank[0].gameObject.SetActive(tens != 0);
            m_ImgTxtRank[0].sprite = GetRankNumSpr(tens);
            int units = ((rankId + 1) % 10);        //个位
            m_ImgTxtRank[1].sprite = GetRankNumSpr(units);

            m_ImgRank.gameObject.SetActive(false);
        }
    }

    private Sprite GetRankNumSpr(int index)
    {
        // Indices of 10 or more log an error and return null.
        if (index < 10)
        {
            return m_SprNums[index];
        }
        else
            GlobalFunc.LogError("index is not available: " + index);
        return null;
    }

    private Sprite GetRankSprite(int index)
    {           
        // Only indices below 3 have a medal sprite. Anything higher logs an error and returns
        // null.
        if (index < 3)
        {
            return m_SprRanks[index];
        }
        else
            GlobalFunc.LogError("index is not available: " + index);
        return null;
    }
}
