/*
 * Backs the outfit management screen: it lazily caches three static data tables, maps each of a
 * player's modify slots to the config chosen for it, and builds filtered lists of effect entries
 * from owned, unexpired outfits. A selection dictionary maps modify config ids to modify types; it
 * is filled from the main player's saved attributes on first use and edited by the add, remove and
 * same-type-removal calls. GetReplacingAnimations turns one or two players' attribute data into a
 * table from default animation names to replacement names, with a seeded random choice when both
 * partners of a couple action have one. The save response handler reports success and forwards the
 * per-item error dictionary to the UI as an event.
 */
using System;
using System.Collections.Generic;
using Protocols;
using StaticData;
using UnityEngine;

/// <summary>
/// 装扮管理界面逻辑
/// </summary>
public class ClothManagerLogic : LogicModule
{
    /// <summary>
    /// Lazily created singleton; ClearLogicData sets it back to null, so the next Instance access
    /// builds a fresh object with empty caches.
    /// </summary>
    private static ClothManagerLogic s_Instance;
    /// <summary>
    /// False until SelectedItemDic has been filled from the player's attributes; ClearSelectDic
    /// resets it so the next read fills it again.
    /// </summary>
    private bool m_SelectedInited;
    /// <summary>
    /// Maps a TradEquipModifyConf id to the modify type (as int) it is selected for.
    /// </summary>
    private Dictionary<int, int> m_SelectedItemDic = new Dictionary<int, int>();
    /// <summary>
    /// Lazy caches of the static tables, filled on first access while empty.
    /// </summary>
    private List<TradEquipExStaticData> m_TradEquipExStaticDataList = new List<TradEquipExStaticData>();
    private List<TradEquipModifyConf> m_TradEquipModifyConfList = new List<TradEquipModifyConf>();
    private List<PackageItemPreviewStaticData> m_PackageItemPreviewStaticDataList = new List<PackageItemPreviewStaticData>();

    private ClothManagerLogic()
    {
    }

    /// <summary>
    /// Creates the instance on first read with the null-coalescing assignment.
    /// </summary>
    public static ClothManagerLogic Instance
    {
        get
        {
            return s_Instance ?? (s_Instance = new ClothManagerLogic());
        }
    }

    public override void RegistLogicMsg()
    {
        // Routes the save-modify-attribute response to OnHandleSaveTradEquipModifyAttrRsp.
        AttachLogicMsgProcesser((ushort)ProtoID.CMD_ITEM_SAVE_TRAD_EQUIP_MODIFY_ATTR_RSP, OnHandleSaveTradEquipModifyAttrRsp);
    }

    public override void ClearLogicData()
    {
        base.ClearLogicData();
        s_Instance = null;
        ClearSelectDic();
    }

    Dictionary<int, int> SelectedItemDic
    {
        get
        {
            if (!m_SelectedInited)
            {
                // Walks the integer values 1 through 15 cast to ETradEquipModifyType, reading the
                // player's stored cloth id for each one.
                for (int i = 1; i <= 15; i++)
                {
                    int id = GetPlayerAttrByModifyType((ETradEquipModifyType)i);
                    // A zero cloth id means nothing is stored for this type, so it gets no entry.
                    if (id != 0)
                    {
                        // The loop index is passed as the modify type and the stored value as the
                        // cloth id, so the config is found from that outfit's slot for this type.
                        TradEquipModifyConf conf = GetTradEquipModifyConfByClothIdAndModifyType(i, id);
                        if (conf != null)
                        {
                            // If two types resolve to the same config id, the later type
                            // overwrites the earlier value instead of Add throwing.
                            if (m_SelectedItemDic.ContainsKey(conf.Id))
                            {
                                m_SelectedItemDic[conf.Id] = i;
                            }
                            else
                            {
                                m_SelectedItemDic.Add(conf.Id, i);
                            }
                        }
                    }
                }
                // Set after the loop so a fill with no matches still counts as done and is not
                // repeated.
                m_SelectedInited = true;
            }
            return m_SelectedItemDic;
        }

        set
        {
            m_SelectedItemDic = value;
        }
    }

    public void ClearSelectDic()
    {
        // Clears in place, which also affects any caller holding the dictionary returned earlier.
        m_SelectedItemDic.Clear();
        m_SelectedInited = false;
    }

    public bool IsSelected(int id)
    {
        // Reading through the property makes the first query trigger the lazy fill.
        return SelectedItemDic.ContainsKey(id);
    }

    public List<TradEquipExStaticData> TradEquipExStaticDataList
    {
        get
        {
            // The fill runs only while the list is empty, so a table that yields no rows is
            // enumerated again on every access.
            if (m_TradEquipExStaticDataList.Count == 0)
            {
                var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<TradEquipExStaticData>();
                var react = enumerator.GetEnumerator();
                while (react.MoveNext())
                {
                    TradEquipExStaticData item = react.Current;
                    if (item != null)
                    {
                        // Contains uses the element's equality, so only an item equal to one
                        // already added is skipped and logged.
                        if (!m_TradEquipExStaticDataList.Contains(item))
                        {
                            m_TradEquipExStaticDataList.Add(item);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two TradEquipExStaticData has same id !");
                        }
                    }
                }
            }
            return m_TradEquipExStaticDataList;
        }
    }

    public TradEquipExStaticData GetTradEquipByClothId(int m_ClothId)
    {
        // Zero is treated as "no outfit" and returns null without scanning.
        if (m_ClothId ==0)
        {
            return null;
        }
        // Linear scan that returns the first row whose Id matches, or null.
        for (int i = 0; i < TradEquipExStaticDataList.Count; i++)
        {
            if (TradEquipExStaticDataList[i].Id == m_ClothId)
            {
                return TradEquipExStaticDataList[i];
            }
        }
        return null;
    }

    List<TradEquipModifyConf> TradEquipModifyConfList
    {
        get
        {
            // Same lazy fill pattern as TradEquipExStaticDataList, applied to the modify config
            // table.
            if (m_TradEquipModifyConfList.Count == 0)
            {
                var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<TradEquipModifyConf>();
                var react = enumerator.GetEnumerator();
                while (react.MoveNext())
                {
                    TradEquipModifyConf item = react.Current;
                    if (item != null)
                    {
                        if (!m_TradEquipModifyConfList.Contains(item))
                        {
                            m_TradEquipModifyConfList.Add(item);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two TradEquipModifyConf has same id !");
                        }
                    }
                }
            }
            return m_TradEquipModifyConfList;
        }
    }

    public TradEquipModifyConf GetTradEquipModifyConfById(int id)
    {
        // Returns the first config with the given id or null; callers treat null as "no config".
        for (int i = 0; i < TradEquipModifyConfList.Count; i++)
        {
            if (TradEquipModifyConfList[i].Id == id)
            {
                return TradEquipModifyConfList[i];
            }
        }
        return null;
    }

    public List<PackageItemPreviewStaticData> PackageItemPreviewStaticDataList
    {
        get
        {
            // Same lazy fill pattern for the package item preview table.
            if (m_PackageItemPreviewStaticDataList.Count == 0)
            {
                var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<PackageItemPreviewStaticData>();
                var react = enumerator.GetEnumerator();
                while (react.MoveNext())
                {
                    PackageItemPreviewStaticData item = react.Current;
                    if (item != null)
                    {
                        if (!m_PackageItemPreviewStaticDataList.Contains(item))
                        {
                            m_PackageItemPreviewStaticDataList.Add(item);
                        }
                        else
                        {
                            GlobalFunc.LogError("Two PackageItemPreviewStaticData has same id !");
                        }
                    }
                }
            }
            return m_PackageItemPreviewStaticDataList;
        }
    }

    public PackageItemPreviewStaticData GetPackageItemPreviewStaticDataById(int id)
    {
        // Linear scan; null when no row has the id.
        for (int i = 0; i < PackageItemPreviewStaticDataList.Count; i++)
        {
            if (PackageItemPreviewStaticDataList[i].Id == id)
            {
                return PackageItemPreviewStaticDataList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Tests whether a modify type falls in the inclusive range of enum values that belongs to a
    /// filter category.
    /// </summary>
    public bool IsFilterType(EClothManagerFilterType filterType, ETradEquipModifyType detailFilterType)
    {
        ETradEquipModifyType start, end;
        switch (filterType)
        {
            case EClothManagerFilterType.Action:
                start = ETradEquipModifyType.Single_Display_Action;
                end = ETradEquipModifyType.Start_Action;
                break;
            case EClothManagerFilterType.Effect:
                start = ETradEquipModifyType.Scene_Effect;
                end = ETradEquipModifyType.Hands_Tailing_Effect;
                break;
            case EClothManagerFilterType.Icon:
                start = ETradEquipModifyType.Audition_Dance_Mode_Icon;
                end = ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon;
                break;
            case EClothManagerFilterType.Scene:
                start = ETradEquipModifyType.Dance_Scene;
                end = ETradEquipModifyType.Dance_Scene;
                break;
            // Any unlisted category uses the Action range.
            default:
                start = ETradEquipModifyType.Single_Display_Action;
                end = ETradEquipModifyType.Start_Action;
                break;
        }
        // The range test relies on each category's types having contiguous enum values between
        // start and end; for example Effect accepts Body_Effect only if it lies between
        // Scene_Effect and Hands_Tailing_Effect.
        return detailFilterType >= start && detailFilterType <= end;
    }

    public List<ClothEffectItem> FilterItem(EClothManagerFilterType filterType, ETradEquipModifyType detailFilterType)
    {
        // The list always begins with a placeholder entry whose staticData is a new empty
        // TradEquipExStaticData and whose conf is left null.
        List<ClothEffectItem> list = new List<ClothEffectItem>();
        ClothEffectItem first = new ClothEffectItem();
        first.filterType = filterType;
        first.modifyType = detailFilterType;
        first.staticData = new TradEquipExStaticData();
        list.Add(first);
        for (int i = 0; i < TradEquipExStaticDataList.Count; i++)
        {
            TradEquipExStaticData it = TradEquipExStaticDataList[i];
            // Only outfits that exist in the player's bag are offered.
            BasicItem item = ItemBagLogic.Instance.GetItem(it.Id);
            if (item == null)
            {
                continue;
            }
            // Expired items are left out even though they are still in the bag.
            if (item.m_IsExpired)
            {
                continue;
            }
            // Each outfit row has four modify slots; a sex other than Male reads the female value,
            // so the value chosen follows the main player's sex.
            int id = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male ? it.FemaleModify1Value : it.MaleModify1Value;
            // One outfit can add up to four entries here, one per slot that passes the filter.
            ClothEffectItem effectItem = GetClothEffectItemByType(filterType, detailFilterType, it, it.Modify1Type, id);
            if (effectItem != null)
            {
                list.Add(effectItem);
            }

            id = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male ? it.FemaleModify2Value : it.MaleModify2Value;
            effectItem = GetClothEffectItemByType(filterType, detailFilterType, it, it.Modify2Type, id);
            if (effectItem != null)
            {
                list.Add(effectItem);
            }

            id = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male ? it.FemaleModify3Value : it.MaleModify3Value;
            effectItem = GetClothEffectItemByType(filterType, detailFilterType, it, it.Modify3Type, id);
            if (effectItem != null)
            {
                list.Add(effectItem);
            }

            id = GamePlayer.MainPlayer.PlayerAttr.AttrData.Sex != ESex.Male ? it.FemaleModify4Value : it.MaleModify4Value;
            effectItem = GetClothEffectItemByType(filterType, detailFilterType, it, it.Modify4Type, id);
            if (effectItem != null)
            {
                list.Add(effectItem);
            }
        }
        return list;
    }

    /// <summary>
    /// Builds an entry for one modify slot, or returns null when the slot is outside the category,
    /// does not match the detail filter, or is empty.
    /// </summary>
    private ClothEffectItem GetClothEffectItemByType(EClothManagerFilterType filterType, ETradEquipModifyType detailFilterType, TradEquipExStaticData staticData, int type, int val)
    {
        // The slot type must first belong to the filter category's range.
        if (IsFilterType(filterType, (ETradEquipModifyType)type))
        {
            bool allowAddToUI = false;

            // ETradEquipModifyType.End as the detail filter accepts every type within the
            // category.
            if (detailFilterType == ETradEquipModifyType.End) //all modify type
            {
                allowAddToUI = true;
            }
            else if ((int)detailFilterType == type) //static modify type
            {
                allowAddToUI = true;
            }

            // A zero type or zero value marks an unused slot. Example: category Effect, detail
            // End, slot type Body_Effect with value 5 yields an entry whose conf is the config
            // with id 5 (null if no such config exists).
            if (type != 0 && val != 0)
            {
                if (allowAddToUI)
                {
                    ClothEffectItem effectItem = new ClothEffectItem();
                    effectItem.conf = GetTradEquipModifyConfById(val);
                    effectItem.staticData = staticData;
                    effectItem.filterType = filterType;
                    effectItem.modifyType = (ETradEquipModifyType)type;
                    return effectItem;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Reads the cloth id stored in the player attributes for one modify type; an unhandled type
    /// returns 0, which callers treat as "nothing stored".
    /// </summary>
    public int GetPlayerAttrByModifyType(ETradEquipModifyType type, PlayerAttrData attrData = null)
    {
        if (attrData == null)
        {
            // Falls back to the main player's attributes when none are passed.
            attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        }

        switch (type)
        {
            case ETradEquipModifyType.Single_Display_Action:
                return attrData.ModifySingleDisplayAction;
            case ETradEquipModifyType.Couple_Display_Action:
                return attrData.ModifyCoupleDisplayAction;
            case ETradEquipModifyType.Single_Showtime_Action:
                return attrData.ModifySingleShowtimeAction;
            case ETradEquipModifyType.Couple_Showtime_Action:
                return attrData.ModifyCoupleShowtimeAction;
            case ETradEquipModifyType.Start_Action:
                return attrData.ModifyStartAction;
            case ETradEquipModifyType.Scene_Effect:
                return attrData.ModifySceneEffect;
            case ETradEquipModifyType.Body_Effect:
                return attrData.ModifyBodyEffect;
            case ETradEquipModifyType.Showtime_Effect:
                return attrData.ModifyShowtimeEffect;
            case ETradEquipModifyType.Hands_Tailing_Effect:
                return attrData.ModifyHandsTailingEffect;
            case ETradEquipModifyType.Audition_Dance_Mode_Icon:
                return attrData.ModifyAuditionDanceModeIcon;
            case ETradEquipModifyType.Karaoke_Dance_Mode_Icon:
                return attrData.ModifyKaraokeDanceModeIcon;
            case ETradEquipModifyType.Bubble_Dance_Mode_Icon:
                return attrData.ModifyBubbleDanceModeIcon;
            case ETradEquipModifyType.Beatup_Dance_Mode_Icon:
                return attrData.ModifyBeatupDanceModeIcon;
            case ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon:
                return attrData.ModifyAuditionReverseDanceModeIcon;
            case ETradEquipModifyType.Dance_Scene:
                return attrData.ModifyDanceScene;
        }
        return 0;
    }

    /// <summary>
    /// Inverse of the IsFilterType ranges: names the category a modify type belongs to.
    /// </summary>
    public EClothManagerFilterType GetFilterTypeByModifyType(ETradEquipModifyType type)
    {
        switch (type)
        {
            case ETradEquipModifyType.Single_Display_Action:
            case ETradEquipModifyType.Couple_Display_Action:
            case ETradEquipModifyType.Single_Showtime_Action:
            case ETradEquipModifyType.Couple_Showtime_Action:
            case ETradEquipModifyType.Start_Action:
                return EClothManagerFilterType.Action;

            case ETradEquipModifyType.Scene_Effect:
            case ETradEquipModifyType.Body_Effect:
            case ETradEquipModifyType.Showtime_Effect:
            case ETradEquipModifyType.Hands_Tailing_Effect:
                return EClothManagerFilterType.Effect;

            case ETradEquipModifyType.Audition_Dance_Mode_Icon:
            case ETradEquipModifyType.Karaoke_Dance_Mode_Icon:
            case ETradEquipModifyType.Bubble_Dance_Mode_Icon:
            case ETradEquipModifyType.Beatup_Dance_Mode_Icon:
            case ETradEquipModifyType.Audition_Reverse_Dance_Mode_Icon:
                return EClothManagerFilterType.Icon;

            case ETradEquipModifyType.Dance_Scene:
                return EClothManagerFilterType.Scene;
        }
        // Any type not listed, including End, is reported as Icon.
        return EClothManagerFilterType.Icon;
    }

    /// <summary>
    /// Finds the modify config that an outfit's slot of the given type points to, using the male or
    /// female value by attrData.Sex.
    /// </summary>
    public TradEquipModifyConf GetTradEquipModifyConfByClothIdAndModifyType(int modifyType, int clothId, PlayerAttrData attrData = null)
    {
        if (attrData == null)
        {
            attrData = GamePlayer.MainPlayer.PlayerAttr.AttrData;
        }

        TradEquipModifyConf conf = null;
        int id = 0;
        var staticData = GetTradEquipByClothId(clothId);
        if (staticData != null)
        {
            // The four checks are not exclusive: if several slots share the type, the last
            // matching slot's value wins.
            if (modifyType == staticData.Modify1Type)
            {
                id = attrData.Sex != ESex.Male ? staticData.FemaleModify1Value : staticData.MaleModify1Value;
            }

            if (modifyType == staticData.Modify2Type)
            {
                id = attrData.Sex != ESex.Male ? staticData.FemaleModify2Value : staticData.MaleModify2Value;
            }

            if (modifyType == staticData.Modify3Type)
            {
                id = attrData.Sex != ESex.Male ? staticData.FemaleModify3Value : staticData.MaleModify3Value;
            }

            if (modifyType == staticData.Modify4Type)
            {
                id = attrData.Sex != ESex.Male ? staticData.FemaleModify4Value : staticData.MaleModify4Value;
            }

            // No matching slot, or a zero value in it, leaves id at 0 and the method returns null.
            if (id != 0)
            {
                conf = GetTradEquipModifyConfById(id);
            }
        }

        return conf;
    }

    public void AddSelected(int id, int val)
    {
        // Does nothing if the id is already selected, so an existing entry keeps its old type
        // value.
        if (!SelectedItemDic.ContainsKey(id))
        {
            SelectedItemDic.Add(id, val);
        }
    }

    public void RemoveSelected(int id)
    {
        if (SelectedItemDic.ContainsKey(id))
        {
            SelectedItemDic.Remove(id);
        }
    }

    /// <summary>
    /// 移除选中列表中除指定id以外，所有指定类型的选项
    /// </summary>
    public void RemoveOtherSameType(int id, int type)
    {
        // The keys are copied first because removing entries from a Dictionary while enumerating
        // its Keys would throw.
        List<int> tempList = new List<int>(SelectedItemDic.Keys);
        for (int i = 0; i < tempList.Count; i++)
        {
            //如果id不一样，而且类型是指定类型，就把选中的这项移除
            if (tempList[i] != id && SelectedItemDic[tempList[i]] == type)
            {
                RemoveSelected(tempList[i]);
            }
        }
    }

    /// <summary>
    /// 值替换表，key=默认表现，value=新表现
    /// </summary>
    /// <param name="maleAttrData">男的表现，为null时返回空表</param>
    /// <param name="femaleAttrData">女的表现</param>
    /// <param name="types">需要返回的替换表里面，包含哪些类型的表现</param>
    public Dictionary<string, string> GetReplacingAnimations(PlayerAttrData maleAttrData, PlayerAttrData femaleAttrData, params ETradEquipModifyType[] types)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        // Without male data the empty table is returned, even for types that only need the other
        // player.
        if (maleAttrData == null) return dict;
        for (int i = 0; i < types.Length; i++)
        {
            ETradEquipModifyType type = types[i];
            // Single-player types use only maleAttrData, whichever sex that data actually has; its
            // Sex also picks the male or female default list.
            if (type == ETradEquipModifyType.Start_Action || type == ETradEquipModifyType.Single_Display_Action || type == ETradEquipModifyType.Single_Showtime_Action)
            {
                string newAni = GetNewAniName(type, maleAttrData);
                // Only Single_Showtime_Action falls back to a random default animation when
                // nothing is configured.
                if (string.IsNullOrEmpty(newAni) && type == ETradEquipModifyType.Single_Showtime_Action)
                {
                    List<string> tempList = PlayerAniData.Instance.GetDefaultAniList(type, maleAttrData.Sex == ESex.Male);
                    newAni = tempList[UnityEngine.Random.Range(0, tempList.Count)];
                }
                // Only null is skipped; a non-null name maps every default name in the list to the
                // same new name.
                if (newAni != null)
                {
                    List<string> oldAniList = PlayerAniData.Instance.GetDefaultAniList(type, maleAttrData.Sex == ESex.Male);
                    AddReplaceAni(dict, oldAniList, newAni);
                }
            }
            else if (type == ETradEquipModifyType.Couple_Showtime_Action)
            {
                // Each partner's configured animation is looked up as if that partner were male; a
                // null femaleAttrData gives null.
                string newAniMale = GetNewAniName(type, maleAttrData, ESex.Male);
                string newAniFemale = GetNewAniName(type, femaleAttrData, ESex.Female);
                string newAnimMale = null;
                string newAnimFemale = null;
                if (newAniMale != null || newAniFemale != null)
                {
                    List<string> oldMaleList = PlayerAniData.Instance.GetDefaultAniList(type, true);
                    List<string> oldFemaleList = PlayerAniData.Instance.GetDefaultAniList(type, false);
                    // If just one partner has a configured animation, that partner's outfit
                    // supplies both the male and female animations.
                    if (newAniFemale == null)
                    {
                        newAnimMale = GetNewAniName(type, maleAttrData, ESex.Male);
                        newAnimFemale = GetNewAniName(type, maleAttrData, ESex.Female);
                    }
                    else if (newAniMale == null)
                    {
                        newAnimMale = GetNewAniName(type, femaleAttrData, ESex.Male);
                        newAnimFemale = GetNewAniName(type, femaleAttrData, ESex.Female);
                    }
                    else
                    {
                        // With both configured, the seed comes from the two role ids plus the
                        // server's current minute, so the same pair gets the same choice of
                        // partner within that minute.
                        UnityEngine.Random.seed = GetSeed(maleAttrData, femaleAttrData);
                        int rand = UnityEngine.Random.Range(0, 2);
                        if (rand == 1)
                        {
                            newAnimMale = GetNewAniName(type, maleAttrData, ESex.Male);
                            newAnimFemale = GetNewAniName(type, maleAttrData, ESex.Female);
                        }
                        else
                        {
                            newAnimMale = GetNewAniName(type, femaleAttrData, ESex.Male);
                            newAnimFemale = GetNewAniName(type, femaleAttrData, ESex.Female);
                        }
                    }
                    AddReplaceAni(dict, oldMaleList, newAnimMale);
                    AddReplaceAni(dict, oldFemaleList, newAnimFemale);
                }
            }
            else if (type == ETradEquipModifyType.Couple_Display_Action && femaleAttrData != null)
            {
                // Unlike the showtime branch, each partner is looked up under its own Sex here.
                string newAniMale = GetNewAniName(type, maleAttrData);
                string newAniFemale = GetNewAniName(type, femaleAttrData);
                List<string> oldMaleList = PlayerAniData.Instance.GetDefaultAniList(type, true);
                List<string> oldFemaleList = PlayerAniData.Instance.GetDefaultAniList(type, false);
                string newAnimMale = null;
                string newAnimFemale = null;
                if (newAniMale != null && newAniFemale != null)
                {
                    UnityEngine.Random.seed = GetSeed(maleAttrData, femaleAttrData);
                    int rand = UnityEngine.Random.Range(0, 2);
                    if (rand == 1)
                    {
                        newAnimMale = GetNewAniName(type, maleAttrData, ESex.Male);
                        newAnimFemale = GetNewAniName(type, maleAttrData, ESex.Female);
                    }
                    else
                    {
                        newAnimMale = GetNewAniName(type, femaleAttrData, ESex.Male);
                        newAnimFemale = GetNewAniName(type, femaleAttrData, ESex.Female);
                    }
                }
                else if (newAniMale == null && newAniFemale == null)
                {
                    // When neither partner has a configured animation, the first two entries of
                    // the default couple display list are used for male and female.
                    List<string> tempList = PlayerAniData.Instance.GetDefaultCoupleDisplayrAniList();
                    newAnimMale = tempList[0];
                    newAnimFemale = tempList[1];
                }
                else if (newAniMale != null && newAniFemale == null)
                {
                    newAnimMale = GetNewAniName(type, maleAttrData, ESex.Male);
                    newAnimFemale = GetNewAniName(type, maleAttrData, ESex.Female);
                }
                else
                {
                    newAnimMale = GetNewAniName(type, femaleAttrData, ESex.Male);
                    newAnimFemale = GetNewAniName(type, femaleAttrData, ESex.Female);
                }

                // Couple display names are comma-separated lists that must pair element by element
                // with the default list.
                AddReplaceAni(dict, oldMaleList, newAnimMale, true);
                AddReplaceAni(dict, oldFemaleList, newAnimFemale, true);
            }
        }
        return dict;
    }

    /// <summary>
    /// Role ids are added, cast to int, then the current server minute (0 to 59) is added.
    /// </summary>
    private int GetSeed(PlayerAttrData attr, PlayerAttrData attr2)
    {
        return (int)(attr.RoleId + attr2.RoleId) + ServerTime.Instance.CurServerTime.Minute;
    }

    /// <summary>
    /// Writes a cloth id into the attribute field for a modify type; only the five action types are
    /// handled and other types leave attrData unchanged.
    /// </summary>
    public void ModifyAttrDataTradEquip(ETradEquipModifyType type, PlayerAttrData attrData, int clothid)
    {
        switch (type)
        {

            case ETradEquipModifyType.Single_Display_Action:
                attrData.ModifySingleDisplayAction = clothid;
                break;
            case ETradEquipModifyType.Couple_Display_Action:
                attrData.ModifyCoupleDisplayAction = clothid;
                break;
            case ETradEquipModifyType.Single_Showtime_Action:
                attrData.ModifySingleShowtimeAction = clothid;
                break;
            case ETradEquipModifyType.Couple_Showtime_Action:
                attrData.ModifyCoupleShowtimeAction = clothid;
                break;
            case ETradEquipModifyType.Start_Action:
                attrData.ModifyStartAction = clothid;
                break;
        }
    }

    private void OnHandleSaveTradEquipModifyAttrRsp(Protocols.Protocol protocol)
    {
        // A body of any other type makes the handler do nothing.
        SaveTradEquipModifyAttrRsp rsp = protocol.GetBody() as SaveTradEquipModifyAttrRsp;
        if (rsp != null)
        {
            bool hasError = false;
            if (rsp.dictErrorID != null)
            {
                foreach (var v in rsp.dictErrorID)
                {
                    // Any entry whose error id is not the default value counts as a failure for
                    // the whole save.
                    if (v.Value != default(Protocols.Error.ErrorID))
                    {
                        hasError = true;
                        break;
                    }
                }
            }

            if (!hasError)
            {
                // The success tip is shown only when no entry failed and the outfit manager window
                // is open.
                if (UIManager.uimanager.IsUIShowing(EWndID.UI_ClothManager))
                {
                    CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("ClothSaveSuccess"), string.Empty, null, false), null, false);
                }
            }
            // The error dictionary is broadcast whether or not the save succeeded, and may be
            // null; a missing listener is allowed.
            EventManager.BroadcastL2UEvent("L2U_ClothManager_EquipMultiRsp", rsp.dictErrorID, MessengerMode.DONT_REQUIRE_LISTENER);
        }
    }

    /// <summary>
    /// Resolves the configured animation resource for a modify type, optionally as if the player
    /// had another sex.
    /// </summary>
    private string GetNewAniName(ETradEquipModifyType modifyType, PlayerAttrData attrData, ESex modifySex = ESex.None)
    {
        string newAni = null;

        if (attrData != null)
        {
            var tempSex = attrData.Sex;
            // The sex is changed in place because the config lookup picks the male or female slot
            // value from attrData.Sex.
            if (modifySex != default(ESex))
            {
                attrData.Sex = modifySex;
            }

            // The stored value for this type is the cloth id whose slot is then searched.
            int defaultId = GetPlayerAttrByModifyType(modifyType, attrData);
            var savedConf = GetTradEquipModifyConfByClothIdAndModifyType((int)modifyType, defaultId, attrData);
            if (savedConf != null)
            {
                newAni = savedConf.ResValue;
            }

            // The original sex is restored before returning so the caller's data is unchanged.
            attrData.Sex = tempSex;
        }

        return newAni;

    }

    /// <summary>
    /// Adds mappings from default names to a new name; existing keys are never overwritten, so
    /// earlier types in the request take priority.
    /// </summary>
    private void AddReplaceAni(Dictionary<string, string> aniDic, List<string> oldAniList, string newOldAni, bool isCoupleDisplay = false)
    {
        if (newOldAni == null) return;

        if (isCoupleDisplay)
        {
            // Empty parts are dropped, so "a,,b" splits into two names.
            List<string> newList = new List<string>(newOldAni.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            // A count mismatch logs an error and adds nothing for this list.
            if (newList.Count == oldAniList.Count)
            {
                AddReplaceAni(aniDic, oldAniList, newList);
            }
            else
            {
                GlobalFunc.LogError("AddReplaceAni error:" + newOldAni + "  Count:" + newList.Count);
            }
        }
        else
        {
            // Every default name maps to the same new name.
            for (int j = 0; j < oldAniList.Count; j++)
            {
                if (!aniDic.ContainsKey(oldAniList[j]))
                {
                    aniDic.Add(oldAniList[j], newOldAni);
                }
            }
        }

    }

    /// <summary>
    /// Pairs names by position; if the counts differ, nothing is added.
    /// </summary>
    private void AddReplaceAni(Dictionary<string, string> aniDic, List<string> oldAniList, List<string> newAniList)
    {
        if (oldAniList.Count == newAniList.Count)
        {
            for (int j = 0; j < oldAniList.Count; j++)
            {
                if (!aniDic.ContainsKey(oldAniList[j]))
                {
                    aniDic.Add(oldAniList[j], newAniList[j]);
                }
            }
        }
    }
}


/// <summary>
/// Entry shown in the outfit manager list: the outfit row, the chosen modify config (null for the
/// leading placeholder), and its category and modify type.
/// </summary>
public class ClothEffectItem
{
    public TradEquipExStaticData staticData;
    public TradEquipModifyConf conf;
    public EClothManagerFilterType filterType;
    public ETradEquipModifyType modifyType;
}
