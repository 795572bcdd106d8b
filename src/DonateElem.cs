using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One item of the donate box: the item, how many the player has, and the count chosen to donate
/// (from 0 up to the count held); each change refreshes the box's total.
/// </summary>
public class DonateElem : MonoBehaviour
{
    [SerializeField]
    private CommonItemBase m_Item;
    [SerializeField]
    private Text m_HaveCountText;
    [SerializeField]
    private Text m_DonateCountText;
    [SerializeField]
    private Text m_ResQuantityText;

    private PlayerDGDonateResBox m_Parent;

    public int ItemId { get; private set; }
    // 每捐献一个获得的舞团资源
    public int DonateResQuantity { get; private set; }
    public int CurDonateItemCount { get; private set; }

    public void SetParent(PlayerDGDonateResBox parent)
    {
        m_Parent = parent;
    }

    public void Init(int itemId, int resQuantity)
    {
        ItemId = itemId;
        DonateResQuantity = resQuantity;
        CurDonateItemCount = 0;
        gameObject.SetActive(true);
        m_Item.InitItem(itemId, false, false);
        m_HaveCountText.text = ItemBagLogic.Instance.GetItemCount(itemId).ToString();
        m_ResQuantityText.text = resQuantity.ToString();
        m_DonateCountText.text = "0";
    }

    public void OnClickAdd()
    {
        SetCount(CurDonateItemCount + 1);
    }

    public void OnClickReduce()
    {
        SetCount(CurDonateItemCount - 1);
    }

    private void SetCount(int count)
    {
        CurDonateItemCount = Mathf.Clamp(count, 0, ItemBagLogic.Instance.GetItemCount(ItemId));
        m_DonateCountText.text = CurDonateItemCount.ToString();
        m_Parent.RefreshGetDGRes();
    }
}
