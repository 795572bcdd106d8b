/*
 * Renders one row of the quest list and turns its button clicks into quest requests or navigation.
 * The owning view sets m_IsAllType, m_AllTaskCount and m_CoupleTaskView before it assigns
 * QuestItem. The QuestItem setter reads those fields to choose how to fill the row: a single quest
 * uses the static quest table, while the aggregate row uses the completed count and reward strings
 * from the server settings. The setter then shows one status button based on the quest flag. The
 * click handlers later use the stored quest id and the conf found during that assignment.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;
using StaticData;


public class CoupleTaskItem : MonoBehaviour
{
    [SerializeField]
    private Button m_GetBtn;
    [SerializeField]
    private Button m_GreetingBtn;
    [SerializeField]
    private Button m_UnCompleteBtn;
    [SerializeField]
    private Button m_CompleteBtn;
    [SerializeField]
    private Button m_GoCompleteBtn;

    [SerializeField]
    private Text m_NameText;
    [SerializeField]
    private Text m_DetailText;
    [SerializeField]
    private Text m_IntimacyText;
    [SerializeField]
    private Text m_LoveValueText;
    [SerializeField]
    private Text m_ProcessText;

    [SerializeField]
    private Transform m_RewardItems;
    [SerializeField]
    private ActivityRewardItem[] m_rewards;
    [SerializeField]
    private GameObject m_VipExtraReward;
    [SerializeField]
    private Image m_VipImage;
    [SerializeField]
    private Text m_VipExtraText;

    /// <summary>
    /// Marks the aggregate row, whose quest id is 0. It must be set before QuestItem, because the
    /// setter branches on it.
    /// </summary>
    public bool m_IsAllType = false;
    /// <summary>
    /// Denominator of the aggregate row's progress text. It is read only when m_IsAllType is true.
    /// </summary>
    public int m_AllTaskCount;

    public CoupleTaskView m_CoupleTaskView
    {
        get;
        set;
    }

    /// <summary>
    /// The aggregate row claims through a separate request that carries no id, while a single row
    /// sends its own quest id.
    /// </summary>
    public void OnClickGetBtn()
    {
        if (m_IsAllType)
        {
            ActivityLogic.Instance.SendLoverDateGrossQuestRewardReq();
        }
        else
        {
            ActivityLogic.Instance.SendLoverDateQuestRewardReq(m_QuestItem.id);
        }
    }

    public void OnClickGreetingBtn()
    {
        if (m_CoupleTaskView != null)
        {
            m_CoupleTaskView.OnClickGreetingBtn();
        }
    }

    /// <summary>
    /// conf is set only for non-aggregate rows, so this does nothing on the aggregate row. Type 1
    /// pulses the owning view's buttons. Types 2 and 3 request automatic room creation, join the
    /// dance lobby, record the location and open the lobby window. Any other type does nothing.
    /// </summary>
    public void OnClickGoComplete()
    {
        if (conf != null)
        {
            if (conf.Type == 1)
            {
                m_CoupleTaskView.ShakeBtn();
           
            }
            else if(conf.Type == 2 || conf.Type == 3)
            {
                WaitRoomLogic.waitRoomlogic.IsAutoCreateRoom = true;
                SceneLogic.Instance.JoinLobbyReq(ESceneTypeDef.DanceLobby, false, 0);
                GlobalDefine.s_CurPlayerLocation = EPlayerLocation.DANCELOBBY;

                UIManager.ShowUISync(EWndID.UI_DanceLobby, null, EWndID.UI_World);
            }
        }
    }

    Protocols.QuestItem m_QuestItem;
    /// <summary>
    /// Static config for a single quest. It stays null on the aggregate row.
    /// </summary>
    LoverDateQuestConf conf = null;

    public Protocols.QuestItem QuestItem
    {
        get {return m_QuestItem;}
        set
        {
            m_QuestItem = value;
            if (!m_IsAllType)
            {
                // The dictionary indexer throws if the id is absent, which is why
                // CoupleTaskView.CheckCreateElem skips unknown ids before it assigns QuestItem.
                conf = CoupleLogic.Instance.LoverDateQuestStaticDic[m_QuestItem.id];
                int vipExtraValue = 0;               
                // The VIP bonus applies only when IsVip is set and VipFairy equals 2. Otherwise it
                // stays 0 and the bonus badge is hidden below.
                if (GamePlayer.MainPlayer.PlayerAttr.AttrData.IsVip && GamePlayer.MainPlayer.PlayerAttr.AttrData.VipFairy == 2)
                {
                    vipExtraValue = VipLogic.Instance.GetLoveValueByVipLevel(GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
                }
                m_NameText.text = "【" + conf.Name + "】";
                m_DetailText.text = conf.Desc;
                m_LoveValueText.text = SystemTips.GetTipsContent("Couple_LoveValue") + ":" + conf.Reward1.ToString();               

                if (vipExtraValue > 0)
                {
                    m_VipExtraReward.SetActive(true);
                    m_VipImage.sprite = CommonUI.Instance.GetVipSmallSprite(true, GamePlayer.MainPlayer.PlayerAttr.AttrData.VipLevel);
                    m_VipExtraText.text = "+" + vipExtraValue.ToString();
                }
                else
                {
                    m_VipExtraReward.SetActive(false);
                }
                m_IntimacyText.text = SystemTips.GetTipsContent("Couple_Intimacy") + ":" + conf.Reward2.ToString();

                // For example, count 3 with Param 5 shows "(3/5)".
                m_ProcessText.text = "(" + m_QuestItem.count.ToString() + "/" + conf.Param.ToString() + ")";
            }
            else
            {
                m_NameText.text = "【" + SystemTips.GetTipsContent("Couple_CompleteAllTaskTip") + "】";
                // For example, 2 quests completed or rewarded out of 6 shows "(2/6)".
                m_ProcessText.text = "(" + m_QuestItem.count.ToString() + "/" + m_AllTaskCount.ToString() + ")";

                InitRewardItems();
            }

            // All five buttons are hidden first so that a reused row keeps no button from its
            // previous quest. Only one is then shown: while not completed, the aggregate row gets
            // m_UnCompleteBtn and a single row gets m_GoCompleteBtn. Any flag other than Completed
            // or Not_Completed shows m_CompleteBtn.
            m_GetBtn.gameObject.SetActive(false);
            m_UnCompleteBtn.gameObject.SetActive(false);
            m_GreetingBtn.gameObject.SetActive(false);
            m_CompleteBtn.gameObject.SetActive(false);
            m_GoCompleteBtn.gameObject.SetActive(false);

            if (m_QuestItem.flag == EQuestFlag.Completed)    //完成任务：领取
            {
                m_GetBtn.gameObject.SetActive(true);
            }
            else if (m_QuestItem.flag == EQuestFlag.Not_Completed)
            {
                m_UnCompleteBtn.gameObject.SetActive(m_IsAllType);
                m_GoCompleteBtn.gameObject.SetActive(!m_IsAllType);
            }
            else   //已完成
            {
                m_CompleteBtn.gameObject.SetActive(true);
            }

            // Aggregate rows show item rewards, and single rows show the love and intimacy texts
            // instead.
            m_RewardItems.gameObject.SetActive(m_IsAllType);
            m_LoveValueText.gameObject.SetActive(!m_IsAllType);
            m_IntimacyText.gameObject.SetActive(!m_IsAllType);
        }
    }

    /// <summary>
    /// If the setting is null, the method returns early and leaves the slots as they were. The
    /// reward string is chosen by the player's sex, split on '|' into entries, then split on ','
    /// into "id,count" or "id,count,lefttime". Entry i fills slot i, so an empty or malformed entry
    /// leaves its slot hidden. For example, "101,2||103,1,3600" fills slots 0 and 2. int.Parse
    /// throws on non-numeric fields.
    /// </summary>
    private void InitRewardItems()
    {
        if (ServerSetting.LoverDateSetting == null)
            return;

        for (int j = 0; j < m_rewards.Length; j++)
        {
            m_rewards[j].gameObject.SetActive(false);
        }

        string newprize = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex == ESex.Female ? ServerSetting.LoverDateSetting.grossQuestFemaleReward : ServerSetting.LoverDateSetting.grossQuestMaleReward;
        string[] rewardItems = newprize.Split('|');
        for (int i = 0; i < rewardItems.Length; i++)
        {
            if (!string.IsNullOrEmpty(rewardItems[i]))
            {
                string[] item = rewardItems[i].Split(',');

                if (item.Length == 2)
                {
                    m_rewards[i].gameObject.SetActive(true);
                    m_rewards[i].InitItem(new CommonItemInfo()
                    {
                        ItemId = int.Parse(item[0]),
                        Count = int.Parse(item[1])
                    });
                }
                else if (item.Length == 3)
                {
                    m_rewards[i].gameObject.SetActive(true);
                    m_rewards[i].InitItem(new CommonItemInfo()
                    {
                        ItemId = int.Parse(item[0]),
                        Count = int.Parse(item[1]),
                        LeftTime = int.Parse(item[2])
                    });
                }
            }
        }
    }
}
