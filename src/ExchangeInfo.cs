/*
 * One exchange row. When InitUI gets a config object other than the current one, it rebuilds the
 * static parts: cost text, a reward preview from the first reward entry for the player's sex, and
 * the required currency item with its atlas loader. Every InitUI call refreshes owned currency,
 * times used and the button state. Update applies the currency icon once the atlas is ready. A
 * click on the exchange button asks for confirmation and then sends a claim request with the row
 * and activity ids. OnDestroy releases both atlases.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using Protocols;
using StaticData;

public class ExchangeInfo : MonoBehaviour
{
     [SerializeField]
     private Text    m_NeedCount;

     [SerializeField]
     private Text    m_CurrentCount;

     [SerializeField]
     private Text    m_ExchangeTimes;

     [SerializeField]
     private Text    m_TotleTimes;

     [SerializeField]
     private Text    m_TitleTimes;

     [SerializeField]
     private Button  m_ExchangeButton;

     [SerializeField]
     private CommonItemBrief m_TargetItem;

     [SerializeField]
     private Image   m_NeedItemIcon;

     [SerializeField]
     private Sprite[]   m_ButtonSprite;

     private int m_Id;

     private int m_ActivityId;

     private ItemStaticData m_NeedItem;

     /// <summary>
     /// The atlas loads in the background. m_IconSet stays false until Update has applied the
     /// sprite named m_IconName, and it is reset whenever the static parts are rebuilt.
     /// </summary>
     private AtlasLoader    m_AtlasLoader;
     private bool           m_IconSet   = false;
     private string         m_IconName  = null;

     public int     Id
     {
          get { return m_Id; }
     }

     /// <summary>
     /// Public so the panel can search rows by reward, and also the identity InitUI compares
     /// against to decide whether to rebuild.
     /// </summary>
     public ItemExchangeStaticData m_Config;

     /// <summary>
     /// Reflects the button state last set by InitUI: enough currency and exchanges left.
     /// </summary>
     public bool CanExchange()
     {
          return m_ExchangeButton.interactable;
     }

     /// <summary>
     /// Only an OPENING activity gets the yes/no confirmation, and Yes leads to OnClickOk. Any
     /// other status shows a tip with the activity's begin and end times.
     /// </summary>
     public void OnClickExchangeButton()
     {
          PlayerActivityStatus status = ActivityLogic.Instance.GetActivityData().GetActivityStatusById(m_ActivityId);
          if (status.activityStatus == ACTIVITY_STATUS_TYPE.OPENING)
          {
               CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ExchangeConfirm"), string.Empty), OnClickOk);
          }
          else
          {
               ActivityStaticData data = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);
               CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ActivityUnOpened",new string[2]{data.BeginTime, data.EndTime}), string.Empty));
          }  
     }

     public void OnClickExchangeItem()
     {
          // Does nothing until InitUI has set the required currency item.
          if (null != m_NeedItem)
          {
               ItemDetailViewModel model = new ItemDetailViewModel();
               model.ItemId               = m_NeedItem.Id;
               model.CanBuy               = false;
               model.ShowModel            = true;
               CommonUI.Instance.ItemDetailView.ShowUI(null, model);
          }
     }

     public void InitUI(ItemExchangeStaticData config)
     {
          // A null config logs an error and returns, leaving the previous display unchanged.
          if (null == config)
          {
               GlobalFunc.LogError("GoodsExchangeConf is null");
               return;
          }

          // This is a reference comparison. The same config object skips the rebuild and only
          // refreshes the counts and the button.
          if (m_Config != config)
          {
               m_Config         = config;
               m_ActivityId     = config.ActivityId;
               m_Id             = config.Id;
               m_NeedCount.text = config.NeedActivityCurrency.ToString();

               // Both sexes' reward strings are parsed, but only the first entry for the player's
               // sex is previewed. If the list is empty or the first entry is of another type, the
               // preview gets a default CommonItemInfo.
               RewardItem rewardItem = RewardItem.CreateAndFill(config.MaleReward, config.FemaleReward);
               var rewardItems = rewardItem.GetRewardItems(GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex);
               CommonItemInfo item = new CommonItemInfo();
               if (rewardItems != null && rewardItems.Count > 0)
               {
                    if(rewardItems[0].GetType() == typeof(GameNormalItem))
                    {
                         ItemStaticData itemData = GlobalFunc.GetStaticDataById<ItemStaticData>(((GameNormalItem)rewardItems[0]).itemId);
                         item.ItemId = itemData.Id;
                         item.Count = ((GameNormalItem)rewardItems[0]).quantity;
                         item.LeftTime = ((GameNormalItem)rewardItems[0]).duration;
                    }
                    else if(rewardItems[0].GetType() == typeof(GameResourceItem))
                    {
                         SpecialItemResStaticData itemData = GlobalFunc.GetStaticDataById<SpecialItemResStaticData>(((GameResourceItem)rewardItems[0]).ItemId);
                         item.ItemId = itemData.Id;
                         item.Count = ((GameResourceItem)rewardItems[0]).amount;
                         item.LeftTime = 0;
                    }
               }
               // The previous preview's atlas is released before the new item is drawn.
               m_TargetItem.ReleaseAtlas();
               m_TargetItem.InitItem(item, true, true);
               m_NeedItem = GlobalFunc.GetStaticDataById<ItemStaticData>(config.ActivityCurrencyID);
               m_IconName = m_NeedItem.Icon;

               // The loader is kept when the atlas path is unchanged, otherwise it is released and
               // replaced.
               if (null != m_AtlasLoader && m_AtlasLoader.AtlasName != m_NeedItem.IconPath)
               {
                    m_AtlasLoader.ReleaseAtlas();
                    m_AtlasLoader = null;
               }
               if (null == m_AtlasLoader)
               {
                    m_AtlasLoader = AtlasLoader.LoadAtlas(m_NeedItem.IconPath);
               }
               m_IconSet = false;
               // The labels are built as pieces: m_CurrentCount is "owned /", m_ExchangeTimes is
               // "(used" and m_TotleTimes is "total)".
               m_TotleTimes.text = config.ExchangeCount.ToString() + ")";
               m_TitleTimes.text = config.ExchangeCount.ToString() + SystemTips.GetTipsContent("ALL_Th");
          } 

          m_CurrentCount.text = ActivityLogic.Instance.GetActivityData().ExchangeActivityData.GetCurrencyQuantityById(m_Id).ToString() + " /";
          m_ExchangeTimes.text = "(" + ActivityLogic.Instance.GetActivityData().ExchangeActivityData.GetTimesById(m_Id).ToString();
          // exchangable is the total minus times used. Example: total 3 and used 1 leave 2. Then
          // 40 currency against a need of 50 gives a disabled button with sprite 1. Used 3 leaves
          // 0, so the button is disabled with the "already exchanged" label.
          int exchangable = config.ExchangeCount - ActivityLogic.Instance.GetActivityData().ExchangeActivityData.GetTimesById(m_Id);

          if (exchangable > 0)
          {
               var text  = m_ExchangeButton.gameObject.GetComponentInChildren<Text>();
               if (text != null)
               {
                    text.text = SystemTips.GetTipsContent("All_Convertible");
               }

               if (ActivityLogic.Instance.GetActivityData().ExchangeActivityData.GetCurrencyQuantityById(m_Id) >= config.NeedActivityCurrency)
               {
                    m_ExchangeButton.interactable = true;
                    // m_ButtonSprite needs at least two entries: index 0 is the enabled look and
                    // index 1 the disabled look.
                    m_ExchangeButton.gameObject.GetComponent<Image>().sprite = m_ButtonSprite[0];
               }
               else
               {
                    m_ExchangeButton.interactable = false;
                    m_ExchangeButton.gameObject.GetComponent<Image>().sprite = m_ButtonSprite[1];
               }
          }
          else
          {
               var text  = m_ExchangeButton.gameObject.GetComponentInChildren<Text>();
               m_ExchangeButton.interactable = false;
               m_ExchangeButton.gameObject.GetComponent<Image>().sprite = m_ButtonSprite[1];
               if (text != null)
               {
                    text.text = SystemTips.GetTipsContent("All_AlreadyConvertible");
               }
          }
     }

     void Update()
     {
          // Polls every frame until the sprite is applied once. A missing sprite still sets
          // m_IconSet, so there is no retry until the next rebuild.
          if (!m_IconSet && m_AtlasLoader != null && m_AtlasLoader.AssetReady)
          {
               SetIconSprite(m_AtlasLoader.GetSprite(m_IconName));
               m_IconSet = true;
          }
     }


     private void SetIconSprite(Sprite sprite)
     {
          if (null != sprite)
          {
               // The sprite is assigned only when none is set or the name differs.
               if (null == m_NeedItemIcon.sprite || m_NeedItemIcon.sprite.name != sprite.name)
               {
                    m_NeedItemIcon.sprite = sprite;
               }
          }
     }
     void Start()
     {
          // The click listener is added in Start, so it is added once per component.
          this.m_ExchangeButton.onClick.AddListener(delegate() { OnClickExchangeButton(); });
     }
     
     void OnClickOk()
     {
          // Sends the claim request for this row's id and activity and changes no local state.
          PlayerActivityClaimRewardReq req = new PlayerActivityClaimRewardReq();
          req.targetId = this.m_Id;
          req.activityId = this.m_ActivityId;
          ClientNet.SendMessage(req);
     }

     public void OnClickGiftBox()
     {
          // Looks up the mall good for the gift-box item. If found, it adds the good to the cart
          // and opens the quick cart, otherwise nothing happens.
          MomoGoods goodData = MomoMallData.Instance.GetMomoGoodByItemId(m_Config.GiftBoxItemId);
          if(goodData != null)
          {
               ShoppingCartData.Instance.AddCartGood(goodData.Id);
               UIManager.ShowUISync(EWndID.UI_ShoppingCart, EShoppingCartType.QuickCart);
          }
     }

     void OnDestroy()
     {
          // Releases the currency atlas and the preview's atlas.
          if (null != m_AtlasLoader)
          {
               m_AtlasLoader.ReleaseAtlas();
               m_AtlasLoader = null;
          }
          m_TargetItem.ReleaseAtlas();
     }

}
