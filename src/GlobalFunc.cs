using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using StaticData;
using Protocols;

/// <summary>
/// The game's shared helpers: logging, static data look-ups, transform and layer helpers, text checks.
/// </summary>
public static class GlobalFunc
{
    public static void Log(object message)
    {
        Debug.Log(message);
    }

    public static void LogWarning(object message)
    {
        Debug.LogWarning(message);
    }

    public static void LogError(object message)
    {
        Debug.LogError(message);
    }

    /// <summary>
    /// The row of table T with the given id, or null when the table or the row is missing.
    /// </summary>
    public static T GetStaticDataById<T>(int id) where T : class
    {
        return StaticDataVisitor.Instance.GetDataById<T>(id);
    }

    public static void InitialTransform(Transform trans)
    {
        trans.localPosition = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }

    public static void InitialRectTransform(RectTransform trans)
    {
        trans.anchoredPosition3D = Vector3.zero;
        trans.localRotation = Quaternion.identity;
        trans.localScale = Vector3.one;
    }

    public static void SetLayer(GameObject go, EGameLayer layer, bool recursive = true)
    {
        if (go == null)
            return;
        go.layer = (int)layer;
        if (recursive)
        {
            Transform trans = go.transform;
            for (int i = 0; i < trans.childCount; i++)
            {
                SetLayer(trans.GetChild(i).gameObject, layer, true);
            }
        }
    }

    /// <summary>
    /// The camera sees only the given layers.
    /// </summary>
    public static void SetMask(Camera camera, params EGameLayer[] layers)
    {
        int mask = 0;
        for (int i = 0; i < layers.Length; i++)
        {
            mask |= 1 << (int)layers[i];
        }
        camera.cullingMask = mask;
    }

    /// <summary>
    /// Adds the layers to (or takes them from) what the camera sees.
    /// </summary>
    public static void ChangeMask(Camera camera, EGameLayer[] layers, bool enable)
    {
        int mask = camera.cullingMask;
        for (int i = 0; i < layers.Length; i++)
        {
            if (enable)
                mask |= 1 << (int)layers[i];
            else
                mask &= ~(1 << (int)layers[i]);
        }
        camera.cullingMask = mask;
    }

    /// <summary>
    /// Timeouts at the maximum date never expire.
    /// </summary>
    public static bool IsMaxDateTime(DateTime time)
    {
        return time.Date == DateTime.MaxValue.Date;
    }

    public static bool IsNumStr(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, "^[0-9]+$");
    }

    public static bool IsAlphabetOrNumStr(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, "^[A-Za-z0-9]+$");
    }

    public static bool IsChineseStr(string str)
    {
        return !string.IsNullOrEmpty(str) && Regex.IsMatch(str, "^[\u4e00-\u9fa5]+$");
    }

    /// <summary>
    /// Display width in half-width characters: a Chinese character counts two.
    /// </summary>
    public static int GetTextCharCount(string str)
    {
        if (string.IsNullOrEmpty(str))
            return 0;
        int count = 0;
        for (int i = 0; i < str.Length; i++)
        {
            count += str[i] > 0xff ? 2 : 1;
        }
        return count;
    }

    public static string[] SortString(string[] strs)
    {
        string[] sorted = (string[])strs.Clone();
        Array.Sort(sorted, string.CompareOrdinal);
        return sorted;
    }

    /// <summary>
    /// EConstellation value of a birthday (Capricornus from 22 December).
    /// </summary>
    public static int CalcConstellation(DateTime birthday)
    {
        int[] startDays = { 20, 19, 21, 20, 21, 22, 23, 23, 23, 24, 23, 22 };
        int month = birthday.Month;
        // the sign that starts in this month, counted from Aquarius in January
        int sign = birthday.Day >= startDays[month - 1] ? month : month - 1;
        // 0 is Capricornus (December and early January), 1 Aquarius ... 11 Sagittarius
        sign = sign % 12;
        return (int)EConstellation.Capricornus + sign;
    }

    /// <summary>
    /// Index of the constellation in a 0-based sprite array (Capricornus first).
    /// </summary>
    public static int GetConstellationIndex(DateTime birthday)
    {
        return CalcConstellation(birthday) - (int)EConstellation.Capricornus;
    }

    /// <summary>
    /// Sprite name of an EConstellation value.
    /// </summary>
    public static string GetConstellationSprite(int constellation)
    {
        return ((EConstellation)constellation).ToString();
    }

    /// <summary>
    /// Seconds as "mm:ss", or "hh:mm:ss" from one hour on.
    /// </summary>
    public static string GetCountDownTime(int seconds)
    {
        if (seconds < 0)
            seconds = 0;
        int hour = seconds / 3600;
        int minute = seconds % 3600 / 60;
        int second = seconds % 60;
        if (hour > 0)
            return string.Format("{0:D2}:{1:D2}:{2:D2}", hour, minute, second);
        return string.Format("{0:D2}:{1:D2}", minute, second);
    }

    /// <summary>
    /// Resource item that a pay type spends (see EPayType): G currency, or M currency for the rest.
    /// </summary>
    public static int GetResIdByPayType(int payType)
    {
        if (payType == (int)EPayType.CurrencyG)
            return (int)GameResourceTypes.CurrencyG;
        return (int)GameResourceTypes.CurrencyM;
    }

    public static bool IsClothPart(StaticData.EItemType type)
    {
        return type.ToString().StartsWith("Cloth_");
    }

    public static bool IsSurfacePart(StaticData.EItemType type)
    {
        return type.ToString().StartsWith("Surface_");
    }

    public static bool IsAccessoryPart(StaticData.EItemType type)
    {
        return type.ToString().StartsWith("Accessory_");
    }

    public static bool IsJewelryPart(StaticData.EItemType type)
    {
        return type.ToString().StartsWith("Jewelry_");
    }

    /// <summary>
    /// Position in the canvas of a point the world camera sees.
    /// </summary>
    public static Vector2 WorldToCanvasPos(Camera worldCamera, Canvas canvas, Vector3 worldPos)
    {
        Vector3 screenPos = worldCamera.WorldToScreenPoint(worldPos);
        Vector2 localPos;
        Camera uiCamera = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, screenPos, uiCamera, out localPos);
        return localPos;
    }

    public static string GetPathFromRoot(Transform trans)
    {
        string path = trans.name;
        Transform parent = trans.parent;
        while (parent != null)
        {
            path = parent.name + "/" + path;
            parent = parent.parent;
        }
        return path;
    }

    /// <summary>
    /// Signed angle from dirA to dirB around the axis, both taken in the plane normal to it.
    /// </summary>
    public static float AngleAroundAxis(Vector3 dirA, Vector3 dirB, Vector3 axis)
    {
        dirA = dirA - Vector3.Project(dirA, axis);
        dirB = dirB - Vector3.Project(dirB, axis);
        float angle = Vector3.Angle(dirA, dirB);
        return angle * (Vector3.Dot(axis, Vector3.Cross(dirA, dirB)) < 0 ? -1 : 1);
    }

    public static void SendPlayerBehavious(PlayerBehaviourReportReq msg)
    {
        ClientNet.SendMessage(msg);
    }

    /// <summary>
    /// The main window of the scene the player stands in.
    /// </summary>
    public static EWndID GetCurSceneWndID()
    {
        switch (GlobalDefine.s_CurPlayerLocation)
        {
            case EPlayerLocation.DANCELOBBY: return EWndID.UI_DanceLobby;
            case EPlayerLocation.DANCEWAITROOM:
            case EPlayerLocation.DANCESCENE: return EWndID.UI_WaitRoom;
            case EPlayerLocation.WEDDINGHALL: return EWndID.UI_WeddingHall;
            case EPlayerLocation.WEDDINGROOM: return EWndID.UI_WeddingRoom;
            case EPlayerLocation.WEDDINGSCENE: return EWndID.UI_WeddingStart;
            case EPlayerLocation.NOVICETEACH: return EWndID.UI_NoviceTeach;
            case EPlayerLocation.GBSCENE: return EWndID.UI_GuildBattle;
            case EPlayerLocation.GUILDBOSSLOBBY:
            case EPlayerLocation.GUILDBOSSSTAGE: return EWndID.UI_GuildBoss;
            case EPlayerLocation.DRAMASTAGE: return EWndID.UI_Drama;
            case EPlayerLocation.MANUALSTAGE: return EWndID.UI_Manual;
            case EPlayerLocation.PARTYLOBBY: return EWndID.UI_PartySelect;
            case EPlayerLocation.PARTYSCENE: return EWndID.UI_PartyRoom;
            default: return EWndID.UI_World;
        }
    }
    /// <summary>
    /// Grey material while the function is switched off, the image's own otherwise.
    /// </summary>
    public static void SetImgMaterial(UnityEngine.UI.Image img, bool gray)
    {
        if (img != null)
        {
            img.material = gray ? CommonUI.Instance.UIGrayMat : null;
        }
    }

    /// <summary>
    /// An item's duration (seconds) in its largest whole unit; none or negative is forever.
    /// </summary>
    public static string GetItemDurationStr(int duration)
    {
        if (duration <= 0)
            return SystemTips.GetTipsContent("All_Forever");
        int minutes = duration / 60;
        if (minutes < 60)
            return Math.Max(minutes, 1) + SystemTips.GetTipsContent("All_Minute");
        int hours = minutes / 60;
        if (hours < 24)
            return hours + SystemTips.GetTipsContent("All_Hour");
        return hours / 24 + SystemTips.GetTipsContent("All_Day");
    }

    public static string GetItemQualityStringByQuality(int quality)
    {
        return SystemTips.GetTipsContent("Item_Quality" + quality);
    }

    public static string GetClothTypeStringByType(ItemStaticData itemData)
    {
        return SystemTips.GetTipsContent("ItemType_" + ((StaticData.EItemType)itemData.Type).ToString());
    }

    /// <summary>
    /// Shows one item brief per reward, reusing the briefs made before and making new ones from the
    /// prefab under the container; briefs beyond the rewards are hidden.
    /// </summary>
    public static void CheckCreateRewardItem(List<GameItemBase> rewards, List<CommonItemBrief> items, GameObject prefab, RectTransform container, bool showModel)
    {
        int count = rewards == null ? 0 : rewards.Count;
        for (int i = 0; i < count; i++)
        {
            CommonItemBrief brief;
            if (i < items.Count)
            {
                brief = items[i];
            }
            else
            {
                GameObject go = UnityEngine.Object.Instantiate(prefab);
                go.transform.SetParent(container);
                InitialTransform(go.transform);
                brief = go.GetComponent<CommonItemBrief>();
                items.Add(brief);
            }
            ICommonGameItem reward = rewards[i];
            brief.InitItem(new CommonItemInfo { ItemId = reward.ItemId, Count = reward.ItemCount, LeftTime = reward.ItemDuration }, showModel, true);
            brief.SetViewVisible(true);
        }
        for (int i = count; i < items.Count; i++)
        {
            items[i].SetViewVisible(false);
        }
    }

    /// <summary>
    /// Loads Res/StaticData/fileName below the app folder (the backup folder when the app folder
    /// lacks it) into the tables of the given types. A missing or unreadable file is logged, not thrown.
    /// </summary>
    public static bool LoadStaticBytes(string fileName, params Type[] types)
    {
        string dir = GlobalDefine.AppDir + GlobalDefine.s_StaDataMidDir;
        if (!System.IO.File.Exists(dir + "/" + fileName))
        {
            dir = GlobalDefine.BakDir + GlobalDefine.s_StaDataMidDir;
        }

        bool loaded = StaticDataVisitor.Instance.LoadBytes(fileName, dir, new List<Type>(types));
        if (!loaded)
        {
            LogError("static data " + fileName + " can not be loaded from " + dir);
        }
        return loaded;
    }
}
