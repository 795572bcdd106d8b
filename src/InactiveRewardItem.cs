/*
 * Fills one reward cell of a leveled reward list and decides what a click on it does. InitUI takes
 * one of two sources, a ready item object (passed to InitItem) or a comma-separated
 * "itemId,count,level" string, and shows the reward icon, name, level label and an optional
 * "left/total" counter. A nonzero unlock type then overrides all of this with a locked task-chain
 * view. m_IsItem and m_ItemId are written during setup and read by OnClick, which either opens the
 * item detail popup under the nearest Canvas or broadcasts a UI event.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;

public class InactiveRewardItem : MonoBehaviour
{
    [SerializeField]
    private CommonItemBrief m_Reward;
    [SerializeField]
    private Text m_NameTxt;
    [SerializeField]
    private Text m_LevelTxt;
    [SerializeField]
    private Sprite[] m_BlockSprites;
    [SerializeField]
    private Image m_Blocking;
    [SerializeField]
    private Text m_TimesTxt;
    [SerializeField]
    private GameObject m_TypeImg;
    [SerializeField]
    private GameObject m_DuationTxt;
    [SerializeField]
    private GameObject m_ChainSprite;
    private int m_ItemId;
    /// <summary>
    /// True when the cell shows an item; OnClick uses it to pick between the detail popup and the
    /// "U2U_OnClickManualReward" event.
    /// </summary>
    private bool m_IsItem = false;
    //初始化未激活业务道具
    public void InitUI(GameItemBase itemBase, int UnLockType, int level,string info)
    {
        m_TimesTxt.text = string.Empty;
        m_TimesTxt.gameObject.SetActive(false);
        if (itemBase != null)
        {
            InitItem(itemBase);
            m_Blocking.sprite = m_BlockSprites[0];
            m_IsItem = true;
            // With no limit table the type badge stays hidden; with one, a level missing from the
            // left-count table keeps leftNum at 0.
            if (ManualLogic.Instance.m_TotalSendLimitLevelRewardNum!=null)
            {
                int leftNum = 0;
                int totalNum = 0;
                if (ManualLogic.Instance.m_LevelRewardLeftNumDict!=null)
                {
                    ManualLogic.Instance.m_LevelRewardLeftNumDict.TryGetValue(level, out leftNum);
                }
                ManualLogic.Instance.m_TotalSendLimitLevelRewardNum.TryGetValue(level, out totalNum);
                // A total of 0 means the level has no send limit, so both the badge and the
                // counter stay hidden; for example left 3 and total 5 shows "3/5".
                m_TypeImg.SetActive(totalNum != 0);
                if (totalNum != 0)
                {
                    m_TimesTxt.text = string.Format("{0}/{1}", leftNum, totalNum);
                    m_TimesTxt.gameObject.SetActive(true);
                }
            }
            else
            {
                m_TypeImg.SetActive(false);
            }

            // Level 0 hides the level label.
            if (level != 0)
            {
                m_LevelTxt.gameObject.SetActive(true);
                m_LevelTxt.text = SystemTips.GetTipsContent(ETipsCode.Manual_RewardLevel, level.ToString());
            }
            else
            {
                m_LevelTxt.gameObject.SetActive(false);
            }
        }
        else if (info != null)
        {
            // Fields are item id, count and level; str[2] is read, so the string needs at least
            // three fields, and int.Parse throws on any non-numeric field.
            string[] str = info.Split(',');
            if (str.Length > 0)
            {
                m_IsItem = true;
                m_ItemId = int.Parse(str[0]);
                ManulLevelConf manulConf= ManualLogic.Instance.GetManualLevelConfByLevel(int.Parse(str[2]));
                if (manulConf != null)
                {
                    // A RewardNum of -1 hides the type badge; if no config exists for the level,
                    // the badge keeps its previous state.
                    m_TypeImg.SetActive(manulConf.RewardNum != -1);
                }
                m_Reward.InitItem(new CommonItemInfo { ItemId = int.Parse(str[0]), Count = int.Parse(str[1]), LeftTime = int.Parse(str[1]) }, false);
                ItemStaticData iconConf = GlobalFunc.GetStaticDataById<ItemStaticData>(m_ItemId);
                if (iconConf != null)
                {
                    m_NameTxt.text = iconConf.Name;
                }
                m_LevelTxt.gameObject.SetActive(true);
                m_LevelTxt.text = SystemTips.GetTipsContent(ETipsCode.Manual_RewardLevel, str[2]);
            }
        }

        // Resets the shared views to the item layout before the unlock check, so a reused cell
        // does not keep a previous locked state.
        m_DuationTxt.SetActive(true);
        m_ChainSprite.SetActive(false);
        m_Reward.gameObject.SetActive(true);
        //需要解锁
        if (UnLockType != 0)
        {
            // Clearing m_IsItem makes a click broadcast the event instead of opening item details.
            m_IsItem = false;
            m_Reward.gameObject.SetActive(false);
            m_ChainSprite.SetActive(true);
            m_Blocking.sprite = m_BlockSprites[1];
            m_NameTxt.text = "解锁任务链" + UnLockType;
            m_DuationTxt.SetActive(false);
            m_TypeImg.SetActive(false);
            // The indexer throws KeyNotFoundException when UnLockType has no quest-chain config.
            m_LevelTxt.text = ManualLogic.Instance.m_DicQuestChainConf[UnLockType].QuestChainName;
            m_LevelTxt.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sets the reward icon, the name and m_ItemId from an item object. The first block matches
    /// exact runtime types only, so subclasses leave info at its defaults with ItemId 0. The second
    /// block chooses by catalog and casts, so the catalog must match the runtime type or the cast
    /// throws InvalidCastException.
    /// </summary>
    private void InitItem(GameItemBase itemBase)
    {
        EItemCatalogues itemCatalogues = itemBase.catalog;
        CommonItemInfo info = new CommonItemInfo();
        if (itemBase.GetType() == typeof(GameNormalItem))
        {
            info.ItemId = ((GameNormalItem)itemBase).itemId;
            info.Count = ((GameNormalItem)itemBase).quantity;
            info.LeftTime = ((GameNormalItem)itemBase).duration;
        }
        else if (itemBase.GetType() == typeof(GameResourceItem))
        {
            info.ItemId = ((GameResourceItem)itemBase).ItemId;
            info.Count = ((GameResourceItem)itemBase).amount;
        }
        if (itemCatalogues == EItemCatalogues.GameNormalItem)
        {
            GameNormalItem item = ((GameNormalItem)itemBase);
            m_Reward.InitItem(new CommonItemInfo { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration }, false);
            m_Reward.SetViewVisible(true);
            ItemStaticData dt = GlobalFunc.GetStaticDataById<ItemStaticData>(info.ItemId);
            m_ItemId = info.ItemId;
            if (dt != null)
            {
                m_NameTxt.text = dt.Name;
            }
        }
        else if (itemCatalogues == EItemCatalogues.Resource)
        {
            GameResourceItem item = ((GameResourceItem)itemBase);
            m_Reward.InitItem(new CommonItemInfo { ItemId = item.ItemId, Count = item.ItemCount, LeftTime = item.ItemDuration }, false);
            m_Reward.SetViewVisible(true);
            // Resource names come from a separate static table and use its Res field rather than
            // an item name.
            SpecialItemResStaticData dt = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(info.ItemId);
            m_ItemId = info.ItemId;
            if (dt != null)
            {
                m_NameTxt.text = dt.Res;
            }
        }
    }

    public void OnClick()
    {
        if (m_IsItem)
        {
            ItemDetailViewModel model = new ItemDetailViewModel();
            model.ItemId = m_ItemId;
            model.CanBuy = false;
            model.ShowModel = true;
            Transform uiCanvas = GetUiCanvas();
            CommonUI.Instance.ItemDetailView.ShowUI(uiCanvas, model);
        }
        else
        {
            EventManager.BroadcastU2UEvent("U2U_OnClickManualReward");
        }
    }
    /// <summary>
    /// Starts at the parent and climbs to the first ancestor that has a Canvas; returns null if
    /// there is none.
    /// </summary>
    private Transform GetUiCanvas()
    {
        var curParent = this.transform.parent;
        while (curParent != null && curParent.GetComponent<Canvas>() == null)
            curParent = curParent.parent;

        return curParent;
    }
}
