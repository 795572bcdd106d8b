/*
 * One entry in an egg's possible-contents list, extending CommonItemBrief with a name label, a
 * highlight frame and a click callback that passes the entry back to its owner.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using StaticData;

public class EggDetailItemElem : CommonItemBrief
{
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private GameObject m_Highlight;//鸡蛋概率展示界面，子物品的高亮背景框

    public PackageItemPreivewInfo Data;

    public Action<EggDetailItemElem> m_ItemClickAction;

    public void InitUI(PackageItemPreivewInfo data, Action<EggDetailItemElem> itemClickAction, bool isLast = false)
    {
        Data = data;

        base.InitItem(new CommonItemInfo { ItemId = data.id, Count = data.count, LeftTime = data.time }, false, true);

        // After InitItem, a null ItemStaticData makes the label fall back to SpecialResData.Res.
        if (ItemStaticData == null)
            m_ItemName.text = SpecialResData.Res;
        else
            m_ItemName.text = ItemStaticData.Name;

        m_ItemClickAction = itemClickAction;

        // The highlight frame is shown on every entry except the last one.
        m_Highlight.SetActive(!isLast);
    }

    public void OnItemBtnClick()
    {
        if (m_ItemClickAction != null)
            m_ItemClickAction(this);
    }

    public void ShowUI(bool visible)
    {
        gameObject.SetActive(visible);
        SetViewVisible(visible);
    }
}
