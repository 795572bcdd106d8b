/*
 * Shows the challenge-stage reward popup, which has a cumulative-damage panel and a boss-kill
 * panel switched by toggles. ShowView fills both panels from the server response, selects the
 * first toggle and brings the popup to the front. Toggle index 0 maps to the damage panel and
 * index 1 to the boss-kill panel, so at least two toggles are expected.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class GBossChallengeRewardView : MonoBehaviour {
    [SerializeField] private Toggle[] m_RewardGroupToggles;                 // 奖励组按钮
    [SerializeField] private GBossDamageRewardInfo m_DamageRewardInfo;              // 累计伤害奖励界面
    [SerializeField] private GBossKilledBossRewardInfo m_BossKilledBossRewardInfo;  // 击杀Boss奖励界面


    public void ShowView(string bossName, GuildBossPlayerOpenStageRewardRsp rsp, int totalDamageValue, bool hasKOBoss)
    {
        m_DamageRewardInfo.ShowView(rsp, totalDamageValue);
        m_BossKilledBossRewardInfo.ShowView(bossName, rsp, hasKOBoss);

        // All toggles are cleared first so that only the first one ends up selected, and the popup
        // always opens on the damage panel.
        for (int i = 0; i < m_RewardGroupToggles.Length; i++)
        {
            m_RewardGroupToggles[i].isOn = false;
        }
        m_RewardGroupToggles[0].isOn = true;

        gameObject.SetActive(true);
        // Moving the popup to the last sibling draws it above the other UI under the same parent.
        gameObject.transform.SetAsLastSibling();
    }


    public void HideView()
    {
        m_DamageRewardInfo.HideView(true);
        m_BossKilledBossRewardInfo.HideView(true);
        gameObject.SetActive(false);
    }



    /// <summary>
    /// 关闭按钮响应
    /// </summary>
    public void OnClickCloseBtn()
    {
        HideView();
    }


    /// <summary>
    /// 奖励组菜单改变事件
    /// </summary>
    /// <param name="toggle"></param>
    public void OnToggleChange(Toggle toggle)
    {
        // Events for toggles turning off are ignored, so each switch is handled once, by the
        // toggle that turned on.
        if (toggle.isOn)
        {
            m_DamageRewardInfo.gameObject.SetActive(toggle == m_RewardGroupToggles[0]);
            m_BossKilledBossRewardInfo.gameObject.SetActive(toggle == m_RewardGroupToggles[1]);

            if (toggle == m_RewardGroupToggles[0])
            {
                m_DamageRewardInfo.ShowView();
                m_BossKilledBossRewardInfo.HideView(false);
            }
            else if (toggle == m_RewardGroupToggles[1])
            {
                m_BossKilledBossRewardInfo.ShowView();
                m_DamageRewardInfo.HideView(false);
            }
        }
    }
}
