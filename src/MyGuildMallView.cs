/*
 * Runs a guild mall panel that lists clothes or props nine to a page and lets the player try items
 * on a 3D preview model. InitDanceGroupMall shows the panel, loads the clothes list and fills the
 * merit and group level texts. If the fitting zoom has no target yet, it starts CreateRole, which
 * builds a preview player dressed in the main player's current items, loads its body and try-on
 * controller, and then has CreateCamera render it into the RawImage. The tab toggles and the
 * scroll rect's page gestures go through SetPagination and ShowCurrentPage, which share
 * m_MailInfoList, m_CurrentPage and m_TotalPage. Try-on and try-off run RoleFitting coroutines on
 * the preview player and keep the jewelry group's slots in step with what it wears.
 */
using Protocols;
using StaticData;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MyGuildMallView : MonoBehaviour
{
    [SerializeField]
    private RawImage m_ModelView;
    [SerializeField]
    private Transform m_TopLeftShowModel;
    [SerializeField]
    private Transform m_BottomRightShowModel;
    [SerializeField]
    private FittingZoom m_FittingZoom;
    [SerializeField]
    private PageScrollRect m_PageScrollRect;
    [SerializeField]
    private Toggle m_ClothesToggle;
    [SerializeField]
    private Toggle m_PropsToggle;
    [SerializeField]
    private Text m_PageText;
    [SerializeField]
    private Text m_Merit;
    [SerializeField]
    private Text m_CurrencyM;
    [SerializeField]
    private Text m_Coupon;
    [SerializeField]
    private Text m_DanceGroupLevel;
    [SerializeField]
    private MyGuildMallItem[] m_MallItemList;
    [SerializeField]
    private ItemBagJewelryGroup m_JewelryGroup;
    [SerializeField]
    private Button m_NextPageButton;
    [SerializeField]
    private Button m_PrePageButton;
    /// <summary>
    /// Item list of the selected tab. SetPagination replaces it and ShowCurrentPage reads slices of
    /// it, so ShowCurrentPage needs SetPagination to have run first.
    /// </summary>
    private List<MallItem> m_MailInfoList;
    private RenderTexture m_RenderTexture;
    /// <summary>
    /// Preview copy of the main player, made in CreateRole and destroyed in OnDisable or
    /// ClearGamePlayerModels.
    /// </summary>
    private GamePlayer m_Player;
    private PayDGMallItemBox m_PayDGMallItemBox;
    private MyGuildControl m_GuildControl;
    private int m_CurrentPage = 1;
    private int m_TotalPage = 1;
    /// <summary>
    /// Items per page. ShowCurrentPage writes up to this many entries into m_MallItemList, so that
    /// array needs at least nine slots.
    /// </summary>
    private const int m_merPageCount = 9;

    public int CurrentPage
    {
        get
        {
            return this.m_CurrentPage;
        }
        // Values outside 1..m_TotalPage are ignored, so m_TotalPage must be set first. With 3
        // pages, page 1 disables previous, page 3 disables next, and page 2 enables both. The page
        // text is not refreshed here; ShowCurrentPage does that.
        set
        {
            if ((value > 0) && (value <= this.m_TotalPage))
            {
                this.m_CurrentPage = value;
                if (this.m_CurrentPage <= 1)
                {
                    this.m_PrePageButton.interactable = false;
                }
                else
                {
                    this.m_PrePageButton.interactable = true;
                }
                if (this.m_CurrentPage >= this.m_TotalPage)
                {
                    this.m_NextPageButton.interactable = false;
                }
                else
                {
                    this.m_NextPageButton.interactable = true;
                }
            }
        }
    }

    public void InitDanceGroupMall(MyGuildControl control)
    {
        this.m_ModelView.gameObject.SetActive(false);
        // The object is activated before StartCoroutine below, because Unity cannot start a
        // coroutine on an inactive object.
        this.SetViewVisible(true);
        // Always loads the clothes list, whatever state the toggles are in.
        this.OnSelectClothesButton(true);
        this.m_GuildControl = control;
        this.m_JewelryGroup.OnJewelryItemClickAction = new Action<ClothData>(this.OnTryOffCloth);
        this.ResetMerit();
        this.m_DanceGroupLevel.text = MyDanceGroupData.s_MyDanceGroupData.GetMyDGInfo().DanceGroupInfo.level.ToString();
        // A preview that already exists is reused, and the model view is shown at once; otherwise
        // it stays hidden until CreateCamera finishes.
        if (this.m_FittingZoom.TargetPlayer == null)
        {
            base.StartCoroutine(this.CreateRole());
        }
        else
        {
            this.m_ModelView.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Sends a single multi-equip request holding the items the preview changed, then waits for its
    /// response. If nothing changed, no message is sent and no wait starts.
    /// </summary>
    public void SendSaveEquipMessage(int itemId)
    {
        ItemEquipMultiReq req = new ItemEquipMultiReq();
        req.dictChangedEquipment = this.m_Player.RoleFitting.GetChangedEquipedItems();
        if (req.dictChangedEquipment.Count > 0)
        {
            ClientNet.SendMessage(req);
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_EQUIP_MULTI_RSP);
        }
    }

    private void Awake()
    {
        this.m_PageScrollRect.OnGoNextPageAction = new Action(this.OnRightPageButton);
        this.m_PageScrollRect.OnGoPrePageAction = new Action(this.OnLeftPageButton);
        // The handlers ignore isOn, so any value change reloads that toggle's list and resets to
        // page 1.
        this.m_ClothesToggle.onValueChanged.AddListener(delegate (bool isOn) {
            this.OnSelectClothesButton(isOn);
        });
        this.m_PropsToggle.onValueChanged.AddListener(delegate (bool isOn) {
            this.OnSelectPropsButton(isOn);
        });
    }

    private IEnumerator CreateRole()
    {
        // The player is created only once and is kept across later runs.
        if (this.m_Player == null)
        {
            this.m_Player = GamePlayer.CreatePlayer(GamePlayer.MainPlayer.PlayerAttr.AttrData, false);
        }
        // Dresses the preview with every attribute key that names an EItemType and whose integer
        // value resolves to item static data. Keys that fail either check are skipped.
        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (Enum.IsDefined(typeof(EItemType), keys[i]))
            {
                int attrOfInt = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                ItemStaticData staticDataById = GlobalFunc.GetStaticDataById<ItemStaticData>(attrOfInt);
                if (staticDataById != null)
                {
                    this.m_Player.RoleFitting.TryOnClothLogic(staticDataById);
                }
            }
        }
        this.ResetAllJewelryBtn(this.m_Player);
        // Each inner enumerator is advanced by hand, and this coroutine yields null after each
        // step, so the nested work spreads over frames. Values the inner enumerators yield are
        // dropped.
        IEnumerator enumerator = this.m_Player.CreateBody(EGameLayer.Player_UIBody, true);
        while (enumerator.MoveNext())
        {
            yield return null;
        }
        enumerator = PlayerAniData.Instance.LoadMallTryOnController(this.m_Player, 0);
        while (enumerator.MoveNext())
        {
            yield return null;
        }
        // The camera is built only after the body and animation controller have fully loaded.
        this.CreateCamera();
    }

    /// <summary>
    /// Frames the preview camera between the two anchor transforms, sizes it to the RawImage rect
    /// and shows the camera's target texture, keeping the image hidden while this happens.
    /// </summary>
    private void CreateCamera()
    {
        this.m_ModelView.gameObject.SetActive(false);
        Vector2 size = this.m_ModelView.transform.GetComponent<RectTransform>().rect.size;
        Camera modelCamera = this.m_Player.CreateUICamera(this.m_TopLeftShowModel.position, this.m_BottomRightShowModel.position, size);
        this.m_FittingZoom.TargetPlayer = this.m_Player;
        this.m_ModelView.texture = modelCamera.targetTexture;
        this.m_ModelView.gameObject.SetActive(true);
    }

    public void ClearGamePlayerModels()
    {
        if (this.m_Player != null)
        {
            GamePlayer.DestoryPlayer(this.m_Player);
        }
    }

    private void OnDisable()
    {
        if (this.m_MallItemList != null)
        {
            for (int i = 0; i < this.m_MallItemList.Length; i++)
            {
                MyGuildMallItem item = this.m_MallItemList[i];
                if (item != null)
                {
                    item.ReleaseAtlas();
                }
            }
        }
        // Stops any pending Invoke calls before the preview player is destroyed.
        base.CancelInvoke();
        GamePlayer.DestoryPlayer(this.m_Player);
    }

    public void OnClickClose()
    {
        this.SetViewVisible(false);
    }

    public void OnLeftPageButton()
    {
        if (this.CurrentPage > 1)
        {
            this.CurrentPage--;
            this.ShowCurrentPage();
        }
    }

    /// <summary>
    /// Re-dresses the preview with the main player's current items, each in its own coroutine.
    /// ResetAllJewelryBtn runs right after the coroutines are started, not after they complete.
    /// </summary>
    public void OnResumeBtnClick()
    {
        List<string> keys = new List<string>(GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrDic().Keys);
        for (int i = 0; i < keys.Count; i++)
        {
            if (Enum.IsDefined(typeof(EItemType), keys[i]))
            {
                int attrOfInt = GamePlayer.MainPlayer.PlayerAttr.AttrData.GetAttrOfInt(keys[i]);
                ItemStaticData staticDataById = GlobalFunc.GetStaticDataById<ItemStaticData>(attrOfInt);
                if (staticDataById != null)
                {
                    base.StartCoroutine(this.m_Player.RoleFitting.TryOnCloth(staticDataById));
                }
            }
        }
        this.ResetAllJewelryBtn(this.m_Player);
    }

    public void OnRightPageButton()
    {
        if (this.CurrentPage < this.m_TotalPage)
        {
            this.CurrentPage++;
            this.ShowCurrentPage();
        }
    }

    public void OnSelectClothesButton(bool isOn)
    {
        List<MallItem> mallClothesInfo = MyDanceGroupData.s_MyDanceGroupData.GetMallClothesInfo();
        this.SetPagination(mallClothesInfo);
    }

    public void OnSelectPropsButton(bool isOn)
    {
        List<MallItem> mallPropsInfo = MyDanceGroupData.s_MyDanceGroupData.GetMallPropsInfo();
        this.SetPagination(mallPropsInfo);
    }

    public void OnTryOffCloth(ClothData clostData)
    {
        // The jewelry slot is cleared at once, while the removal itself runs as a coroutine.
        base.StartCoroutine(this.TryOffCloth(clostData.ItemStaticData));
        this.m_JewelryGroup.ResetJewelryItem((EItemType) clostData.ItemStaticData.Type);
    }

    public void OnTryOnCloth(ItemStaticData itemStaticData)
    {
        // Picks a body-region animation from 1 to 4 by item type. For example, Cloth_Shoes plays
        // 3. Types not listed play no animation but are still tried on below.
        EItemType type = (EItemType) itemStaticData.Type;
        switch (type)
        {
            case EItemType.Cloth_Hair:
            case EItemType.Cloth_Head:
            case EItemType.Accessory_Hat:
            case EItemType.Accessory_Face:
                base.CancelInvoke();
                this.PlayTryOnAnimation(1);
                break;

            case EItemType.Cloth_Coat:
            case EItemType.Cloth_Suit:
            case EItemType.Accessory_LeftCane:
            case EItemType.Accessory_RightCane:
            case EItemType.Accessory_Wrist:
            case EItemType.Cloth_Hand:
            case EItemType.Accessory_Arm:
                base.CancelInvoke();
                this.PlayTryOnAnimation(2);
                break;

            case EItemType.Cloth_Pant:
            case EItemType.Cloth_Shoes:
            case EItemType.Surface_Shirt:
            case EItemType.Surface_Sock:
            case EItemType.Accessory_Hip:
            case EItemType.Accessory_Leg:
                base.CancelInvoke();
                this.PlayTryOnAnimation(3);
                break;

            case EItemType.Accessory_Wing:
            case EItemType.Accessory_Shoulder:
            case EItemType.Pet:
                base.CancelInvoke();
                this.PlayTryOnAnimation(4);
                break;
        }
        base.StartCoroutine(this.TryOnCloth(itemStaticData));
    }

    private IEnumerator TryOffCloth(ItemStaticData itemStaticData)
    {
        IEnumerator enumerator = this.m_Player.RoleFitting.TryOffCloth(itemStaticData);
        while (enumerator.MoveNext())
        {
            yield return null;
        }
    }

    private IEnumerator TryOnCloth(ItemStaticData itemStaticData)
    {
        IEnumerator enumerator = this.m_Player.RoleFitting.TryOnCloth(itemStaticData);
        while (enumerator.MoveNext())
        {
            yield return null;
        }
        // The jewelry slot is filled only after RoleFitting has finished putting the item on.
        this.m_JewelryGroup.SetJewelry((EItemType) itemStaticData.Type, new ClothData(itemStaticData));
    }

    public bool IsOnCloth(ItemStaticData clothRes)
    {
        return this.m_Player.RoleFitting.IsOnCloth(clothRes);
    }

    public void HideAll()
    {
        for (int i = 0; i < this.m_MallItemList.Length; i++)
        {
            this.m_MallItemList[i].gameObject.SetActive(false);
        }
    }

    private void PlayTryOnAnimation(int animationId)
    {
        // Only ids 1 to 4 are played; any other id is logged as an error.
        if ((animationId >= 1) && (animationId <= 4))
        {
            this.m_Player.RoleAni.PlayerMallTryOnAni(this.m_Player.PlayerAttr.AttrData.IsBoy(), animationId);
        }
        else
        {
            GlobalFunc.LogError("tryon error   animationId:" + animationId);
        }
    }

    private void ResetAllJewelryBtn(GamePlayer player)
    {
        // Does nothing when the player or its RoleFitting is null.
        if ((player != null) && (player.RoleFitting != null))
        {
            // Walks the four item type values 0x19 to 0x1c. An empty slot resets its button only
            // when the value matches one of the jewelry cases. A worn item fills the slot keyed by
            // the item's own type.
            for (int i = 0x19; i <= 0x1c; i++)
            {
                ClothData cloth = player.RoleFitting.GetCloth((EItemType) i);
                if (cloth == null)
                {
                    switch (((EItemType) i))
                    {
                        case EItemType.Jewelry_Neck:
                            this.m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Neck);
                            break;

                        case EItemType.Jewelry_Ear:
                            this.m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_Ear);
                            break;

                        case EItemType.Jewelry_LeftFinger:
                            this.m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_LeftFinger);
                            break;

                        case EItemType.Jewelry_RightFinger:
                            this.m_JewelryGroup.ResetJewelryItem(EItemType.Jewelry_RightFinger);
                            break;
                    }
                }
                else
                {
                    this.m_JewelryGroup.SetJewelry((EItemType) cloth.ItemStaticData.Type, cloth);
                }
            }
        }
    }

    public void ResetMerit()
    {
        this.m_Merit.text = MyDanceGroupData.s_MyDanceGroupData.GetMyDGMemberInfo().merits.ToString();
    }

    public void SetPagination(List<MallItem> itemList)
    {
        this.m_MailInfoList = itemList;
        // Ceiling division. For example, 20 items gives 20/9 = 2 remainder 2, so 3 pages; 18 items
        // gives 2 pages; 0 items gives 0, which is raised to 1 below, so an empty list shows 1/1
        // with no items.
        this.m_TotalPage = ((this.m_MailInfoList.Count % m_merPageCount) > 0) ? ((this.m_MailInfoList.Count / m_merPageCount) + 1) : (this.m_MailInfoList.Count / m_merPageCount);
        if (this.m_TotalPage < 1)
        {
            this.m_TotalPage = 1;
        }
        // m_TotalPage is set first because the CurrentPage setter range-checks against it.
        this.CurrentPage = 1;
        this.ShowCurrentPage();
    }

    public void SetPayDGMallItemBox(PayDGMallItemBox payBox)
    {
        this.m_PayDGMallItemBox = payBox;
    }

    private void SetPageText()
    {
        this.m_PageText.text = this.m_CurrentPage + "/" + this.m_TotalPage;
    }

    public void SetViewVisible(bool visible)
    {
        base.gameObject.SetActive(visible);
        // Hiding notifies the guild control only when that control exists and is active itself.
        if (!visible && ((this.m_GuildControl != null) && this.m_GuildControl.gameObject.activeSelf))
        {
            this.m_GuildControl.OnGuildMallClose();
        }
    }

    public void ShowCurrentPage()
    {
        // Page 3 of 20 items gives startIndex 18 and endIndex min(27, 20) = 20, so only slots 0
        // and 1 are filled.
        int startIndex = (this.m_CurrentPage - 1) * m_merPageCount;
        int endIndex = ((startIndex + m_merPageCount) >= this.m_MailInfoList.Count) ? this.m_MailInfoList.Count : (startIndex + m_merPageCount);
        // All slots are hidden first so leftovers from a fuller previous page do not stay visible.
        this.HideAll();
        int index = startIndex;
        for (int i = 0; index < endIndex; i++)
        {
            this.m_MallItemList[i].gameObject.SetActive(true);
            this.m_MallItemList[i].ShowMallElement(this.m_MailInfoList[index]);
            this.m_MallItemList[i].SetPayDGMallItemBox(this.m_PayDGMallItemBox);
            index++;
        }
        this.SetPageText();
    }
}
