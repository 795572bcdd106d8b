/*
 * Lets the player pick one cosmetic item for each modify type in four categories, preview it on a
 * model and save the picks to the server. Setting FilterType rebuilds the right-hand toggles and
 * then sets DetailFilterType to the first of them, which refills the item grid from
 * ClothManagerLogic.FilterItem. Each item click updates three things: the selection state held by
 * ClothManagerLogic, the model preview, and ChangedDic, which holds one pending choice per modify
 * type. CheckChange and OnSaveBtnClick both compare ChangedDic with the player's current
 * attributes, so the save effect plays, and a request goes out, only when some choice differs.
 * Resetting clears ChangedDic and the logic's selections, and hiding the window clears them as
 * well.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using Protocols;
using StaticData;
using Protocols.Error;

public class ClothManagerControl : UIWindow
{
    [SerializeField]
    private ClothManagerItemGroup m_ItemGroup;
    [SerializeField]
    private ClothManagerRightToggles m_RightToggles;
    [SerializeField]
    private ClothManagerTopButtons m_TopButtons;
    [SerializeField]
    private Button m_SaveBtn;
    [SerializeField]
    private GameObject m_SaveBtnEff;
    [SerializeField]
    private ModelShower m_ModelShower;

    /// <summary>
    /// Item last shown on m_ModelShower by a click; it is hidden before the next equipped item is
    /// shown.
    /// </summary>
    private ClothEffectItem _preItem;

    private GamePlayer m_Player;
    private EClothManagerFilterType m_FilterType;
    private ETradEquipModifyType m_DetailFilterType;
    /// <summary>
    /// Pending choices keyed by the int value of the item's modify type, so a later click in the
    /// same type overwrites the earlier one; the value records the item and whether it should end
    /// up equipped.
    /// </summary>
    Dictionary<int, ModifyChangeClass> ChangedDic = new Dictionary<int, ModifyChangeClass>();

    public EClothManagerFilterType FilterType
    {
        get { return m_FilterType; }
        // One assignment redraws both panes: the toggles are rebuilt for the new category, and the
        // first toggle's type is then assigned to DetailFilterType, which refills the grid.
        private set
        {
            m_FilterType = value;
            ETradEquipModifyType firstTogType = ShowRightToggles(m_FilterType);
            DetailFilterType = firstTogType;
        }
    }

    private ETradEquipModifyType DetailFilterType
    {
        get { return m_DetailFilterType; }
        // Refilters and redraws the grid on every assignment, even when the value is unchanged,
        // using the current FilterType.
        set
        {
            m_DetailFilterType = value;
            ShowItemGroup(ClothManagerLogic.Instance.FilterItem(FilterType, m_DetailFilterType));
        }
    }
    protected override void PrepareToShow(object uiData)
    {
        base.PrepareToShow(uiData);
        CommonUI.Instance.ItemDetailView.AttachTo(transform, false);
        // The save effect starts stopped and is played only by CheckChange.
        m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
    }
    protected override void ReadyToShow(object uiData)
    {
        base.ReadyToShow(uiData);
        m_TopButtons.RefreshView(this);
        m_TopButtons.OnActionBtnClick();
        // The couple info request is sent only when the player has a nonzero CoupleId.
        if (GamePlayer.MainPlayer.PlayerAttr.AttrData.CoupleId != 0)
        {
            CoupleLogic.Instance.SendGetCoupleInfoReq(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId, false);
        }
        GuideData.Instance.Trigger(EGuideStep.ChangeCloth_SelectClothType);
        EventManager.BroadcastU2UEvent<EWndID, bool>("U2U_UIWindowChanged", WndID, true);
    }

    /// <summary>
    /// Hiding drops every pending choice and the logic's selections, so the next opening starts
    /// with nothing pending.
    /// </summary>
    protected override void AlreadyHide()
    {
        base.AlreadyHide();
        CommonUI.Instance.ItemDetailView.Free();
        m_ModelShower.HideUI();
        m_ItemGroup.ReleaseAtlas();
        ChangedDic.Clear();
        ClothManagerLogic.Instance.ClearSelectDic();
        EventManager.BroadcastU2UEvent<EWndID, bool>("U2U_UIWindowChanged", WndID, false);
    }

    protected override void OnDoEnable()
    {
        // These listeners are added on enable and removed on disable in matching pairs, so the
        // handlers run only while the window is enabled.
        EventManager.AddL2UEventListener<Dictionary<int, ErrorID>>("L2U_ClothManager_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.AddL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleUpdateItem);
    }

    protected override void OnDoDisable()
    {
        EventManager.RemoveL2UEventListener<Dictionary<int, ErrorID>>("L2U_ClothManager_EquipMultiRsp", OnHandleEquipedItem);
        EventManager.RemoveL2UEventListener<List<GridItem>>("L2U_ItemBag_ItemUpdateNtf", OnHandleUpdateItem);
    }

    /// <summary>
    /// Maps a top button to its category; any button not listed falls back to Action.
    /// </summary>
    public void OnClickFilterType(EClothManagerTopBtnType topBtn)
    {
        switch (topBtn)
        {
            case EClothManagerTopBtnType.ActionBtn: FilterType = EClothManagerFilterType.Action; break;
            case EClothManagerTopBtnType.EffectBtn: FilterType = EClothManagerFilterType.Effect; break;
            case EClothManagerTopBtnType.IconBtn: FilterType = EClothManagerFilterType.Icon; break;
            case EClothManagerTopBtnType.SceneBtn: FilterType = EClothManagerFilterType.Scene; break;
            default: FilterType = EClothManagerFilterType.Action; break;
        }
    }

    /// <summary>
    /// Clears the selections and redraws the grid. The pending entries in ChangedDic are dropped as
    /// well.
    /// </summary>
    public void OnResetBtnClick()
    {
        ChangedDic.Clear();
        ClothManagerLogic.Instance.ClearSelectDic();
        ShowItemGroup(ClothManagerLogic.Instance.FilterItem(FilterType, m_DetailFilterType));
        m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
    }

    /// <summary>
    /// Builds a map from modify type to item id, where 0 clears that type, and sends it only when
    /// it is non-empty. For example, with an equipped entry for type 5 holding item 1201 while the
    /// player's type-5 attribute is 1100, the map becomes {5: 1201}. If the attribute were already
    /// 1201, the entry would be skipped. An unequip entry adds 0 only when the player's attribute
    /// is nonzero.
    /// </summary>
    public void OnSaveBtnClick()
    {
        Dictionary<int, int> dict = new Dictionary<int, int>();
        List<int> keys = new List<int>(ChangedDic.Keys);

        for (int i = 0; i < keys.Count; i++)
        {
            ModifyChangeClass mcc = ChangedDic[keys[i]];

            int attrId = ClothManagerLogic.Instance.GetPlayerAttrByModifyType(mcc.cei.modifyType);

            // Entries that already match the player's current attribute would change nothing and
            // are left out of the request.
            if (mcc.isEquiped)
            {
                if (attrId == mcc.cei.staticData.Id)
                    continue;
            }
            else
            {
                if (attrId == 0)
                    continue;
            }

            if (mcc.isEquiped)
            {
                if (dict.ContainsKey((int)mcc.cei.modifyType))
                {
                    dict[(int)mcc.cei.modifyType] = mcc.cei.staticData.Id;
                }
                else
                {
                    dict.Add((int)mcc.cei.modifyType, mcc.cei.staticData.Id);
                }
            }
            else
            {
                if (!dict.ContainsKey((int)mcc.cei.modifyType))
                {
                    dict.Add((int)mcc.cei.modifyType, 0);
                }
            }
        }

        SaveTradEquipModifyAttrReq req = new SaveTradEquipModifyAttrReq { dictModifyAttr = dict };
        // When every choice matches the current attributes, no request is sent and the effect is
        // left as it is.
        if (req.dictModifyAttr.Count > 0)
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
            ClientNet.SendMessage(req);
            // Shows the network wait until the save response arrives.
            CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_RSP);
        }
    }

    /// <summary>
    /// Returns to the window of the current scene, passing this window's ID in the call.
    /// </summary>
    public void OnCloseBtnClick()
    {
        UIManager.ShowUISync(GlobalFunc.GetCurSceneWndID(), null, EWndID.UI_ClothManager);
    }

    /// <summary>
    /// Default entries take their own path. For a real item, each click flips its equipped state.
    /// Equipping hides the previous preview, records the item in ClothManagerLogic, removes other
    /// picks of the same type from the logic and the grid, and then previews the item. Unequipping
    /// removes the selection, clears _preItem if it is the same item, and hides the preview. Either
    /// way, the new state is stored in ChangedDic and the save effect is re-evaluated.
    /// </summary>
    public void OnClickItemButton(ClothManagerItemElem item)
    {
        if (item.isDefault)
        {
            OnClickDefaultItemButton(item);
            return;
        }

        bool isSelected = item.IsSelected;
        m_ItemGroup.UnSelectAll();
        item.IsSelected = true;

        // 装备和未装备交互
        bool isEquiped = item.IsEquiped;
        // Because the state flips, clicking an equipped item unequips it.
        item.IsEquiped = !isEquiped;

        if (item.IsEquiped)
        {
            if (_preItem != null)
            {
                m_ModelShower.HideItem(_preItem);
            }
            ClothManagerLogic.Instance.AddSelected(item.Data.conf.Id, (int)item.Data.modifyType);
            ClothManagerLogic.Instance.RemoveOtherSameType(item.Data.conf.Id, (int)item.Data.modifyType);
            m_ItemGroup.UnEquipOther(item);
            _preItem = item.Data;
            m_ModelShower.ShowItem(item.Data);
        }
        else
        {
            ClothManagerLogic.Instance.RemoveSelected(item.Data.conf.Id);
            if (_preItem != null && _preItem.conf.Id == item.Data.conf.Id)
            {
                _preItem = null;
            }
            m_ModelShower.HideItem(item.Data);
        }

        // The entry records the state after the click, so CheckChange and the save compare the
        // final choice for this type.
        ModifyChangeClass mc = new ModifyChangeClass();
        mc.isEquiped = item.IsEquiped;
        mc.cei = item.Data;

        if (!ChangedDic.ContainsKey((int)item.Data.modifyType))
        {
            ChangedDic.Add((int)item.Data.modifyType, mc);
        }
        else
        {
            ChangedDic[(int)item.Data.modifyType] = mc;
        }
        CheckChange();
    }

    /// <summary>
    /// A default entry always ends up equipped, so clicking it again keeps it equipped.
    /// RemoveOtherSameType is passed id 0 in place of an item id, and the entry is still recorded
    /// in ChangedDic like any other pick.
    /// </summary>
    void OnClickDefaultItemButton(ClothManagerItemElem item)
    {
        bool isSelected = item.IsSelected;
        m_ItemGroup.UnSelectAll();
        item.IsSelected = true;

        item.IsEquiped = true;

        if (item.IsEquiped)
        {
            if (_preItem != null)
            {
                m_ModelShower.HideItem(_preItem);
            }
            ClothManagerLogic.Instance.RemoveOtherSameType(0, (int)item.Data.modifyType);
            m_ItemGroup.UnEquipOther(item);
            _preItem = item.Data;
            m_ModelShower.ShowItem(item.Data);
        }

        ModifyChangeClass mc = new ModifyChangeClass();
        mc.isEquiped = item.IsEquiped;
        mc.cei = item.Data;

        if (!ChangedDic.ContainsKey((int)item.Data.modifyType))
        {
            ChangedDic.Add((int)item.Data.modifyType, mc);
        }
        else
        {
            ChangedDic[(int)item.Data.modifyType] = mc;
        }
        CheckChange();

    }


    /// <summary>
    /// One differing entry is enough to play the save effect. For example, an unequipped entry
    /// whose type's attribute is still nonzero counts as a change; an equipped entry whose item id
    /// equals the attribute does not.
    /// </summary>
    void CheckChange()
    {
        bool isChanged = false;

        List<int> keys = new List<int>(ChangedDic.Keys);

        for (int i = 0; i < keys.Count; i++)
        {
            ModifyChangeClass mcc = ChangedDic[keys[i]];
            int attrId = ClothManagerLogic.Instance.GetPlayerAttrByModifyType(mcc.cei.modifyType);

            if (mcc.isEquiped)
            {
                if (attrId != mcc.cei.staticData.Id)
                {
                    isChanged = true;
                }
            }
            else
            {
                if (attrId != 0)
                {
                    isChanged = true;
                }
            }
            
        }

        if (isChanged)
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Play();
        }
        else
        {
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Runs only for a non-null result: it logs each part with its error, redraws the equip status
    /// and stops the save effect.
    /// </summary>
    void OnHandleEquipedItem(Dictionary<int, ErrorID> errorDict)
    {
        if (errorDict != null)
        {
            foreach (KeyValuePair<int, ErrorID> kp in errorDict)
            {
                GlobalFunc.Log("Part : " + (EItemType)kp.Key + "  ErrorID: " + kp.Value);
            }
            m_ItemGroup.RefreshEquipStatus(m_Player);
            m_SaveBtnEff.GetComponent<ParticleSystem>().Stop();
        }
    }

    /// <summary>
    /// Any item bag update redraws the grid with the current category and toggle.
    /// </summary>
    void OnHandleUpdateItem(List<GridItem> updateList)
    {
        ShowItemGroup(ClothManagerLogic.Instance.FilterItem(FilterType, DetailFilterType));
    }

    /// <summary>
    /// Lists the modify types from beginType to endType inclusive, in enum order, skipping
    /// Scene_Effect and Showtime_Effect. It shows them with the first one selected and returns that
    /// first type. The range must yield at least one type, because rightTogType[0] is read. For
    /// example, Scene gives the single type Dance_Scene, and Effect starts at Scene_Effect but
    /// skips it.
    /// </summary>
    private ETradEquipModifyType ShowRightToggles(EClothManagerFilterType filterType)
    {
        List<int> rightTogType = new List<int>();
        ETradEquipModifyType beginType;
        ETradEquipModifyType endType;
        ETradEquipModifyType etype;
        switch (filterType)
        {
            case EClothManagerFilterType.Action: beginType = ETradEquipModifyType.Single_Display_Action; endType = ETradEquipModifyType.Start_Action; break;
            case EClothManagerFilterType.Effect: beginType = ETradEquipModifyType.Scene_Effect; endType = ETradEquipModifyType.Hands_Tailing_Effect; break;
            case EClothManagerFilterType.Icon: beginType = ETradEquipModifyType.Audition_Dance_Mode_Icon; endType = ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon; break;
            case EClothManagerFilterType.Scene: beginType = ETradEquipModifyType.Dance_Scene; endType = ETradEquipModifyType.Dance_Scene; break;
            default: beginType = ETradEquipModifyType.Single_Display_Action; endType = ETradEquipModifyType.Start_Action; break;
        }

        for (etype = beginType; etype <= endType; etype++)
        {
            switch (etype)
            {
                case ETradEquipModifyType.Scene_Effect: continue;
                case ETradEquipModifyType.Showtime_Effect: continue;
                default: { break; }
            }
            rightTogType.Add((int)etype);
        }


        m_RightToggles.ShowView(rightTogType, rightTogType[0], OnClickRightToggle);
        return (ETradEquipModifyType)rightTogType[0];
    }

    private void ShowItemGroup(List<ClothEffectItem> itemList)
    {
        // OnClickItemButton is passed in as the click callback for every cell.
        m_ItemGroup.ShowView(itemList, OnClickItemButton);
        m_ItemGroup.RefreshEquipStatus(m_Player);
    }

    private void OnClickRightToggle(int toggleId)
    {
        // Assigning DetailFilterType redraws the grid for the chosen toggle.
        DetailFilterType = (ETradEquipModifyType)toggleId;
    }



}

/// <summary>
/// A pending choice for one modify type: the item, and whether it should end up equipped.
/// </summary>
public class ModifyChangeClass
{
    public ClothEffectItem cei;
    public bool isEquiped;

}
