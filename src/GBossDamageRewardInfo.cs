/*
 * Lists every damage-reward tier of one guild boss stage in a scrollable panel. ShowView with a
 * response rebuilds one GBossDamagePersonalRewardElem per stage config entry, resets the scroll
 * position, loads the item views and then applies the claim states from the response's record.
 * While the panel is enabled, it listens for claim responses and marks the matching row as
 * claimed, using the stored total damage. HideView can release the item views before deactivating
 * the panel.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GBossDamageRewardInfo : MonoBehaviour
{
    [SerializeField]
    GBossDamagePersonalRewardElem m_BossDamagePersonalRewardElem;
    [SerializeField]
    RectTransform m_RectTransform;
    [SerializeField]
    RectTransform m_ScrollContent;
    GuildBossPlayerOpenStageRewardRsp m_OpenStageRewardRsp;
    /// <summary>
    /// Rows are keyed by the stage config dictionary's key, and both the claim record and claim
    /// responses are matched against these keys.
    /// </summary>
    Dictionary<int, GBossDamagePersonalRewardElem> m_Elems = new Dictionary<int, GBossDamagePersonalRewardElem>();
    /// <summary>
    /// Stored by ShowView so that the claim-response handler can redraw a row without being given
    /// fresh damage data.
    /// </summary>
    int m_MyTotalDamage = 0;
    void OnEnable()
    {
        // The listener exists only while the panel is enabled, because OnDisable removes it, so
        // responses that arrive while the panel is hidden do not update any row.
        EventManager.AddL2UEventListener<GuildBossPlayerGetStageDamgeRewardRsp>("L2U_GuildBoss_PlayerGetStageDamgeRewardRsp", OnHandleGuildBossPlayerGetStageDamgeRewardRsp);
    }

    
    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayerGetStageDamgeRewardRsp>("L2U_GuildBoss_PlayerGetStageDamgeRewardRsp", OnHandleGuildBossPlayerGetStageDamgeRewardRsp);
    }
    

    void OnHandleGuildBossPlayerGetStageDamgeRewardRsp(GuildBossPlayerGetStageDamgeRewardRsp rsp)
    {
        // A response whose RewardId has no row in the current stage is ignored.
        if (m_Elems.ContainsKey(rsp.RewardId))
        {
            m_Elems[rsp.RewardId].RefreshRewardStatus(true, m_MyTotalDamage);
        }
    }

    /// <summary>
    /// Reactivates the panel without rebuilding it, so the previous rows and their states remain.
    /// </summary>
    public void ShowView()
    {
        gameObject.SetActive(true);
    }

    public void ShowView(GuildBossPlayerOpenStageRewardRsp rsp,int myExp)
    {
        m_MyTotalDamage = myExp;
        m_OpenStageRewardRsp = rsp;
        // Must follow the assignment of m_OpenStageRewardRsp because the rebuild reads its
        // StageId; the item views are loaded before the claim states are applied.
        CheckCreateUpgradeRewardItem();
        BackToTop();
        foreach (var elem in m_Elems)
        {
            elem.Value.LoadAtlas();
        }
        RefreshUI(rsp.GetDamgeRewardRecord, myExp);
        gameObject.SetActive(true);
    }

    void CheckCreateUpgradeRewardItem()
    {
        // Every rebuild releases and destroys all existing rows first; a null config dictionary
        // leaves the panel empty.
        foreach (var elem in m_Elems)
        {
            elem.Value.ReleaseAtlas();
            Destroy(elem.Value.gameObject);
        }
        m_Elems.Clear();

        var elemConfs = GuildBossLogic.Instance.GetBossStageDamageRewardConfDicByStageId(m_OpenStageRewardRsp.StageId);
        if (elemConfs != null)
        {
            foreach (var conf in elemConfs)
            {
                var obj = Instantiate(m_BossDamagePersonalRewardElem.gameObject);
                var elem = obj.GetComponent<GBossDamagePersonalRewardElem>();
                m_Elems.Add(conf.Key, elem);
                elem.InitElem(conf.Value);
                Transform trans = obj.transform;
                trans.SetParent(m_RectTransform);
                // SetParent keeps the world transform by default, so the local position and scale
                // are reset explicitly.
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
            }
        }
    }

    void RefreshUI(Dictionary<int, bool> ScountRewardStateList, int myExp)
    {
        foreach (var elem in m_Elems)
        {
            // A null record, or a key missing from it, counts as unclaimed.
            if (ScountRewardStateList != null && ScountRewardStateList.ContainsKey(elem.Key))
            {
                elem.Value.RefreshRewardStatus(ScountRewardStateList[elem.Key], myExp);
            }
            else
            {
                elem.Value.RefreshRewardStatus(false, myExp);
            }
        }
    }

    public void HideView(bool bReleaseAtlas)
    {
        // Passing false keeps the item views loaded, which fits a later ShowView() that does not
        // rebuild.
        if (bReleaseAtlas)
        {
            foreach (var elem in m_Elems)
            {
                elem.Value.ReleaseAtlas();
            }
        }
        gameObject.SetActive(false);
    }
    public void BackToTop()
    {
        var pos = m_ScrollContent.anchoredPosition3D;
        pos.y = 0.0f;
        m_ScrollContent.anchoredPosition3D = pos;
        // Zeroing the ScrollRect velocity stops leftover inertia from scrolling the content away
        // from the top again.
        var scrollRect = m_ScrollContent.transform.GetComponentInParent<ScrollRect>();
        if (scrollRect != null)
        {
            scrollRect.velocity = Vector2.zero;
        }
    }
}
