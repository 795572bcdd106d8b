/*
 * Shows one barbecue food row and runs its purchase flow. Init stores the entry, requests the icon
 * atlas through HandleLoader, and fills the name, description, stat bonuses and price. Update
 * polls the loader each frame and applies the icon sprite once the atlas is ready, using IconSet
 * so this happens only once per load. A buy click shows a confirmation dialog, preceded by a
 * replace-outfit dialog when the food's buff rewards an item different from the one worn in that
 * slot. The final yes calls HandleBuyFunc, which either sends the purchase request or passes
 * OnClickBuyBtn to the not-enough-items handler so the flow can run again.
 */
using UnityEngine;
using StaticData;
using UnityEngine.UI;
using Protocols;

public class BBQMenuItem : MonoBehaviour
{
    /// <summary>
    /// True when no icon work is pending: either the entry has no icon path or name, or Update has
    /// already handled the sprite. Update acts only while this is false.
    /// </summary>
    protected bool IconSet { get; private set; }

    [SerializeField]
    private Image m_Icon;

    [SerializeField]
    private CommonItemBase m_CurrencyItem;

    [SerializeField]
    private Text m_ItemName;

    [SerializeField]
    private Text m_Des;

    [SerializeField]
    private Text m_CurrencyQuantity;

    [SerializeField]
    private Image m_AddIcon;

    [SerializeField]
    private Text[] m_TextValues;


    /// <summary>
    /// Atlas for the current entry's icon. It is released when HandleLoader replaces it or when the
    /// row is hidden.
    /// </summary>
    private AtlasLoader m_AtlasLoader;


    private BarbecueTypeEntry m_Entry;

    public void OnClickBuyBtn()
    {
        //如果此烧烤道具有换装类型Buff，弹提示确认
        ItemStaticData buyItem;

        var buffEntry = PartyLogic.partyLogic.PartyData.GetBuffEntry(m_Entry.BuffId);
        if (buffEntry != null && !string.IsNullOrEmpty(buffEntry.RewardItem))
        {
            // RewardItem must split into exactly three comma-separated parts whose first part
            // parses as an integer item id. Otherwise the outfit check is skipped and the plain
            // purchase dialog follows.
            string[] items = buffEntry.RewardItem.Split(new[] { ',' });
            int id = 0;

            if (items != null && items.Length == 3 && int.TryParse(items[0], out id))
            {
                ItemStaticData rewardItemData = GlobalFunc.GetStaticDataById<ItemStaticData>(id);

                ItemStaticData wornItemData = null;

                // FittingCloths is indexed by the reward item's Type, so the comparison is with
                // whatever is worn in that same slot. An empty slot leaves wornItemData null and
                // adds no extra prompt.
                if (rewardItemData != null && GamePlayer.MainPlayer.RoleFitting.FittingCloths[rewardItemData.Type] != null)
                    wornItemData = GamePlayer.MainPlayer.RoleFitting.FittingCloths[rewardItemData.Type].ItemStaticData;

                // The extra dialog appears only when a different item is worn. The return stops
                // the plain purchase dialog below from also opening, since its yes callback opens
                // that dialog itself.
                if (rewardItemData != null && wornItemData != null && rewardItemData.Id != wornItemData.Id)
                {
                    CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                          new TipsBoxContent(SystemTips.GetTipsContent("Party_WhetherReplaceEquipWithBuff"), string.Empty),

                          delegate() 
                              {
							      buyItem = GlobalFunc.GetStaticDataById<ItemStaticData>(m_Entry.CurrencyId);
                              if (buyItem != null)
                              {
                                  CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                                          new TipsBoxContent(SystemTips.GetTipsContent("Party_WhetherBuyBBQItem",
                                              new[] { m_Entry.Description, m_Entry.ConsumeQuantity.ToString(), buyItem.Name }), string.Empty),
                                              HandleBuyFunc);
                              }
                          }
                      );

                    return;
                }
            }
		}

			// Reached when there is no buff, no reward item, an unparsable reward, or the reward
			// already matches the worn item.
			buyItem = GlobalFunc.GetStaticDataById<ItemStaticData>(m_Entry.CurrencyId);
        if (buyItem != null)
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(
                    SystemTips.GetTipsContent("Party_WhetherBuyBBQItem",
                        new[] { m_Entry.Description, m_Entry.ConsumeQuantity.ToString(), buyItem.Name }),
                    string.Empty),
                    HandleBuyFunc);
        }
    }

    void HandleBuyFunc()
    {
        // Compares the owned count of the currency item with the entry's price.
        if (ItemBagLogic.Instance.GetItemCount(m_Entry.CurrencyId) < m_Entry.ConsumeQuantity)
        {
            ShoppingCartLogic.Instance.HandleItemNotEnough(m_Entry.CurrencyId, OnClickBuyBtn);
        }
        else
        {
            PlayerBarbecueFoodBuyReq req = new PlayerBarbecueFoodBuyReq();
            // The request carries only the entry id.
            req.entryId = m_Entry.Id;
            ClientNet.SendMessage(req);
        }
    }

    public void Init(BarbecueTypeEntry entry)
    {
        m_Entry = entry;
        // HandleLoader runs first, so the previous entry's atlas is released and the icon is
        // hidden before the new data is shown.
        HandleLoader();

        if (ServerSetting.PartySetting != null && ServerSetting.PartySetting.sandData != null)
        {
            // The currency icon is set only when the server's party sand data exists. Otherwise
            // m_CurrencyItem keeps its earlier state.
            m_CurrencyItem.InitItem(ServerSetting.PartySetting.sandData.SandBeachCurrencyItemId, false, false);
            m_CurrencyItem.SetViewVisible(true);
        }
        m_ItemName.text = entry.ItemName;
        m_Des.text = entry.Description;

        // Each stat slot shows its text and parent only for a nonzero value. For example, Exp 5
        // shows "+5" in slot 0, and Exp 0 hides slot 0.
        if (entry.Exp != 0)
            m_TextValues[0].text = "+" + entry.Exp;
        m_TextValues[0].transform.parent.gameObject.SetActive(entry.Exp != 0);

        if (entry.FoodMount != 0)
            m_TextValues[1].text = "+" + entry.FoodMount;
        m_TextValues[1].transform.parent.gameObject.SetActive(entry.FoodMount != 0);

        if (entry.Activity != 0)
            m_TextValues[2].text = "+" + entry.Activity;
        m_TextValues[2].transform.parent.gameObject.SetActive(entry.Activity != 0);

		if(entry.SocialExp != 0)
			m_TextValues[3].text = "+" + entry.SocialExp;
		// The social-exp slot also needs at least one of the other three values to be zero or
		// below. For example, Exp 10, FoodMount 5, Activity 3 and SocialExp 2 hides it, while the
		// same values with Activity 0 show it.
		m_TextValues[3].transform.parent.gameObject.SetActive(entry.SocialExp != 0
			&& (entry.Exp <= 0 || entry.FoodMount <= 0 || entry.Activity <= 0));

        m_CurrencyQuantity.text = entry.ConsumeQuantity.ToString();
        SetVisible(true);
    }

    public void SetCurrencyQuantity(int quantity)
    {
        m_CurrencyQuantity.text = quantity.ToString();
    }

    void HandleLoader()
    {
        // The old loader is kept until the new atlas has been requested and is released only
        // afterwards.
        AtlasLoader oldLoader = m_AtlasLoader;
        if (!string.IsNullOrEmpty(m_Entry.IconPath) && !string.IsNullOrEmpty(m_Entry.IconName))
        {
            m_AtlasLoader = AtlasLoader.LoadAtlas(m_Entry.IconPath);
            IconSet = false;
        }
        else
        {
            m_AtlasLoader = null;
            IconSet = true;
        }

        if (oldLoader != null)
            oldLoader.ReleaseAtlas();

        // The icon stays hidden until Update assigns a sprite from the loaded atlas.
        m_Icon.gameObject.SetActive(false);
    }

    public void SetVisible(bool visible)
    {
        // Hiding releases the atlas and clears IconSet, so a hidden row has no loader until Init
        // calls HandleLoader again. Showing alone does not reload anything.
        if (!visible)
        {
            m_CurrencyItem.SetViewVisible(false);
            if (m_AtlasLoader != null)
            {
                m_AtlasLoader.ReleaseAtlas();
                m_AtlasLoader = null;
            }

            IconSet = false;
            m_Icon.gameObject.SetActive(false);
        }
        this.gameObject.SetActive(visible);
    }

    protected virtual void Update()
    {
        // Once the atlas is ready, the sprite is looked up by IconName. A missing sprite logs an
        // error and leaves the icon hidden, and IconSet becomes true either way, so the lookup is
        // not retried.
        if (!IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
        {
            Sprite sprite = m_AtlasLoader.GetSprite(m_Entry.IconName);

            if (sprite != null)
            {
                m_Icon.sprite = sprite;
                m_Icon.gameObject.SetActive(true);
            }
            else
            {
                m_Icon.gameObject.SetActive(false);
                GlobalFunc.LogError(m_Entry.IconName + " is not exist in " + m_AtlasLoader.AtlasName); 
            }

            IconSet = true;
        }
    }
}
