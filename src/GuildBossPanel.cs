/*
 * Shows the guild boss's health bar, a trailing damage bar, the running damage total and a
 * digit-image pop-up for the latest hit. InitBossPanel runs whenever the
 * "L2U_GuildBossPlayerFightRsp" event fires while the panel is enabled. It resets the total and
 * loads maximum and current blood from the stage config and stage logic. RefreshBasicMark treats
 * each round mark's totalMark as a running total. It scales the total by the difficulty
 * coefficient and passes the difference from the previous total to UpdateBossBlood and
 * ShowHurtEffect. m_totalHurt is the state that links one call to the next.
 */
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GuildBossPanel : MonoBehaviour
{
    #region UI Members

    [SerializeField]
    private Image m_BossHead;

    [SerializeField]
    private Sprite[] m_BossHeadSprites;

    [SerializeField]
    private Text m_BossName;

    [SerializeField]
    private Slider m_BossBlood;

    [SerializeField]
    private Slider m_HurtSlider;

    [SerializeField]
    private Text m_BossBloodText;

    [SerializeField]
    private Text m_TotalHurtValue;

    [SerializeField]
    private GameObject m_HurtEfect;

    /// <summary>
    /// 数字图片
    /// </summary>    
    [SerializeField]
    private Sprite[] m_SprNums;

    /// <summary>
    /// 伤害值位数数字图片
    /// </summary>
    [SerializeField]
    private Image[] m_ImgTxtRank;

    #endregion

    /// <summary>
    /// Scaled damage total from the last processed mark. InitBossPanel resets it to 0.
    /// </summary>
    private int m_totalHurt;

    private void OnEnable()
    {
        // The listener exists only while the panel is enabled, so events that arrive while it is
        // disabled do not reset it.
        EventManager.AddL2UEventListener("L2U_GuildBossPlayerFightRsp", InitBossPanel);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener("L2U_GuildBossPlayerFightRsp", InitBossPanel);
    }

    public void InitBossPanel()
    {
        m_totalHurt = 0;
        m_TotalHurtValue.text = "0";
        m_HurtEfect.SetActive(false);
        GuildBossStageConf stageConf = GuildBossLogic.Instance.GetBossStageConfByStageId(GBossStageLogic.Instance.StageId);
        m_BossBlood.maxValue = stageConf.Blood;
        m_BossBlood.minValue = 0;
        m_BossBlood.value = GBossStageLogic.Instance.GBossBloodValue;
        m_HurtSlider.maxValue = stageConf.Blood;
        m_HurtSlider.minValue = 0;
        m_HurtSlider.value = GBossStageLogic.Instance.GBossBloodValue;
        // Passing 0 only refreshes the blood text and makes the trailing bar equal to the blood
        // bar.
        UpdateBossBlood(0);
        m_BossName.text = GuildBossLogic.Instance.BossConf.Name;
        // Every five boss ids share one head sprite: ids 1 to 5 use sprite 0 and ids 6 to 10 use
        // sprite 1. The index is clamped to the array, so id 23 gives 4, or Length-1 if there are
        // fewer sprites.
        int spriteIndex = Mathf.Clamp((GuildBossLogic.Instance.BossId - 1) / 5, 0, m_BossHeadSprites.Length - 1);
        m_BossHead.sprite = m_BossHeadSprites[spriteIndex];
    }

    public void RefreshBasicMark(List<Protocols.SyncRoundMarkNtf> roundMarks)
    {
        //collect每回合只有一个纪录
        if (roundMarks.Count == 1)
        {
            Protocols.SyncRoundMarkNtf rmItem = roundMarks[0];
            // Without a difficulty config the coefficient stays 1.
            double coefficient = 1f;
            BossModeDifficultyConf diffConf = GBossStageLogic.Instance.GetBossModeDiffConf;
            if (diffConf != null)
            {
                coefficient = diffConf.Coefficient;
            }
            // Example: totalMark 1000 with coefficient 1.5 gives 1500. With a previous total of
            // 900, the hit is 600. The cast drops any fraction.
            int totalHurt = (int)(rmItem.totalMark * coefficient);
            int curHurt = totalHurt - m_totalHurt;
            m_totalHurt = totalHurt;
            m_TotalHurtValue.text = m_totalHurt.ToString();
            UpdateBossBlood(curHurt);
            ShowHurtEffect(curHurt);
        }
        else
        {
            GlobalFunc.LogError("GuildBossPanel RefreshBasicMark error  roundMarks.Count:" + roundMarks.Count);
        }
    }

    private void UpdateBossBlood(int curHurt)
    {
        // A Unity Slider clamps its value to its range, so the blood bar stops at 0.
        m_BossBlood.value -= curHurt;
        if (curHurt > 0)
        {
            // After a hit, the trailing bar sits 5% of maximum blood above the blood bar. For
            // example, max 10000 and blood 4000 give 4500. The slider caps it at the maximum.
            m_HurtSlider.value = m_BossBlood.value + 0.05f * m_BossBlood.maxValue;
        }
        else
        {
            m_HurtSlider.value = m_BossBlood.value;
        }
        // Both numbers are truncated to integers for display.
        m_BossBloodText.text = ((int)m_BossBlood.value) + "/" + ((int)m_BossBlood.maxValue);
    }

    private void ShowHurtEffect(int hurtValue)
    {
        if (hurtValue > 0)
        {
            // Four images show damage modulo 10000, and leading zeros are hidden, e.g. 305 shows
            // as 3,0,5.
            int thousands = (hurtValue / 1000) % 10;
            m_ImgTxtRank[0].gameObject.SetActive(thousands > 0);
            m_ImgTxtRank[0].sprite = GetRankNumSpr(thousands);
            int hundreds = (hurtValue / 100) % 10;
            m_ImgTxtRank[1].gameObject.SetActive(hundreds > 0 || thousands > 0);
            m_ImgTxtRank[1].sprite = GetRankNumSpr(hundreds);
            int tmp = (hurtValue / 10) % 10;
            m_ImgTxtRank[2].gameObject.SetActive(tmp > 0 || hundreds > 0 || thousands > 0);
            m_ImgTxtRank[2].sprite = GetRankNumSpr(tmp);
            // The ones digit is always shown. A hit of exactly 10000 therefore shows a single "0",
            // because only the four lowest digits are used.
            tmp = hurtValue % 10;
            m_ImgTxtRank[3].sprite = GetRankNumSpr(tmp);
            m_ImgTxtRank[3].gameObject.SetActive(true);
            m_HurtEfect.SetActive(true);            
        }
        else
        {
            // A zero or negative difference, such as from a repeated total, hides the pop-up.
            m_HurtEfect.SetActive(false);
        }       
    }

    private Sprite GetRankNumSpr(int index)
    {
        // Callers pass a digit taken with % 10 of a positive value, so only 0 to 9 arrive. A value
        // of 10 or more logs an error and yields a null sprite.
        if (index < 10)
        {
            return m_SprNums[index];            
        }
        else
        {
            GlobalFunc.LogError("index is not available: " + index);
            return null;
        }
    }

}
