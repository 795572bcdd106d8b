/*
 * Shows a gem's detail panel: ShowView sets up the stone control for an item id, fills the name,
 * description and source text, colours the name by gem level, and turns the buy and synthesis
 * buttons on from the gem's drop configuration. When either button is pressed, the remembered item
 * id goes to the build controller.
 */
using System;
using StaticData;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 宝石详细查看界面
/// </summary>
public class ProduceDetailView : MonoBehaviour
{
	/// <summary>
	/// 宝石名称
	/// </summary>
	[SerializeField]
	private Text m_ProduceItemName;

	/// <summary>
	/// 宝石来源
	/// </summary>

	[SerializeField] 
	private Text m_Source;

	/// <summary>
	/// 宝石描述
	/// </summary>
	[SerializeField]
	private Text m_Describe;

	/// <summary>
	/// 宝石框
	/// </summary>
	[SerializeField]
	private ProduceStoneItem m_ProduceItem;

	[SerializeField]
	private BuildUIControl m_BuildControl;

	[SerializeField]
	private GameObject m_SynBtn;

	[SerializeField]
	private GameObject m_BuyBtn;


	/// <summary>
	/// Set by ShowView and used by both button handlers.
	/// </summary>
	private int m_ItemId;

	public void ShowView(int itemId)
	{
		m_ItemId = itemId;
		m_ProduceItem.Init(itemId, false, false,null);
        if (this.m_ProduceItem.ItemStaticData != null)
        {
            m_Describe.text = m_ProduceItem.ItemStaticData.Desc;
            m_Source.text = m_ProduceItem.ItemStaticData.Tips;
            // Levels 0 to 3 map to yellow, green, blue and white; any other level leaves the name
            // colour from the previous call.
            if (m_ProduceItem.Level == 0)
            {
                m_ProduceItemName.color = Color.yellow;
            }
            else if (m_ProduceItem.Level == 1)
            {
                m_ProduceItemName.color = Color.green;
            }
            else if (m_ProduceItem.Level == 2)
            {
                m_ProduceItemName.color = Color.blue;
            }
            else if (m_ProduceItem.Level == 3)
            {
                m_ProduceItemName.color = Color.white;
            }
            m_ProduceItemName.text = this.m_ProduceItem.ItemStaticData.Name;
        }
        else
        {
            GlobalFunc.LogError("itemId is nit exist : " + itemId);
        }

		#region 获得宝石途径显示

		var dropConf = VipLogic.Instance.GetJewelDropConfByItemId(itemId);
		bool buyFlag = false;
        bool synFlag = false;
        // Drop entries of Type 2 mark the gem as buyable and Type 3 as synthesisable; other types
        // are ignored.
        for (int i = 0; i < dropConf.Count; i++)
        {
            if (dropConf[i].Type == 2)
            {
                buyFlag = true;
            }
            else if (dropConf[i].Type == 3)
            {
                synFlag = true;
            }
        }

        // Buying also needs a mall entry for this item, so a Type 2 drop alone does not show the
        // button.
        m_BuyBtn.SetActive(buyFlag && MomoMallData.Instance.GetMomoGoodByItemId(itemId) != null);

        m_SynBtn.SetActive(synFlag);
		#endregion

		gameObject.SetActive(true);
	}

	public void HideView()
	{
		m_ProduceItem.SetViewVisible(false);
		this.gameObject.SetActive(false);
	}

	public void OnClickSynBtn()
	{
		m_BuildControl.ShowSynView(m_ItemId);
	}

	public void OnClickButBtn()
    {
        m_BuildControl.ShowQuickBuyView(m_ItemId);
	}

	public void OnCloseBtn()
	{
		HideView();
	}


}
