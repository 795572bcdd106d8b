/*
 * Shows the BBQ menu together with the sand beach currency item and how many of it the player
 * holds. The count is read from ItemBagLogic when the view opens, when RefreshCostItemQuantity is
 * called, and on each item bag update while the object is enabled. Each read needs PartySetting
 * and its sandData to be non-null; otherwise the text keeps its old value.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using UnityEngine.UI;

public class MenuControl : MonoBehaviour
{
    [SerializeField]
    private BBQMenuView m_BBQView;

    [SerializeField]
    private GroceryStore m_GroceryStore;

    [SerializeField]
    private List<Toggle> m_TopToggles;

    [SerializeField]
    private CommonItemBase m_CommonItem;

    [SerializeField]
    private Text m_Quantity;

    private int m_ToggleIndex = -1;

    public void ShowView()
    {
        m_BBQView.ShowView();
        if (ServerSetting.PartySetting != null && ServerSetting.PartySetting.sandData != null)
        {
            m_CommonItem.InitItem(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId, true, true);
            m_CommonItem.SetViewVisible(true);
            m_Quantity.text = ItemBagLogic.Instance.GetItemCount(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId).ToString();
        }
        // Activation comes last, and OnEnable then registers the item bag listener, so counts are
        // tracked only while the menu is shown.
        gameObject.SetActive(true);
    }

    public void RefreshCostItemQuantity()
    {
        if (ServerSetting.PartySetting != null && ServerSetting.PartySetting.sandData != null)
        {
            m_Quantity.text = ItemBagLogic.Instance.GetItemCount(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId).ToString();
        }
    }
    public void HideView()
    {
        m_CommonItem.SetViewVisible(false);
        // Deactivating triggers OnDisable, which removes the item bag listener.
        gameObject.SetActive(false);
    }


    void OnEnable()
    {
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnUpdateItemNtf);
    }

    /// <summary>
    /// The updated item list is ignored; the count is always re-read from the bag.
    /// </summary>
    void OnUpdateItemNtf(List<GridItem> list)
    {
        if (ServerSetting.PartySetting != null && ServerSetting.PartySetting.sandData != null)
        {
            m_Quantity.text = ItemBagLogic.Instance.GetItemCount(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId).ToString();
        }
    }
}
