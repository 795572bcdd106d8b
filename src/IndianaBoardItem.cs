/*
 * Fills one row of the winners board from a server announcement. InitMsg parses the reward string
 * and formats the item name with a duration for equipment or a count otherwise. It then sizes the
 * name and item rects to their text. The stored player and item ids drive the two click handlers,
 * and RefreshUI is the entry point used by the scroll list.
 */
using UnityEngine;
using UnityEngine.UI;

public class IndianaBoardItem : MonoBehaviour, IScrollItem
{
	[SerializeField]
	private Text m_PlayerName;
	[SerializeField]
	private Text m_Content;
	[SerializeField]
	private Text m_ItemMsg;
	[SerializeField]
	private RectTransform m_PlayerRect;
	[SerializeField]
	private RectTransform m_ItemRect;

	private ulong m_PlayerId;
	private int m_ItemId;

	public void InitMsg(Protocols.IndianaAnnouncementItem item)
	{
		StaticData.IndianaItemEntry info = ActivityLogic.Instance.GetActivityData().GetLuckTreasureConfsById(item.entryId);
		// Reward string fields are 0 the item id, 1 the count and 2 the duration.
		string[] strArr = item.rewardItem.Split(',');
		int type = 0;
		int id = 0;
		int time = 0;
		if(int.TryParse( strArr[0], out id) && int.TryParse(strArr[2], out time) && int.TryParse(strArr[1], out type))
		{
			StaticData.ItemStaticData data = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(id);
			string countOrTime = null;
			if(data.IsEquip())
			{
				countOrTime = SetTimeToShow(time);
			}
			else
			{
				countOrTime = type + SystemTips.GetTipsContent("All_One");
			}
			m_PlayerName.text = item.rewardRoleName;
			// The middle argument is "10" for entry type 1 and "1" for any other type.
			m_Content.text = SystemTips.GetTipsContent("LuckTreasure_AnnounceTxt", item.dtPhase.ToString("yyyy/MM/dd"), info.Type == 1 ? "10" : "1" , item.turn.ToString());
			m_ItemMsg.text = data.Name + "(" + countOrTime + ")";
			// Widths are 7 units per counted character; for example, a 6-character name gives 42.
			m_PlayerRect.sizeDelta = new Vector2(GlobalFunc.GetTextCharCount(item.rewardRoleName) * 7, 1.2f);
			m_ItemRect.sizeDelta = new Vector2(GlobalFunc.GetTextCharCount(m_ItemMsg.text) * 7, 1.2f);
			m_ItemRect.anchoredPosition = Vector2.zero;
		}
		// Set even when parsing fails, so m_ItemId may be 0 or the id parsed before a later field
		// failed.
		this.m_PlayerId = item.rewardRoleId;
		this.m_ItemId = id;
	}

	/// <summary>
	/// Truncates to a single unit: 5399 seconds gives 89 minutes, which becomes 1 hour, and 90000
	/// seconds gives 1 day.
	/// </summary>
	private string SetTimeToShow(int time)
    {
        if (time < 0)
        {
            return SystemTips.GetTipsContent("All_Forever");
        }
        else if (time == 0)
        {
            return string.Empty;
        }
        int seconds = time % 60;
        int minutes = time / 60;
        if (minutes == 0)
        {
            return seconds + SystemTips.GetTipsContent("All_Forever");
        }
        else if (minutes < 60)
        {
            return minutes + SystemTips.GetTipsContent("All_Minute");
        }
        else
        {
            int hours = minutes / 60;
            if (hours < 24)
            {
                return hours + SystemTips.GetTipsContent("All_Hour");
            }
            else
            {
                int day = hours / 24;
                return day + SystemTips.GetTipsContent("All_Day");
            }
        }
    }

	public void OnClickPlayerView()
	{
		// Clicking your own name opens nothing.
		if(m_PlayerId != GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
		{
			CommonUI.Instance.OperatePanel.InitView(EOperateFromType.None, null, this.m_PlayerId);
		}
	}

	public void OnClickItem()
	{
		ItemDetailViewModel model = new ItemDetailViewModel()
        {
            ItemId = m_ItemId,
            CanBuy = false,
			ShowModel = true,
        };
        // Item details open with buying turned off and the model shown.
        CommonUI.Instance.ItemDetailView.ShowUI(null, model);
	}

	public void RefreshUI(object uiData)
	{
		if(uiData != null)
		{
			// Data of any other type is ignored.
			Protocols.IndianaAnnouncementItem item = uiData as Protocols.IndianaAnnouncementItem;
			if(item != null)
			{
				InitMsg(item);
			}
		}
	}

	public void Release()
	{
			
	}
}
