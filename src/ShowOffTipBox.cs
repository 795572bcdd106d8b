/*
 * Shows a popup with how many show-off items the player holds and a tip built from the required
 * amount and a per-level text. Confirm is enabled only when the count meets that amount; confirm
 * sends an upgrade request and hides, while cancel only hides.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class ShowOffTipBox : MonoBehaviour {

	[SerializeField] private Text m_TipText;
	[SerializeField] private CommonItemBrief m_CommonItemBrief;
	[SerializeField] private Button m_OkBtn;
	[SerializeField] private Text m_CountText;

	public ShowOffTipBox()
	{
	}

	public void ShowUI(int collocationId)
	{
		//展示UI
		int itemExpId = ItemBagLogic.m_ShowOffItemId;
		BasicItem basicItem = ItemBagLogic.Instance.GetItem(itemExpId);
		// A missing bag entry counts as zero.
		int count = basicItem != null ? basicItem.m_nCount : 0;
        m_CommonItemBrief.InitItem(
            new CommonItemInfo { ItemId = itemExpId, Count = count , LeftTime = -1} , 
            false,
            false
        );
		// Only the zero case overwrites the count label here.
		if (count == 0)
		{
			m_CountText.text = "X0";
		}
		string _ShowOffLevelPramStr = SystemTips.GetTipsContent("ItemBag_ShowOffLevel" + collocationId.ToString());
		// The required amount is tinted yellow and passed as the first tip parameter.
		string[] _ParamStr = {"<color=#FFFF00> " + ItemBagLogic.Instance.m_ShowOffGroupMaxExp.ToString() + " </color>",_ShowOffLevelPramStr};
		m_TipText.text = SystemTips.GetTipsContent("ItemBag_OpenShowOffTip2",_ParamStr);
		this.gameObject.SetActive(true);
		//按钮置灰
		m_OkBtn.interactable = count >= ItemBagLogic.Instance.m_ShowOffGroupMaxExp;
	}

	private void HideUI()
	{
		this.gameObject.SetActive(false);
	}

	public void OnOkBtnClick()
	{
		// The request carries no fields, and the box hides without waiting for a reply.
		ClientNet.SendMessage(new ActivateShowOffGroupNextLevelReq());
		HideUI();
    }

	public void OnCancelBtnClick()
	{
		HideUI();
    }
}
