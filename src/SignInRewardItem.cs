/*
 * Draws one day cell of the sign-in calendar on top of the shared item-brief display. RefreshUI
 * with a reward sets the base look: the item for the player's sex, an optional double-reward badge
 * and the unsigned background. RefreshUI with a record then overlays the signed state: the date,
 * the mood icon, and either the signed background or the replenish marker. The mood icon loads
 * from an atlas in a coroutine. That atlas is kept so ReleaseAtlas can free it along with the base
 * class's atlases.
 */
using System.Collections;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class SignInRewardItem : CommonItemBrief
{
    [SerializeField]
    Image m_MoodImg;
    [SerializeField]
    Text m_DoubleTxt;
    [SerializeField]
    Image m_DoubleImg;
    [SerializeField]
    RectTransform m_NormalBg = null;
    [SerializeField]
    RectTransform m_SignInedBg = null;
    [SerializeField]
    RectTransform m_HighlightAttachPoint;
    /// <summary>
    /// Badge sprites by index: 0 for VIP, 1 for couple and married, 2 for dance group, so at least
    /// three entries are needed.
    /// </summary>
    [SerializeField]
    private Sprite[] m_DoubleImgs;
    [SerializeField]
    private Text m_DateTxt;
    [SerializeField]
    private GameObject m_Bq;

    /// <summary>
    /// Set only after LoadMoodIcon finishes; released and cleared in ReleaseAtlas.
    /// </summary>
    AtlasLoader m_MoodAtlasLoader;

    SignInReward m_SignInReward;
    SignInRecordEx m_SignInRecord;

    public override void ReleaseAtlas()
    {
        base.ReleaseAtlas();
        if (m_MoodAtlasLoader != null)
        {
            m_MoodAtlasLoader.ReleaseAtlas();
            m_MoodAtlasLoader = null;
        }
    }

    public SignInReward SignInReward
    {
        get { return m_SignInReward;}
    }

    #region refresh

    /// <summary>
    /// 刷新未签到时的签到项
    /// </summary>
    /// <param name="reward"></param>
    public void RefreshUI(SignInReward reward)
    {
        m_SignInReward = reward;
        // Male players get MaleItemId; every other sex value gets FemaleItemId.
        int itemId = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Male
            ? reward.MaleItemId
            : reward.FemaleItemId;
        InitItem(new CommonItemInfo()
        {
            ItemId = itemId,
            Count = reward.ItemCount,
            LeftTime = reward.ItemTime,
        }, true, true);

        // Hidden here because moods belong to signed records; RefreshUI with a record turns it
        // back on when a mood is set.
        m_MoodImg.gameObject.SetActive(false);

        switch ((EDoubleCondType)reward.DoubleCondType)
        {
            // No badge for None or DoubleDate, nor for values outside the enum, which fall to
            // default.
            case EDoubleCondType.None:
            case EDoubleCondType.DoubleDate:
                m_DoubleTxt.gameObject.SetActive(false);
                m_DoubleImg.gameObject.SetActive(false);
                break;
            case EDoubleCondType.VIP:
                m_DoubleTxt.gameObject.SetActive(true);
                // The VIP text takes the condition value as its format parameter; the other badge
                // texts take none.
                m_DoubleTxt.text = SystemTips.GetTipsContent("SignIn_VipDouble", reward.DoubleCondValue + "");
                m_DoubleImg.gameObject.SetActive(true);
                m_DoubleImg.sprite = m_DoubleImgs[0];
                break;
            case EDoubleCondType.Couple:
                m_DoubleTxt.gameObject.SetActive(true);
                m_DoubleTxt.text = SystemTips.GetTipsContent("SignIn_CoupleDouble");
                m_DoubleImg.gameObject.SetActive(true);
                m_DoubleImg.sprite = m_DoubleImgs[1];
                break;
            case EDoubleCondType.Married:
                m_DoubleTxt.gameObject.SetActive(true);
                m_DoubleTxt.text = SystemTips.GetTipsContent("SignIn_MarriedDouble");
                m_DoubleImg.gameObject.SetActive(true);
                m_DoubleImg.sprite = m_DoubleImgs[1];
                break;
            case EDoubleCondType.DanceGroup:
                m_DoubleTxt.gameObject.SetActive(true);
                m_DoubleTxt.text = SystemTips.GetTipsContent("SignIn_DanceGroupDouble");
                m_DoubleImg.gameObject.SetActive(true);
                m_DoubleImg.sprite = m_DoubleImgs[2];
                break;
            default:
                m_DoubleTxt.gameObject.SetActive(false);
                m_DoubleImg.gameObject.SetActive(false);
                break;
        }

        // Reset to the unsigned look; a later record refresh replaces it.
        m_NormalBg.gameObject.SetActive(true);
        m_SignInedBg.gameObject.SetActive(false);
        m_Bq.SetActive(false);
    }

    /// <summary>
    /// 刷新签到时的签到项
    /// </summary>
    /// <param name="record"></param>
    public void RefreshUI(SignInRecordEx record)
    {
        m_SignInRecord = record;

        m_DateTxt.gameObject.SetActive(true);
        m_DateTxt.text = SystemTips.GetTipsContent("All_DD", record.time.Day.ToString());

        // Mood id 0 means no mood was chosen, so no icon is loaded.
        if (m_SignInRecord.moodId != 0)
        {
            m_MoodImg.gameObject.SetActive(true);
            StartCoroutine(LoadMoodIcon());
        }
        else
        {
            m_MoodImg.gameObject.SetActive(false);
        }

        // Replenished days show the replenish marker instead of the signed background; m_NormalBg
        // is left as the reward refresh set it.
        m_SignInedBg.gameObject.SetActive(!record.isReplenishSign);
        m_Bq.SetActive(record.isReplenishSign);
    }

    /// <summary>
    /// 刷新补签
    /// </summary>
    public void RefreshBq()
    {
        m_Bq.SetActive(true);
    }

    #endregion


    /// <summary>
    /// Reparents a highlight object under this cell's anchor and resets its local position and
    /// scale, so it sits on the cell wherever it came from.
    /// </summary>
    public void AttachHighlight(GameObject go)
    {
        go.transform.SetParent(m_HighlightAttachPoint);
        go.transform.localPosition = Vector3.zero;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);
    }

    IEnumerator LoadMoodIcon()
    {
        AtlasLoader loader = AtlasLoader.LoadAtlas("biaoqing");
        // Polls once per frame until the atlas asset is ready.
        while (!loader.AssetReady)
        {
            yield return null;
        }

        if (loader != null)
        {
            // Kept so that ReleaseAtlas frees this atlas when the cell releases its resources.
            m_MoodAtlasLoader = loader;
            SignInMoodStaticData data =
                StaticDataVisitor.Instance.GetDataById<SignInMoodStaticData>(m_SignInRecord.moodId);
            // The icon name comes from the mood table row for the record's mood id. A missing
            // sprite only logs an error and leaves the previous sprite.
            Sprite spr = loader.GetSprite(data.Icon);
            if (spr != null)
            {
                m_MoodImg.sprite = spr;
            }
            else
            {
                GlobalFunc.LogError("have not find the atlas:" + data.Icon + " from biaoqing.ats");
            }
        }
    }
}
