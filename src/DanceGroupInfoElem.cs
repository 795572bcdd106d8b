/*
 * Fills one row of the paged group list from a BasicDanceGroup: rank art, stats and an applied
 * marker. DanceGroupPagination owns these rows and reads DanceGroupID and m_SelectToggle to select
 * one of them.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 一页中的舞团条目
/// </summary>
public class DanceGroupInfoElem : MonoBehaviour {

    [SerializeField]
    Image m_BackGroundImage = null;
    [SerializeField]
    Image m_RankImage = null;
    [SerializeField]
    Text m_RankText = null;
    [SerializeField]
    Text m_DanceGroupID = null;
    [SerializeField]
    Text m_DanceGroupName = null;
    [SerializeField]
    Text m_DanceGroupLevel = null;
    [SerializeField]
    Text m_HonorValue = null;
    [SerializeField]
    Text m_DanceGroupCount = null;
    [SerializeField]
    GameObject m_SelectBox = null;
    [SerializeField]
    GameObject m_AppliedObj = null;

    /// <summary>
    /// Set on by DanceGroupPagination to select this row.
    /// </summary>
    public Toggle m_SelectToggle;
    public Sprite[] m_RankSprites = new Sprite[3];
    public Sprite[] m_BGSprites = new Sprite[4];


    /// <summary>
    /// 舞团ID
    /// </summary>
    public uint DanceGroupID
    {
        get;
        set;
    }


	public void InitDanceGroupInfo(BasicDanceGroup danceGroupInfo)
    {
        DanceGroupID = danceGroupInfo.DanceGroupInfo.id;
        int rank = danceGroupInfo.DanceGroupInfo.rank;
        // Ranks 1 to 3 use the sprites at rank - 1. Other ranks use background entry 3 and show
        // the number as text.
        if (rank <= 3)
        {
            m_RankImage.enabled = true;
            m_BackGroundImage.sprite = m_BGSprites[rank - 1];
            m_RankImage.sprite = m_RankSprites[rank - 1];
            m_RankImage.SetNativeSize();
            m_RankText.enabled = false;
        }
        else
        {
            m_BackGroundImage.sprite = m_BGSprites[3];
            m_RankImage.enabled = false;
            m_RankText.enabled = true;
            m_RankText.text = rank.ToString();
        }
        m_DanceGroupID.text = danceGroupInfo.DanceGroupInfo.id.ToString();
        m_DanceGroupName.text = danceGroupInfo.DanceGroupInfo.name;
        m_DanceGroupLevel.text = danceGroupInfo.DanceGroupInfo.level.ToString();
        // Uses totalHonor here, unlike the curHonor shown in the applied list.
        m_HonorValue.text = danceGroupInfo.DanceGroupInfo.totalHonor.ToString();
        // Shown as members over capacity, for example 12/30.
        m_DanceGroupCount.text = danceGroupInfo.DanceGroupInfo.memberCount.ToString()+'/' + danceGroupInfo.DanceGroupInfo.MaxMemberCount.ToString();

        // The applied marker appears only when the group is flagged applied and the player has no
        // group of their own.
        if (!danceGroupInfo.m_IsApplied || GamePlayer.MainPlayer.PlayerAttr.AttrData.HasDanceGroup())
        {
            m_AppliedObj.SetActive(false);
        }
        else
        {
            m_AppliedObj.SetActive(true);
        }
    }
}
