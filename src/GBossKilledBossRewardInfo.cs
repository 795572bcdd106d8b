/*
 * Shows a guild boss stage reward panel with two item lists: the stage's drop rewards and the
 * group scout rewards, each taken from config and picked by the main player's sex.
 * ShowView(bossName, rsp, hasKOBoss) sets the texts and rebuilds the lists only for a new stage
 * id. It then fills each pooled item view from its reward data and sets the claim button. The
 * button sends a pass-stage reward request. While the panel is enabled, the matching response
 * marks the reward as taken. HideView can hide the item views before it deactivates the panel.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Protocols;
using StaticData;

public class GBossKilledBossRewardInfo : MonoBehaviour
{
    [SerializeField]
    Text m_TitleText;

    [SerializeField]
    Text m_DescribeText;

    [SerializeField]
    GameObject m_PreCommonRewardItem;

    [SerializeField]
    RectTransform m_LevelDropRewardContainer;

    [SerializeField]
    RectTransform m_GroupRewardContainer;

    [SerializeField]
    Button m_GetRewardButton;

    [SerializeField]
    Text m_RewardBtnText;

    /// <summary>
    /// Cleared when ShowView gets a different stage id, so InitUI rebuilds both reward lists.
    /// Otherwise the lists and item objects from the last build are reused as they are.
    /// </summary>
    bool m_HasInited = false;
    int m_StageId;
    List<GameItemBase> m_StageRewards = new List<GameItemBase>();
    List<GameItemBase> m_GroupScoutRewards = new List<GameItemBase>();
    /// <summary>
    /// Pooled item objects: entry i shows m_StageRewards[i]. The pool can hold more objects than
    /// rewards; the extra objects are deactivated.
    /// </summary>
    List<GameObject> m_StageRewardItems = new List<GameObject>();
    List<GameObject> m_GroupScoutRewardItems = new List<GameObject>();

    /// <summary>
    /// The response listener exists only while the panel is enabled, so responses that arrive while
    /// it is hidden leave the button unchanged.
    /// </summary>
    void OnEnable()
    {
        EventManager.AddL2UEventListener<GuildBossPlayerGetPassStageRewardRsp>("L2U_GuildBoss_PlayerGetPassStageRewardRsp", OnHandleGuildBossPlayerGetPassStageRewardRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<GuildBossPlayerGetPassStageRewardRsp>("L2U_GuildBoss_PlayerGetPassStageRewardRsp", OnHandleGuildBossPlayerGetPassStageRewardRsp);
    }

    private void OnHandleGuildBossPlayerGetPassStageRewardRsp(GuildBossPlayerGetPassStageRewardRsp rsp)
    {
        // Any pass-stage reward response counts as a claim: the button shows the taken text and is
        // disabled. The response's contents are not read.
        RefreshRewardStatus(true, true);
    }

    public void ShowView()
    {
        gameObject.SetActive(true);
    }

    public void ShowView(string bossName, GuildBossPlayerOpenStageRewardRsp rsp, bool hasKOBoss)
    {
        m_TitleText.text = SystemTips.GetTipsContent("GuildBoss_KillBossRewardTip");
        if (bossName != null && hasKOBoss == true)
        {
            m_DescribeText.text = SystemTips.GetTipsContent("GuildBoss_KillBossTip", bossName);
            m_DescribeText.gameObject.SetActive(true);
        }
        else
        {
            m_DescribeText.gameObject.SetActive(false);
        }

        // m_StageId starts at 0, but m_HasInited also starts false, so the first call builds the
        // lists whatever the stage id is.
        if (m_StageId != rsp.StageId)
        {
            m_HasInited = false;
            m_StageId = rsp.StageId;
        }

        InitUI(m_StageId);

        // Runs on every show and after InitUI, so item views hidden by ReleaseAtlas are filled and
        // shown again.
        LoadAtlas(m_StageRewards, m_StageRewardItems);
        LoadAtlas(m_GroupScoutRewards, m_GroupScoutRewardItems);
        // The response's IsGetWinRecord is passed in as the already-taken flag.
        RefreshRewardStatus(hasKOBoss, rsp.IsGetWinRecord);

        gameObject.SetActive(true);
    }

    /// <summary>
    /// Matches data and item objects by index, so items must hold at least datas.Count objects;
    /// CheckCreate… makes sure of that. Rewards of any catalogue other than NormalItem or Resource
    /// leave their item view untouched.
    /// </summary>
    private void LoadAtlas(List<GameItemBase> datas, List<GameObject> items)
    {
        for (int i = 0; i < datas.Count; ++i)
        {
            CommonItemBrief commonItem = items[i].GetComponent<CommonItemBrief>();
            if (datas[i].catalog == EItemCatalogues.NormalItem)
            {
                GameNormalItem gameItem = (GameNormalItem)datas[i];
                commonItem.InitItem(new CommonItemInfo() { ItemId = gameItem.ItemId, Count = gameItem.ItemCount, LeftTime = gameItem.ItemDuration }, false, true);
                commonItem.SetViewVisible(true);

            }
            else if (datas[i].catalog == EItemCatalogues.Resource)
            {
                GameResourceItem gameItem = (GameResourceItem)datas[i];
                commonItem.InitItem(new CommonItemInfo() { ItemId = gameItem.ItemId, Count = gameItem.ItemCount, LeftTime = gameItem.ItemDuration }, false, true);
                commonItem.SetViewVisible(true);
            }
        }
    }

    /// <summary>
    /// Hides the views of active pooled items only. The objects stay in the pools and under their
    /// containers, so LoadAtlas can show them again.
    /// </summary>
    private void ReleaseAtlas()
    {
        for (int i = 0; i < m_StageRewardItems.Count; ++i)
        {
            if (m_StageRewardItems[i].activeSelf)
            {
                CommonItemBrief commonItem = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
                commonItem.SetViewVisible(false);
            }
        }

        for (int i = 0; i < m_GroupScoutRewardItems.Count; ++i)
        {
            if (m_GroupScoutRewardItems[i].activeSelf)
            {
                CommonItemBrief commonItem = m_GroupScoutRewardItems[i].GetComponent<CommonItemBrief>();
                commonItem.SetViewVisible(false);
            }
        }
    }

    private void InitUI(int stageId)
    {
        if (m_HasInited == false)
        {
            m_HasInited = true;

            // If a config is null, its list and item objects keep whatever the previous build
            // left, and m_HasInited is still set.
            GuildBossStageConf conf = GuildBossLogic.Instance.GetBossStageConfByStageId(stageId);
            if (conf != null)
            {
                m_StageRewards = RewardItem.CreateAndFill(conf.MaleRewared, conf.FemaleRewared).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
                CheckCreateStageRewardItem(m_LevelDropRewardContainer);
            }

            // The scout config is looked up by the guild scout level at build time. A later level
            // change is not picked up until the stage id changes.
            GuildBossGroupScountConf scoutConf = GuildBossLogic.Instance.GetGroupScoutConfByLevel(GuildBossLogic.Instance.ScoutInfo.GuildScoutsLevel);
            if (scoutConf != null)
            {
                m_GroupScoutRewards = RewardItem.CreateAndFill(scoutConf.MaleRewareItem, scoutConf.FemaleRewareItem).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
                CheckCreateGroupScoutRewardItem(m_GroupRewardContainer);
            }
        }
    }

    /// <summary>
    /// Resizes the pool to the reward count. With 5 objects and 3 rewards, objects 0–2 are
    /// activated and 3–4 deactivated. With 2 objects and 4 rewards, both are reactivated and 2
    /// clones are added. Then every active object is moved under the container and its transform is
    /// reset.
    /// </summary>
    private void CheckCreateStageRewardItem(RectTransform elemsParent)
    {
        if (m_StageRewardItems.Count > m_StageRewards.Count)
        {
            for (int i = 0; i < m_StageRewards.Count; ++i)
            {
                m_StageRewardItems[i].SetActive(true);
            }
            for (int i = m_StageRewards.Count; i < m_StageRewardItems.Count; ++i)
            {
                m_StageRewardItems[i].SetActive(false);
            }
        }
        else
        {
            int ElemCnt = m_StageRewardItems.Count;
            for (int i = 0; i < m_StageRewards.Count; ++i)
            {
                if (i < ElemCnt)
                {
                    m_StageRewardItems[i].SetActive(true);
                }
                else
                {
                    // Clones are appended, so the list index of each object stays equal to its
                    // reward index.
                    GameObject elem = GameObject.Instantiate(m_PreCommonRewardItem.gameObject);
                    m_StageRewardItems.Add(elem);
                }
            }
        }
        for (int i = 0; i < m_StageRewardItems.Count; ++i)
        {
            if (m_StageRewardItems[i].activeSelf)
            {
                CommonItemBrief elemItem = m_StageRewardItems[i].GetComponent<CommonItemBrief>();
                Transform trans = elemItem.gameObject.transform;
                trans.SetParent(elemsParent);
                GlobalFunc.InitialTransform(trans);
            }
        }
    }

    /// <summary>
    /// Same pooling as CheckCreateStageRewardItem, applied to the group scout pool and its
    /// container.
    /// </summary>
    private void CheckCreateGroupScoutRewardItem(RectTransform elemsParent)
    {
        if (m_GroupScoutRewardItems.Count > m_GroupScoutRewards.Count)
        {
            for (int i = 0; i < m_GroupScoutRewards.Count; ++i)
            {
                m_GroupScoutRewardItems[i].SetActive(true);
            }
            for (int i = m_GroupScoutRewards.Count; i < m_GroupScoutRewardItems.Count; ++i)
            {
                m_GroupScoutRewardItems[i].SetActive(false);
            }
        }
        else
        {
            int ElemCnt = m_GroupScoutRewardItems.Count;
            for (int i = 0; i < m_GroupScoutRewards.Count; ++i)
            {
                if (i < ElemCnt)
                {
                    m_GroupScoutRewardItems[i].SetActive(true);
                }
                else
                {
                    GameObject elem = GameObject.Instantiate(m_PreCommonRewardItem.gameObject);
                    m_GroupScoutRewardItems.Add(elem);
                }
            }
        }
        for (int i = 0; i < m_GroupScoutRewardItems.Count; ++i)
        {
            if (m_GroupScoutRewardItems[i].activeSelf)
            {
                CommonItemBrief elemItem = m_GroupScoutRewardItems[i].GetComponent<CommonItemBrief>();
                Transform trans = elemItem.gameObject.transform;
                trans.SetParent(elemsParent);
                GlobalFunc.InitialTransform(trans);
            }
        }
    }

    /// <summary>
    /// Passing true hides the item views first. The panel is deactivated in either case, which also
    /// removes the response listener.
    /// </summary>
    public void HideView(bool bReleaseAtlas)
    {
        if (bReleaseAtlas)
        {
            ReleaseAtlas();
        }

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sends nothing if the stage config is missing. The wait indicator is started on the response
    /// id before the request goes out. The request carries the role id, the config Id and the stage
    /// id.
    /// </summary>
    public void OnClickRewardBtn()
    {
        GuildBossStageConf conf = GuildBossLogic.Instance.GetBossStageConfByStageId(m_StageId);
        if (conf != null)
        {
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_GUILDBOSS_PLAYER_GET_PASS_STAGE_REWARD_RSP);
            GuildBossPlayerGetPassStageRewardReq msg = new GuildBossPlayerGetPassStageRewardReq();
            msg.RoleId = GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId;
            msg.Id = conf.Id;
            msg.StageId = m_StageId;
            ClientNet.SendMessage(msg);
        }
    }

    /// <summary>
    /// The text depends only on alreadyGet. The button is enabled only when the boss was killed and
    /// the reward has not been taken.
    /// </summary>
    void RefreshRewardStatus(bool isKilledBoss, bool alreadyGet)
    {
        m_RewardBtnText.text = SystemTips.GetTipsContent(alreadyGet ? "All_HaveGet" : "All_Get");
        if (isKilledBoss == true && alreadyGet == false)
        {
            m_GetRewardButton.interactable = true;
        }
        else
        {
            m_GetRewardButton.interactable = false;
        }
    }
}
