/*
 * Shows a guild donation resource item through the shared item base and labels it with the item's
 * name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyGuildDonateResItem : CommonItemBase {

    [SerializeField]
    private Text m_NameText;

    public void InitItem(int itemId) {
        InitItem(itemId, false, true);

        // The base InitItem call runs first because it is what loads ItemStaticData. If no static
        // data is found, the label is cleared rather than left with an earlier item's name.
        m_NameText.text = (ItemStaticData == null) ? string.Empty : ItemStaticData.Name;
    }
}
