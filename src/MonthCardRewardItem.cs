/*
 * Fills one reward slot from a reward entry: the base item setup, plus a caption of the item name
 * with the count added when it is above one.
 */
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class MonthCardRewardItem : CommonItemBase
{
    [SerializeField]
    Text mTxtDesc;

    public override void InitItem(int itemId, bool showModel = true, bool canBuy = true)
    {
        base.InitItem(itemId, showModel, canBuy);
    }

    public void RefreshItem(GameItemBase itemInfo)
    {
        GameNormalItem gameItem = itemInfo as GameNormalItem;

        if (null != gameItem)
        {
            InitItem(gameItem.ItemId, false, true);
            mTxtDesc.text = string.Empty;
            // Example: a count of 3 gives the name followed by "  X3", and a count of 1 gives the
            // name alone.
            if (gameItem.ItemCount > 1)
            {
                mTxtDesc.text = ItemStaticData.Name + "  X" + gameItem.ItemCount;
            }
            else
            {
                mTxtDesc.text = ItemStaticData.Name;
            }


        }
    }

}
