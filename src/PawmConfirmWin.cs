/*
 * Confirmation popup for trading one configured item for a return item. ShowView finds the hock
 * shop entry whose Id matches, fills in the cost and return icons and counts, and remembers that
 * Id. OnClickConfirm sends the remembered Id to the server and waits for the hock response. Cancel
 * only hides the popup.
 */
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

public class PawmConfirmWin : MonoBehaviour
{

	/// <summary>
	/// 消耗物品icon
	/// </summary>
	[SerializeField]
	private CommonItemBase m_ItemIcon;
	/// <summary>
	/// 消耗物品数量
	/// </summary>
	[SerializeField]
	private Text m_ItemCount;
	/// <summary>
	/// 返还物品icon
	/// </summary>
	[SerializeField]
	private CommonItemBase m_MoneyIcon;
	/// <summary>
	/// 返还物品数量
	/// </summary>
	[SerializeField]
	private Text m_MoneyCount;

	private int m_hockId;

	/// <summary>
	/// If the dictionary is null or no entry matches, the popup still opens. The icons, counts and
	/// m_hockId then keep whatever the last successful call set.
	/// </summary>
	public void ShowView(int Id)
	{
		Dictionary<int, HockShopConf> dict = ActivityLogic.Instance.GetActivityData().HockShopConfs;
		if (dict != null)
			foreach (KeyValuePair<int, HockShopConf> kvPair in dict)
		{
			if(kvPair.Value.Id == Id)
			{
				m_hockId = Id;
				m_ItemIcon.InitItem(kvPair.Value.CostItemId);
				m_ItemCount.text = "x" + kvPair.Value.CostCount.ToString();
				m_MoneyIcon.InitItem(kvPair.Value.ReturnItemId);
				m_MoneyCount.text = kvPair.Value.ReturnCount.ToString();
				break;
			}
		}

		gameObject.SetActive(true);
	}

	public void OnClickConfirm()
	{
		PlayerItemHockReq ntf = new PlayerItemHockReq();
	    ntf.hockConfId = m_hockId;
		ClientNet.SendMessage(ntf);
		// The network wait overlay stays up until the hock response protocol arrives.
		CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[]{ ProtoID.CMD_PLAYER_ACTIVITY_ITEM_HOCK_RSP }, false);

		gameObject.SetActive(false);
	}

	public void OnClickCancle()
	{
		gameObject.SetActive(false);
	}
}
