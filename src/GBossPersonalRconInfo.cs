/*
 * Lists the personal scout reward tiers, one cloned element per entry in the player scout reward
 * config dictionary. The first ShowView(rsp) builds the elements once. Every show then scrolls to
 * the top, fills each element's item views and applies the claim states from the response against
 * the player's total scout exp. A claim response whose id is in m_Elems marks that element as
 * taken; unknown ids are logged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

using Protocols;
using StaticData;

public class GBossPersonalRconInfo : MonoBehaviour
{
    [SerializeField]
    GBossPersonalRconRewardElem m_BossPersonalRconRewardElem;

    [SerializeField]
    RectTransform m_RectTransform;

    [SerializeField]
    RectTransform m_ScrollContent;

    bool m_HasInited = false;
    /// <summary>
    /// Keyed by the config dictionary key. Response ids and the keys of the response's state
    /// dictionary are looked up here.
    /// </summary>
    Dictionary<int, GBossPersonalRconRewardElem> m_Elems = new Dictionary<int, GBossPersonalRconRewardElem>();

    void OnEnable()
    {
        EventManager.AddL2UEventListener<GuildBossPlayerGetSCountRewardRsp>("L2U_GuildBoss_PlayerGetSCountRewardRsp", OnHandleGuildBossPlayerGetSCountRewardRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayerGetSCountRewardRsp>("L2U_GuildBoss_PlayerGetSCountRewardRsp", OnHandleGuildBossPlayerGetSCountRewardRsp);
    }

    private void OnHandleGuildBossPlayerGetSCountRewardRsp(GuildBossPlayerGetSCountRewardRsp rsp)
    {
        // The element is refreshed with the current total scout exp, read at the time the response
        // arrives.
        if (m_Elems.ContainsKey(rsp.Id))
        {
            m_Elems[rsp.Id].RefreshRewardStatus(true, GuildBossLogic.Instance.ScoutInfo.MyTotalScoutsExp);
        }
        else
        {
            GlobalFunc.LogError("GuildBossPlayerGetSCountRewardRsp.Id is error, Id = " + rsp.Id);
        }
    }

    public void ShowView()
    {
        gameObject.SetActive(true);
    }

    public void ShowView(GuildBossPlayerOpenRewardUiRsp rsp)
    {
        InitUI();

        // Runs before the items are filled, so each show starts at the top of the list with no
        // scroll inertia.
        BackToTop();

        foreach (var item in m_Elems)
        {
            item.Value.LoadAtlas();
        }

        RefreshUI(rsp.ScountGetRewardRecord, GuildBossLogic.Instance.ScoutInfo.MyTotalScoutsExp);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Builds only on the first call. If the config dictionary is null then, m_HasInited is still
    /// set and no elements are built later.
    /// </summary>
    private void InitUI()
    {
        if (m_HasInited == false)
        {
            m_HasInited = true;

            Dictionary<int, GuildBossPlayerScountRewardConf> dic = GuildBossLogic.Instance.PlayerScountRewardConfDic;
            if (dic != null)
            {
                foreach (var item in dic)
                {
                    GameObject cloneGo = GameObject.Instantiate(m_BossPersonalRconRewardElem.gameObject);
                    GBossPersonalRconRewardElem bossPersonalRconRewardElem = cloneGo.GetComponent<GBossPersonalRconRewardElem>(); ;
                    m_Elems.Add(item.Key, bossPersonalRconRewardElem);
                    bossPersonalRconRewardElem.InitElem(item.Value);
                    Transform trans = cloneGo.transform;
                    trans.SetParent(m_RectTransform);
                    trans.localPosition = Vector3.zero;
                    trans.localScale = Vector3.one;
                }
            }
        }
    }

    /// <summary>
    /// Uses the indexer, so a key in the response that has no element throws KeyNotFoundException.
    /// Elements not named in the response keep their previous state.
    /// </summary>
    private void RefreshUI(Dictionary<int, bool> ScountRewardStateList, int myExp)
    {
        if (ScountRewardStateList != null)
        {
            foreach (var item in ScountRewardStateList)
            {
                m_Elems[item.Key].RefreshRewardStatus(item.Value, myExp);
            }
        }
    }

    public void HideView(bool bReleaseAtlas)
    {
        if (bReleaseAtlas)
        {
            foreach (var item in m_Elems)
            {
                item.Value.ReleaseAtlas();
            }
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Zeroes only the y of the content's anchored position; x and z are kept. It also clears the
    /// velocity of the enclosing ScrollRect, if there is one.
    /// </summary>
    public void BackToTop()
    {
        Vector3 vec = m_ScrollContent.anchoredPosition3D;
        vec.y = 0;
        m_ScrollContent.anchoredPosition3D = vec;
        ScrollRect scrollRect = m_ScrollContent.transform.GetComponentInParent<ScrollRect>();
        if (scrollRect != null)
        {
            scrollRect.velocity = Vector2.zero;
        }
    }
}
