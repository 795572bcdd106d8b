/*
 * Hard-coded fallback animation names are kept per modify type and sex in a lazily created
 * singleton, which hands them out as lists. Two coroutines prepare a player's animator. Each asks
 * ClothManagerLogic for the player's replacement animations, then drains the controller-loading
 * iterator and the clip-loading iterator one frame per step. Only after both loads finish does it
 * swap the clips and start playback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ProtoBuf;
using UnityEngine;
using Protocols;



public class PlayerAniData
{

    /// <summary>
    /// Backing field for Instance; it stays null until the first read of Instance and then keeps
    /// that one object.
    /// </summary>
    private static PlayerAniData s_PlayerAniData;

    public static string sDisplayControllerName = "displaycontroller"; //状态机切换名称
    public static string sMallTryOnControllerName = "malltryoncontroller";
    public static string sClothSystemController = "danceanicontroller";

    /// <summary>
    /// GetDefaultAniList returns this list object itself rather than a copy, so every caller shares
    /// it.
    /// </summary>
    private List<string> singleShowTimeAniListDefault = new List<string>(); //单秀默认动作

    /// <summary>
    /// Only four modify types have entries. GetDefaultAniList indexes this and its female twin only
    /// for those four, so the indexer never meets a missing key there.
    /// </summary>
    private Dictionary<StaticData.ETradEquipModifyType, List<string>> dicMaleAnimationsDefault =
        new Dictionary<StaticData.ETradEquipModifyType, List<string>>();
    private Dictionary<StaticData.ETradEquipModifyType, List<string>> dicFeMaleAnimationsDefault =
        new Dictionary<StaticData.ETradEquipModifyType, List<string>>();

    /// <summary>
    /// These two lists run in parallel: entry i here pairs with entry i of femaleCoupleDisplayAni.
    /// Each entry is one comma-joined string, not a list of names.
    /// </summary>
    private List<string> maleCoupleDisplayAni = new List<string>(); //合秀动画
    private List<string> femaleCoupleDisplayAni = new List<string>();

    private PlayerAniData()
    {
        singleShowTimeAniListDefault.Add("NEW_SHOWTIME");
        singleShowTimeAniListDefault.Add("NEW_SHOWTIME01");
        dicMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Single_Display_Action,
            new List<string>() { "R000003" });
        dicFeMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Single_Display_Action,
            new List<string>() { "R000002" });
        dicMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Couple_Display_Action,
            new List<string>() { "boy_showtime_win01" });
        dicFeMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Couple_Display_Action,
            new List<string>() { "girl_showtime_win01" });
        dicMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Start_Action,
           new List<string>() { "t_spwait01_boy" });
        dicFeMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Start_Action,
            new List<string>() { "t_spwait01_girl" });
        dicMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Couple_Showtime_Action,
           new List<string>() {"c_instand01_boy", "c_stand01_boy",
        "girl_c_instand01_boy","girl_c_stand01_boy"});
        dicFeMaleAnimationsDefault.Add(StaticData.ETradEquipModifyType.Couple_Showtime_Action,
            new List<string>() { "c_instand01_girl", "c_stand01_girl",
        "girl_c_instand01_girl","girl_c_stand01_girl"});
        // The joined string holds the same four names as the Couple_Showtime_Action list above.
        maleCoupleDisplayAni.Add("c_instand01_boy,c_stand01_boy,girl_c_instand01_boy,girl_c_stand01_boy");
        femaleCoupleDisplayAni.Add("c_instand01_girl,c_stand01_girl,girl_c_instand01_girl,girl_c_stand01_girl");
    }

    public static PlayerAniData Instance
    {
        get
        {
            if (s_PlayerAniData == null)
            {
                s_PlayerAniData = new PlayerAniData();
            }
            return s_PlayerAniData;
        }
    }


    /// <summary>
    /// Random.Range with int bounds excludes the upper bound, so nIndex falls in [0, Count). With
    /// the single entry each list holds, nIndex is always 0. The result is [male string, female
    /// string].
    /// </summary>
    public List<string> GetDefaultCoupleDisplayrAniList()
    {
        int nIndex = UnityEngine.Random.Range(0, maleCoupleDisplayAni.Count);
        List<string> list = new List<string>();
        list.Add(maleCoupleDisplayAni[nIndex]);
        list.Add(femaleCoupleDisplayAni[nIndex]);
        return list;
    }

    /// <summary>
    /// For Single_Showtime_Action the sex flag is ignored. The four dictionary-backed types pick
    /// the male or female table. Any other type falls through to a new empty list.
    /// </summary>
    public List<string> GetDefaultAniList(StaticData.ETradEquipModifyType modifyType, bool isManAni)
    {
        List<string> list = null;
        if (modifyType == StaticData.ETradEquipModifyType.Single_Showtime_Action)
        {
            list = singleShowTimeAniListDefault;
        }
        else if (modifyType == StaticData.ETradEquipModifyType.Start_Action ||
            modifyType == StaticData.ETradEquipModifyType.Couple_Showtime_Action ||
            modifyType == StaticData.ETradEquipModifyType.Single_Display_Action ||
            modifyType == StaticData.ETradEquipModifyType.Couple_Display_Action)
        {
            if (isManAni)
            {
                list = dicMaleAnimationsDefault[modifyType];
            }
            else
            {
                list = dicFeMaleAnimationsDefault[modifyType];
            }
        }
        // Reached with null only for modify types not listed above.
        if (list == null)
        {
            list = new List<string>();
        }
        return list;
    }

	/// <summary>
	/// 加载装扮动作与装扮动作状态机
	/// </summary>
    public IEnumerator LoadSingleDisplayAction(GamePlayer player)
    {
        // Despite its name, this is simply the given player's own attribute data, whatever the
        // sex.
        PlayerAttrData leftMaleAttr = player.PlayerAttr.AttrData;
        Dictionary<string, string> dicAni = 
			ClothManagerLogic.Instance.GetReplacingAnimations(leftMaleAttr, null, StaticData.ETradEquipModifyType.Single_Display_Action);

        //加载动画状态机
        IEnumerator itor = player.RoleAni.LoadAnimatorCtrl(sDisplayControllerName, 1);
        // The inner iterator is stepped by hand, and its Current is discarded. The outer coroutine
        // waits one frame per inner step, whatever the inner one yielded.
        while (itor.MoveNext())
        {
            yield return null;
        }

        //加载动作
        itor = player.RoleAni.LoadETradEquipModifyAni(new List<string>(dicAni.Values));
        // The new clip names (the dictionary values) are loaded before ReplaceAni swaps them in.
        while (itor.MoveNext())
        {
            yield return null;
        }

        //替换动作
        player.RoleAni.ReplaceAni(dicAni);
        // The second argument is true only when the player's Sex is Male.
        player.RoleAni.PlayerUIDisplayAni(true, leftMaleAttr.Sex == Protocols.ESex.Male, false);
    }


    /// <summary>
    /// Same load order as LoadSingleDisplayAction, and the replacements still come from
    /// Single_Display_Action. It differs in loading the try-on controller and playing try-on
    /// animation aniNum.
    /// </summary>
    public IEnumerator LoadMallTryOnController(GamePlayer player, int aniNum)
    {
        PlayerAttrData leftMaleAttr = player.PlayerAttr.AttrData;
        Dictionary<string, string> dicAni =
            ClothManagerLogic.Instance.GetReplacingAnimations(leftMaleAttr, null, StaticData.ETradEquipModifyType.Single_Display_Action);

        //加载动画状态机
        IEnumerator itor = player.RoleAni.LoadAnimatorCtrl(sMallTryOnControllerName, 1);
        while (itor.MoveNext())
        {
            yield return null;
        }

        //加载动作
        itor = player.RoleAni.LoadETradEquipModifyAni(new List<string>(dicAni.Values));
        while (itor.MoveNext())
        {
            yield return null;
        }

        //替换动作
        player.RoleAni.ReplaceAni(dicAni);

        player.RoleAni.PlayerMallTryOnAni(player.PlayerAttr.AttrData.IsBoy(), aniNum);
    }
}
