/*
 * Shows the result of a stage rush: the boss head icon, the star count the stage has earned, the
 * stage name, the friendship amount and the reward items. ShowRewardView is the entry point. It
 * calls InitBossUI, which starts an atlas load, and Update then polls until the atlas is ready and
 * assigns the icon once. Hiding through SetViewVisible(false) releases the atlas and resets the
 * icon state. The continue button broadcasts the stage id recorded in InitBossUI.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class MoppingSucView : MonoBehaviour {

    [SerializeField]    private Image m_BossIcon;
    [SerializeField]    private Image[] m_BossStars;
    [SerializeField]    private Text m_StageInfo;
    [SerializeField]    private Text m_FriendShipTxt;


    [SerializeField]    private RectTransform   m_RewardContainer;
    [SerializeField]    private GameObject      m_PreReward;

    private AtlasLoader m_AtlasLoader;
    private string m_IconName;
    /// <summary>
    /// When false, Update still has an icon to assign from m_AtlasLoader. When true, no icon work
    /// is pending.
    /// </summary>
    private bool m_IconSet = false;
    private int mCurStageId;

    private List<GameItemBase> m_RewardInfos = new List<GameItemBase>();
    private List<CommonItemBrief> m_RewardList = new List<CommonItemBrief>();

    /// <summary>
    /// Parents the view under trans and stretches it to fill that parent, using full anchors and
    /// zero offsets, with z reset and unit scale.
    /// </summary>
    public void InitView(Transform trans)
    {
        RectTransform trform = this.transform.GetComponent<RectTransform>();
        trform.SetParent(trans);
        trform.localScale = Vector3.one;
        Vector3 pos = trform.anchoredPosition3D;
        pos.z = 0;
        trform.anchoredPosition3D = pos;
        trform.anchorMin = Vector2.zero;
        trform.anchorMax = Vector2.one;
        trform.offsetMax = Vector2.zero;
        trform.offsetMin = Vector2.zero;
    }

    public void ShowRewardView(int stageId, string rewards)
    {
        InitBossUI(stageId);
		m_RewardInfos = RewardItem.CreateAndFill(rewards, rewards).GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);

        int count = 0;
        for(int i = 0; i < m_RewardInfos.Count; ++i)
        {
            GameItemBase item = m_RewardInfos[i];
            if(item.GetType() == typeof(GameResourceItem))
            {
                GameResourceItem resItem = (GameResourceItem)item;
                // Ids 200 to 255 are pulled out as friendship. With several matches the last count
                // wins, and --i offsets the index shift caused by RemoveAt.
                if(resItem.ItemId >= 200 && resItem.ItemId <= 255)
                {
                    count = resItem.ItemCount;
                    m_RewardInfos.RemoveAt(i);
                    --i;
                }
            }
        }

        if(count > 0)
        {
            m_FriendShipTxt.text = count.ToString();
        }

        m_FriendShipTxt.gameObject.SetActive(count > 0);

        GlobalFunc.CheckCreateRewardItem(m_RewardInfos,m_RewardList, m_PreReward, m_RewardContainer, true);

        SetViewVisible(true);
    }

    public void OnClickReturnBtn()
    {
        SetViewVisible(false);
    }

    public void OnClickContinueBtn()
    {
        // Sends the stage id stored by InitBossUI. DONT_REQUIRE_LISTENER lets the broadcast go out
        // even when nothing is listening.
        EventManager.BroadcastU2UEvent<int>( "U2U_Drama_ClickRushContinue",mCurStageId, MessengerMode.DONT_REQUIRE_LISTENER);
        
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        if(!visible)
        {
            if(m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }
            m_IconSet = false;
            m_BossIcon.gameObject.SetActive(false);
        }
    }

    private void InitBossUI(int stageId)
    {
        mCurStageId = stageId;
        DramaStageEntry stageEntry = DramaLogic.Instance.GetStageEntryByStageId(stageId);
        // mCurStageId is already set at this point, so continue still broadcasts this stage even
        // though the name and stars stay unchanged.
        if(stageEntry == null)
        {
            return;
        }

        DramaBossConf bossConfEntry = DramaLogic.Instance.GetDramaBossConfByBossId(stageEntry.BossID);
        if(bossConfEntry != null)
        {
            // The old loader is released only after the new one is assigned, so the same atlas is
            // not dropped and reloaded in between.
            AtlasLoader oldAtlas = m_AtlasLoader;
            m_IconName = bossConfEntry.HeadIcon;
            if(!string.IsNullOrEmpty(bossConfEntry.Atlas) && !string.IsNullOrEmpty(bossConfEntry.HeadIcon))
            {
                m_AtlasLoader = AtlasLoader.LoadAtlas(bossConfEntry.Atlas);
                m_IconSet = false;
            }
            else
            {
                m_AtlasLoader = null;
                // With no atlas or icon name there is nothing to load, so the icon is marked done
                // and stays hidden.
                m_IconSet = true;
            }

            if(oldAtlas != null)
            {
                oldAtlas.ReleaseAtlas();
            }
            m_BossIcon.gameObject.SetActive(false);

            StageDataInfo stageData = DramaLogic.Instance.GetStageInfoByStageId(stageId);
			m_StageInfo.text = SystemTips.GetTipsContent(ETipsCode.Drama_RushSucStageTips,
			                                             new string[]{stageEntry.Name});

            // Walks from the highest star down and shows star i when i is at most stageData.Star.
            // For example, with 3 stars and Star = 2, index 2 is hidden and indices 0 and 1 are
            // shown.
            for(int i = m_BossStars.Length; i > 0; --i)
            {
                if(i > stageData.Star)
                {
                    m_BossStars[i - 1].gameObject.SetActive(false);
                    continue;
                }
                m_BossStars[i - 1].gameObject.SetActive(true);
            }
        }   
    }

    void Update()
    {
        if(!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sp = m_AtlasLoader.GetSprite(m_IconName);
            if(sp != null)
            {
                m_BossIcon.sprite = sp;
                m_BossIcon.gameObject.SetActive(true);
            }
            else
            {
                m_BossIcon.gameObject.SetActive(false);
                GlobalFunc.LogError(m_IconName + " is not exist in " + m_AtlasLoader.AtlasName);
            }
            // Marked done even when the sprite is missing, so the error is logged once rather than
            // on every frame.
            m_IconSet = true;
        }
    }
}
