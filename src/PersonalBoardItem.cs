/*
 * Extends the common item brief with a wish item ID, which Init stores together with the item info
 * and WishItemId reads back.
 */
using StaticData;
using Protocols;
using UnityEngine;
using UnityEngine.UI;


public class PersonalBoardItem : CommonItemBrief
{
    public int WishItemId
    {
        get
        {
            return m_WishItemId;
        }
    }
    int m_WishItemId;

    public void Init(CommonItemInfo info, int id)
    {
        InitItem(info, true, true);
        m_WishItemId = id;
    }
}
