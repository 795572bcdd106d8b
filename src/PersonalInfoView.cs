/*
 * Shows one player's profile on the personal board. RefreshView stores the given PlayerAttrData in
 * AttrData and fills in text, icons, the experience bar, wish items and buffs; buffs are shown
 * only when the profile is the local player's. A null argument, or the component being disabled,
 * clears the view through ClearView. The edit buttons and the add-friend button follow
 * m_PersonalBoardControl.IsSelf(). The edit and popularity handlers first check the bag for a
 * configured item, then either open a dialog that sends a request or offer a quick purchase. Wish
 * and buff rows are pooled, so items created once are reused or hidden on later refreshes.
 */
using UnityEngine;
using Protocols;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using StaticData;

public class PersonalInfoView : MonoBehaviour
{

    //基础资料
    [SerializeField]
    private FaceItem m_FaceItem;
    [SerializeField]
    private Image m_SexImg;
    [SerializeField]
    private Text m_PlayerIdText;
    [SerializeField]
    private Image m_VIP;
    [SerializeField]
    private Text m_PlayerNameText;
    [SerializeField]
    private Button m_ChangeNameBtn;
    [SerializeField]
    private Text m_MomoNameText;
    [SerializeField]
    private Text m_WutuanNameText;
    [SerializeField]
    private GameObject m_QinglvLabel;
    [SerializeField]
    private GameObject m_BanlvLabel;
    [SerializeField]
    private Text m_LoverText;
    [SerializeField]
    private Text m_PopularityValueText;
    [SerializeField]
    private Text m_LevelText;
    [SerializeField]
    private Image m_ExpBarBkg;
    [SerializeField]
    private Image m_ExpBarSlider;
    [SerializeField]
    private Text m_ExpText;
    [SerializeField]
    private Text m_LocationText;
    [SerializeField]
    private Button m_ChangeLocationBtn;
    [SerializeField]
    private Button m_ChangeBirthdayBtn;
    [SerializeField]
    private Text m_BirthdayText;
    [SerializeField]
    private Image m_ConstellationIcon;
    [SerializeField]
    private InputField m_SignatureText;

    [SerializeField]
    private PersonalBoardControl m_PersonalBoardControl;

    [SerializeField]
    private Button m_AddFriendBtn;

    [SerializeField]
    private Sprite[] m_AvatarSpriteArr;
    [SerializeField]
    private Sprite[] m_ConstellationSpriteArr;

    [SerializeField]
    private GameObject m_WishItemPre;
    [SerializeField]
    private RectTransform m_BuffContainer;
    [SerializeField]
    private BuffItem m_BuffItemPrefab;
    /// <summary>
    /// Replaced on each RefreshBuff. Entry i is bound to m_BuffItems[i], so both lists are read by
    /// the same index.
    /// </summary>
    private List<BuffData> m_ShowBuffDatas = new List<BuffData>();
    private List<BuffItem> m_BuffItems = new List<BuffItem>();
    /// <summary>
    /// Pool of wish item views. Entry i shows the i-th wish of the last refresh, and items beyond
    /// the current wish count stay hidden rather than being destroyed.
    /// </summary>
    private List<PersonalBoardItem> m_ItemList = new List<PersonalBoardItem>();
    [SerializeField]
    private Transform m_WishItemParent;
    [SerializeField]
    private Button m_WishBtn;
    [SerializeField]
    private GameObject m_GOMaskSex;
    [SerializeField]
    private Image m_MaskSexImg;

    private StaticDataStorage m_LevelExpData;

    /// <summary>
    /// Cached by ResetAddFriendBtn, and only for other players. OnAddFriendBtnClick picks its
    /// action from this value rather than asking FriendLogic again.
    /// </summary>
    private ERelationType m_RelationType;

    /// <summary>
    /// Set from the board control during RefreshView. ResetAddFriendBtn reads it, so it has to be
    /// set before that call.
    /// </summary>
    private bool m_IsSelf = false;

    public PlayerAttrData AttrData { get; private set; }

    /// <summary>
    /// Reads AttrData, so it can only run after RefreshView has been given data. For the local
    /// player it reloads the sorted buff list and syncs the pooled items; for anyone else it just
    /// hides the container.
    /// </summary>
    public void RefreshBuff()
    {
        if (AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            m_BuffContainer.gameObject.SetActive(true);
            m_ShowBuffDatas = BuffLogic.Instance.GetSortedBuffs();
            CheckCreateBuffItem();
        }
        else
        {
            m_BuffContainer.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The order of steps matters. AttrData is assigned first because RefreshFace, ResetLevelExpBar
    /// and RefreshBuff read the property rather than the argument. m_IsSelf is then set before
    /// ResetAddFriendBtn reads it.
    /// </summary>
    public void RefreshView(PlayerAttrData attrData)
    {
        AttrData = attrData;
        if (AttrData == null)
        {
            ClearView();
        }
        else
        {
            //基础资料
            RefreshFace();
            // The mask-sex badge is shown only for a value other than None, and the image is
            // resized to its sprite.
            if (attrData.MaskSex != EMaskSex.None)
            {
                m_GOMaskSex.SetActive(true);
                m_MaskSexImg.sprite = CommonUI.Instance.GetMaskSexSprite(attrData.MaskSex);
                m_MaskSexImg.SetNativeSize();
            }
            else
            {
                m_GOMaskSex.SetActive(false);
            }

            m_SexImg.sprite = CommonUI.Instance.GetSexSmallSprite(attrData.Sex);
            m_SexImg.SetNativeSize();
            m_VIP.sprite = CommonUI.Instance.GetVipBigSprite(attrData.IsVip, attrData.VipLevel);
            m_VIP.gameObject.SetActive(attrData.IsVip);
            m_PlayerIdText.text = attrData.RoleId.ToString();
            m_PlayerNameText.text = attrData.Name;
            m_LevelText.text = attrData.Level.ToString();
            m_BirthdayText.text = attrData.Birthday.ToString("yyyy-MM-dd");

            // Chain from birthday to constellation to sprite name, then a lookup by name in the
            // serialized array. When no sprite matches, the icon object is hidden instead of
            // keeping a stale sprite.
            Sprite constellationSprite = GetConstellationSpriteByName(GlobalFunc.GetConstellationSprite(GlobalFunc.CalcConstellation(attrData.Birthday)));
            if (constellationSprite != null)
            {
                m_ConstellationIcon.sprite = constellationSprite;
            }
            else
            {
                m_ConstellationIcon.gameObject.SetActive(false);
            }

            m_LocationText.text = GetLocationById(attrData.Location);
            // Exactly one of the two relationship labels is active, depending on IsMarried.
            m_QinglvLabel.SetActive(!attrData.IsMarried);
            m_BanlvLabel.SetActive(attrData.IsMarried);

            // An empty or null lover name falls back to the "All_HasNot" tip text.
            m_LoverText.text = !string.IsNullOrEmpty(attrData.LoverName) ? attrData.LoverName : SystemTips.GetTipsContent("All_HasNot");
            m_SignatureText.text = attrData.Sign;
            m_WutuanNameText.text = attrData.DanceGroupName;
            m_PopularityValueText.text = attrData.Popularity.ToString();

            // The parent object is toggled so that the label and the value appear or vanish
            // together.
            if (attrData.IsMomoIdVisible)
            {
                m_MomoNameText.transform.parent.gameObject.SetActive(true);
                m_MomoNameText.text = attrData.Puid.ToString();
            }
            else
            {
                m_MomoNameText.transform.parent.gameObject.SetActive(false);
            }

            ResetLevelExpBar();

            // The self check comes from the board control, not from comparing AttrData with the
            // main player; RefreshBuff and OnWishClick make that comparison instead.
            m_IsSelf = m_PersonalBoardControl.IsSelf();
            m_ChangeNameBtn.gameObject.SetActive(m_IsSelf);
            m_ChangeLocationBtn.gameObject.SetActive(m_IsSelf);
            m_ChangeBirthdayBtn.gameObject.SetActive(m_IsSelf);
            m_SignatureText.interactable = m_IsSelf;
            ResetAddFriendBtn();
            // The wish button follows the server switch. Wish items are rebuilt only when the
            // switch is on, so when it is off the old items are left untouched.
            m_WishBtn.gameObject.SetActive(ServerSetting.SwitchSetting.wishSetting);
            if (ServerSetting.SwitchSetting.wishSetting)
            {
                RefreshWishDisplayItem(attrData.WishItemList);
            }

            RefreshBuff();
        }
    }

    /// <summary>
    /// Hides every active item whose WishItemId matches. Items stay in m_ItemList, so the next
    /// RefreshWishDisplayItem can reuse them.
    /// </summary>
    public void RemoveWishItem(int id)
    {
        for (int i = 0; i < m_ItemList.Count; i++)
        {
            if (m_ItemList[i].WishItemId == id && m_ItemList[i].gameObject.activeSelf)
            {
                m_ItemList[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Hiding the view also hides the add-friend button. Showing it does not bring the button back;
    /// that happens in RefreshView or OnAddFriendNtf.
    /// </summary>
    public void SetViewVisible(bool visible)
    {
        base.gameObject.SetActive(visible);
        if (!visible)
        {
            m_AddFriendBtn.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Does nothing while AttrData is null, so it is safe to call before any data arrives.
    /// </summary>
    public void RefreshFace()
    {
        if (AttrData != null)
        {
            m_FaceItem.InitImageItem(AttrData.RoleId, AttrData.Sex, AttrData.Avatar, AttrData.HeadFrameID);
        }
    }

    /// <summary>
    /// Resets texts, hides the edit buttons and the experience bar, drops AttrData and hides the
    /// wish items. The sex, VIP and mask-sex images and the buff items are left as they are; the
    /// next RefreshView sets them again.
    /// </summary>
    public void ClearView()
    {
        m_FaceItem.RelaseImage();
        m_PlayerIdText.text = string.Empty;
        m_PlayerNameText.text = string.Empty;
        m_MomoNameText.text = string.Empty;
        m_LevelText.text = string.Empty;
        m_BirthdayText.text = string.Empty;
        m_LocationText.text = string.Empty;
        m_WutuanNameText.text = string.Empty;
        m_LoverText.text = string.Empty;
        m_SignatureText.text = string.Empty;
        m_PopularityValueText.text = string.Empty;
        m_AddFriendBtn.gameObject.SetActive(false);
        m_ChangeLocationBtn.gameObject.SetActive(false);
        m_ChangeBirthdayBtn.gameObject.SetActive(false);
        m_ChangeNameBtn.gameObject.SetActive(false);
        m_ExpText.text = string.Empty;
        m_ExpBarSlider.gameObject.SetActive(false);
        AttrData = null;

        for (int i = 0; i < m_ItemList.Count; i++)
        {
            m_ItemList[i].SetViewVisible(false);
        }
    }

    //点击修改名字
    public void OnChangeNameBtnClick()
    {
        // The rename item id comes from server settings. If no static data exists for it, the
        // click does nothing. Owning the item opens the name dialog; otherwise a yes/no box offers
        // a quick purchase.
        StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ServerSetting.ItemSetting.renameItemId);
        if (itemInfo != null)
        {
            bool isExist = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id) != null;
            if (isExist)
            {
                // The dialog callback sends only the new name, as the "Name" key in dictAttrs. The
                // displayed name is not changed here.
                m_PersonalBoardControl.GetModifyNameView().ShowView(AttrData.Name, itemInfo.Name, (s) =>
                {
                    Dictionary<string, string> map = new Dictionary<string, string> { { "Name", s } };
                    var msgContent = new PlayerChangeAttrReq() { dictAttrs = map };
                    ClientNet.SendMessage(msgContent);
                });
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", itemInfo.Name), string.Empty, null), SystemTips.GetTipsContent("Item_BuyNowTip"), () =>
                {
                    ShoppingCartLogic.Instance.OnQuickBuyItem(itemInfo.Id, null);
                });
            }
        }

    }

    //点击修改生日星座和居住地
    public void OnModifyBasicInfoBtnClick()
    {
        // Same pattern as renaming, but with changeAttrItemId. A single request carries both the
        // Birthday and Location strings returned by the dialog.
        StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ServerSetting.ItemSetting.changeAttrItemId);
        if (itemInfo != null)
        {
            bool isExist = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id) != null;
            if (isExist)
            {
                m_PersonalBoardControl.GetModifyBasicInfoView().ShowView(AttrData.Birthday, AttrData.Location, itemInfo.Name, (birthday, location) =>
                {
                    Dictionary<string, string> map = new Dictionary<string, string>(2);
                    map.Add("Birthday", birthday);
                    map.Add("Location", location);
                    var msgContent = new PlayerChangeAttrReq() { dictAttrs = map };
                    ClientNet.SendMessage(msgContent);
                });
            }
            else
            {
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", itemInfo.Name), string.Empty, null), SystemTips.GetTipsContent("Item_BuyNowTip"), () =>
                {
                    ShoppingCartLogic.Instance.OnQuickBuyItem(itemInfo.Id, null);
                });
            }
        }
    }

    //点击修改签名
    public void OnEditSignatureBtnClick()
    {
        // The first callback is empty. The second copies the confirmed text into the field;
        // sending to the server is left to OnSignatureEndEdit.
        m_PersonalBoardControl.ShowInputView((text) => { }, (text) =>
        {
            m_SignatureText.text = text;
        });
    }

    //签名结束编辑
    public void OnSignatureEndEdit()
    {
        // An empty signature is never sent, so clearing the field does not reach the server.
        string signature = m_SignatureText.text;
        if (!string.IsNullOrEmpty(signature))
        {
            Dictionary<string, string> map = new Dictionary<string, string> { { "Sign", signature } };
            var msgContent = new PlayerChangeAttrReq() { dictAttrs = map };
            ClientNet.SendMessage(msgContent);
        }
    }

    //好评
    public void OnPopularityBtnClick()
    {
        // Popularity cannot be given to oneself, so the handler stops after the notice.
        if (m_PersonalBoardControl.IsSelf())
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PersonalBoard_CannotAddPopularityToSelf"), string.Empty, null));
            return;
        }

        StaticData.ItemStaticData itemInfo = GlobalFunc.GetStaticDataById<StaticData.ItemStaticData>(ServerSetting.ItemSetting.popularityItemId);
        bool isExist = ItemBagLogic.Instance.GetItem((StaticData.EItemType)itemInfo.Type, itemInfo.Id) != null;
        if (isExist)
        {
            // The count chosen in the use-item view is sent along with the displayed player's
            // RoleId and the configured popularity item id.
            m_PersonalBoardControl.ShowUseItemView(itemInfo, SystemTips.GetTipsContent("PersonalBoard_AddPopularityTitle"), (count) =>
            {
                var msgContent = new PlayerAddPopularityForSomeoneReq()
                {
                    targetPlayerId = AttrData.RoleId,
                    itemId = ServerSetting.ItemSetting.popularityItemId,
                    itemCount = count
                };
                ClientNet.SendMessage(msgContent);
            });
        }
        else
        {
            CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Item_NeedBuyItem", itemInfo.Name), string.Empty, null), SystemTips.GetTipsContent("Item_BuyNowTip"), () =>
            {
                ShoppingCartLogic.Instance.OnQuickBuyItem(ServerSetting.ItemSetting.popularityItemId, null);
            });
        }
    }

    public void OnAddFriendBtnClick()
    {
        // A stranger gets the apply-friend box, prefilled with a FriendInfo copied from AttrData.
        // A blacklisted player gets a notice. Any other relation type does nothing here.
        if (m_RelationType == ERelationType.Stranger)
        {
            CommonUI.Instance.ApplyFriendTipsBox.gameObject.SetActive(true);
            FriendInfo info = new FriendInfo();
            info.id = AttrData.RoleId;
            info.sex = AttrData.Sex;
            info.name = AttrData.Name;
            info.headIcon = AttrData.Avatar;
            info.level = AttrData.Level;
            info.isVIP = AttrData.IsVip;
            info.vipLevel = AttrData.VipLevel;
            info.headFrameID = AttrData.HeadFrameID;

            CommonUI.Instance.ApplyFriendTipsBox.RefreshUI(info);
        }
        else if (m_RelationType == ERelationType.Black)
        {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("PersonalBoard_TargetInBlacklist"), string.Empty, null), () => { });
        }
    }

    public void OnWishClick()
    {
        // The local player's wishes are shown straight from the cache once WishLogic has loaded
        // them. Otherwise a request goes out and the network wait overlay blocks until
        // CMD_PLAYER_GET_WISH_RSP arrives. The board closes in both cases.
        if (AttrData.RoleId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId && WishLogic.wishLogic.HasInitOwnWishData)
        {
            CommonUI.Instance.WishView.ShowView(WishLogic.wishLogic.OwnWishData, AttrData.RoleId);
        }
        else
        {
            var msg = new PlayerGetWishReq();
            msg.targetId = AttrData.RoleId;
            ClientNet.SendMessage(msg);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_GET_WISH_RSP);
        }

        m_PersonalBoardControl.OnCloseBtnClick();
    }

    //----------------------------------------
    //message handle
    //----------------------------------------
    public void OnGetPlayerAddPopularityRsp(ulong targetPlayerId, uint popularityValue)
    {
        // Responses for other players are ignored. A value of zero is shown as empty text rather
        // than "0".
        if (targetPlayerId == AttrData.RoleId)
        {
            m_PopularityValueText.text = popularityValue != 0 ? popularityValue.ToString() : string.Empty;
        }
    }

    /// <summary>
    /// Reads the relation again so the add-friend button's state matches the new friend list.
    /// </summary>
    public void OnAddFriendNtf()
    {
        ResetAddFriendBtn();
    }

    /// <summary>
    /// Because disabling clears AttrData, the view needs a new RefreshView call each time it is
    /// reopened.
    /// </summary>
    private void OnDisable()
    {
        ClearView();
    }

    /// <summary>
    /// Unknown ids fall back to the "All_NotConfig" tip text instead of an empty label.
    /// </summary>
    private string GetLocationById(int locationId)
    {
        StaticData.LocationStaticData locationData = GlobalFunc.GetStaticDataById<StaticData.LocationStaticData>(locationId);
        if (locationData != null)
        {
            return locationData.Name;
        }
        else
        {
            return SystemTips.GetTipsContent("All_NotConfig");
        }
    }

    /// <summary>
    /// The target experience is the next level's Exp, or the current level's Exp when no next level
    /// exists. Bar width is min(Exp / target, 1) times the background width. For example, Exp 150
    /// with a target of 600 and a 400-wide background gives 0.25 × 400 = 100 and the text "150 /
    /// 600". Exp 700 clamps to the full 400.
    /// </summary>
    private void ResetLevelExpBar()
    {
        if (AttrData != null && AttrData.Level > 0)
        {
            StaticData.LevelStaticData nextLevelData = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.LevelStaticData>(AttrData.Level + 1);
            if (nextLevelData != null)
            {
                // When the next level exists but its Exp is 0, this falls through to the hide path
                // below rather than dividing by zero.
                if (nextLevelData.Exp != 0)
                {
                    m_ExpBarSlider.rectTransform.sizeDelta = new Vector2((AttrData.Exp <= nextLevelData.Exp ? (float)AttrData.Exp / nextLevelData.Exp : 1) * m_ExpBarBkg.rectTransform.sizeDelta.x, m_ExpBarSlider.rectTransform.sizeDelta.y);
                    m_ExpText.text = AttrData.Exp + " / " + nextLevelData.Exp;
                    m_ExpText.gameObject.SetActive(true);
                    m_ExpBarSlider.gameObject.SetActive(true);
                    return;
                }
            }
            else
            {
                // Reached only when there is no next-level row, for example at the top level.
                StaticData.LevelStaticData curLevelData = StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.LevelStaticData>(AttrData.Level);
                if (curLevelData != null && curLevelData.Exp != 0)
                {
                    m_ExpBarSlider.rectTransform.sizeDelta = new Vector2((AttrData.Exp <= curLevelData.Exp ? (float)AttrData.Exp / curLevelData.Exp : 1) * m_ExpBarBkg.rectTransform.sizeDelta.x, m_ExpBarSlider.rectTransform.sizeDelta.y);
                    m_ExpText.text = AttrData.Exp + " / " + curLevelData.Exp;
                    m_ExpText.gameObject.SetActive(true);
                    m_ExpBarSlider.gameObject.SetActive(true);
                    return;
                }
            }
            
            // Reached when level data is missing or has a zero target, so both the bar and its
            // text are hidden.
            m_ExpText.gameObject.SetActive(false);
            m_ExpBarSlider.gameObject.SetActive(false);
        }
        else
        {
            m_ExpText.gameObject.SetActive(false);
            m_ExpBarSlider.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Hidden for oneself. For others it is always visible, but it can only be clicked while the
    /// pair are not already friends.
    /// </summary>
    private void ResetAddFriendBtn()
    {
        m_AddFriendBtn.gameObject.SetActive(!m_IsSelf);
        if (!m_IsSelf)
        {
            m_RelationType = FriendLogic.Instance.GetRelationById(AttrData.RoleId);
            m_AddFriendBtn.interactable = (m_RelationType != ERelationType.Friend);
        }
    }


    /// <summary>
    /// Linear search by sprite name. Returns the first match, or null when no sprite has that name.
    /// </summary>
    private Sprite GetConstellationSpriteByName(string spriteName)
    {
        for (int i = 0; i < m_ConstellationSpriteArr.Length; i++)
        {
            Sprite tempSprite = m_ConstellationSpriteArr[i];
            if (tempSprite.name.Equals(spriteName))
            {
                return tempSprite;
            }
        }
        return null;
    }

    /// <summary>
    /// A null dictionary is treated as empty, so every pooled item gets hidden. Entries follow the
    /// dictionary's key enumeration order. The pool grows as needed, and items past the wish count
    /// are hidden.
    /// </summary>
    private void RefreshWishDisplayItem(Dictionary<int,WishItem> list)
    {
        if (list == null)
        {
            list = new Dictionary<int, WishItem>();
        }
        int listCount = list.Count;
        for (int i = 0; i < listCount; i++)
        {
            PersonalBoardItem item = null;
            if (i < m_ItemList.Count)
            {
                item = m_ItemList[i];
            }
            else
            {
                // New items are parented under m_WishItemParent with zero local position and unit
                // scale, so they take their placement from the parent's layout.
                GameObject itemObj = GameObject.Instantiate(m_WishItemPre);
                Transform itemTran = itemObj.GetComponent<Transform>();
                itemTran.SetParent(m_WishItemParent);
                itemTran.localPosition = Vector3.zero;
                itemTran.localScale = Vector3.one;
                item = itemObj.GetComponent<PersonalBoardItem>();
                m_ItemList.Add(item);

            }
            var keys = new List<int>(list.Keys);
            // Duration is converted from hours to seconds: a duration of 2 gives 7200, and any
            // negative duration becomes -1.
            item.Init(new CommonItemInfo()
            {
                ItemId = list[keys[i]].itemId,
                Count = list[keys[i]].count,
                LeftTime = list[keys[i]].duration < 0 ? -1 : list[keys[i]].duration * 3600
            }, list[keys[i]].wishId);
            item.SetViewVisible(true);
        }
        for (int j = listCount; j < m_ItemList.Count; j++)
        {
            m_ItemList[j].SetViewVisible(false);
        }
    }

    /// <summary>
    /// Makes the first m_ShowBuffDatas.Count items active and hides any surplus, creating items
    /// when the pool is short. For example, 5 items and 3 buffs leaves items 0–2 active and 3–4
    /// hidden. With 2 items and 4 buffs, 2 are activated and 2 are instantiated.
    /// </summary>
    void CheckCreateBuffItem()
    {

        if (m_BuffItems.Count > m_ShowBuffDatas.Count)
        {
            for (int i = 0; i < m_ShowBuffDatas.Count; i++)
            {
                m_BuffItems[i].gameObject.SetActive(true);
            }
            for (int i = m_ShowBuffDatas.Count; i < m_BuffItems.Count; i++)
            {
                m_BuffItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int count = m_BuffItems.Count;
            for (int i = 0; i < m_ShowBuffDatas.Count; i++)
            {
                if (i < count)
                {
                    m_BuffItems[i].gameObject.SetActive(true);
                }
                else
                {
                    GameObject itemObj = GameObject.Instantiate(m_BuffItemPrefab.gameObject);
                    m_BuffItems.Add(itemObj.GetComponent<BuffItem>());   
                }
            }
        }

        // Each active item is bound to the buff at the same index, which relies on the active
        // items being exactly the first m_ShowBuffDatas.Count entries.
        for (int i = 0; i < m_BuffItems.Count; i++)
        {
            if (m_BuffItems[i].gameObject.activeSelf)
            {
                var itemT = m_BuffItems[i];

                var trans = itemT.gameObject.transform;
                // Reparenting on every pass places newly instantiated items under the container;
                // reused items simply get the same values again.
                trans.SetParent(m_BuffContainer);
                trans.localPosition = Vector3.zero;
                trans.localScale = Vector3.one;
                itemT.BuffData = m_ShowBuffDatas[i];
            }
        }
    }
}
