/*
 * Renames the player's guild from a popup. ShowView shows the old name and clears the input.
 * OnClickOkBtn checks that the new name has 1 to 8 characters and that the bag holds enough rename
 * items. It then sends a rename request and closes, or else offers to buy the item.
 */
using UnityEngine;
using UnityEngine.UI;
using StaticData;
using Protocols;

/// <summary>
/// 修改公会名字弹框
/// </summary>
public class ChangeGuildName : MonoBehaviour
{
    [SerializeField]
    private Text m_OldGuildNameTxt;

    [SerializeField]
    private InputField m_NewGuildNameTxt;

    [SerializeField]
    private GameObject m_NeedItemView;

    public void ShowView(string guildName)
    {
        m_OldGuildNameTxt.text = guildName;
        m_NewGuildNameTxt.text = string.Empty;
        SetViewVisible(true);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void OnClickCancelBtn()
    {
        m_NewGuildNameTxt.text = string.Empty;
        SetViewVisible(false);
    }

    /// <summary>
    /// 点击修改名字按钮
    /// </summary>
    public void OnClickOkBtn()
    {
        // The upper limit is checked before the empty case, so each failing input shows one tip
        // and stops.
        if (m_NewGuildNameTxt.text.Length > 8)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_CharacterLimit"), string.Empty, null, false), null, false);
            return;
        }

        if(m_NewGuildNameTxt.text.Length <= 0)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent(ETipsCode.Guild_CharacterIsNull), string.Empty, null, false), null, false);
            return;
        }

        //请求修改公会名字
        int haveCount = ItemBagLogic.Instance.GetItemCount(ServerSetting.ItemSetting.renameGroupItemId);
        // The request needs at least renameGroupItemCount of the item; if that count is 1 and none
        // are held, the buy prompt appears instead.
        if (ServerSetting.ItemSetting.renameGroupItemCount <= haveCount)
        {
            RenameGuildReq msg = new RenameGuildReq();
            msg.guild_id = GamePlayer.MainPlayer.PlayerAttr.AttrData.DanceGroupId;
            msg.name = m_NewGuildNameTxt.text;
            ClientNet.SendMessage(msg);
            SetViewVisible(false);
        }
        else
        {
            var itemInfoData = GlobalFunc.GetStaticDataById<ItemStaticData>(ServerSetting.ItemSetting.renameGroupItemId);
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", itemInfoData.Name), string.Empty, null, false), SystemTips.GetTipsContent("Item_BuyNowTip"), 
              () => {
                // Confirming only starts a quick purchase, and no rename is sent from here.
                ShoppingCartLogic.Instance.OnQuickBuyItem(itemInfoData.Id, null);
            }, string.Empty, null, false);
        }
    }
}
