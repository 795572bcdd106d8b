/*
 * Reads exported static-data tables, collects every asset name they reference, checks those names
 * against the raw resource folders, and copies the referenced files into a publish folder.
 * StartFilter reads paths from the command line and then calls LoadAllBytes, AnalyzeData,
 * AddBuildVersion and CopyResource in that order. LoadAllBytes fills the static dictionaries and
 * name lists that the later steps read. Problems are appended to a log file instead of stopping
 * the run. Nothing ever clears the collections, so a second run in the same process would report
 * every table Id as a repeat.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;
using StaticData;
using Protocols;


/// <summary>
/// Holds only static state and static methods: every step reads and writes the shared fields below.
/// </summary>
class StaticDataFilter 
{
    //是否检查图集Icon
    static bool s_TestIconAtlas = true;
    //是否查看原始资源中多余的文件
    static bool s_DebugUseInfo = false;

    /// <summary>
    /// Log path used by WriteLog. It must be set before the first WriteLog call, because
    /// StreamWriter rejects an empty path.
    /// </summary>
    static string s_LogFile = string.Empty;

    /// <summary>
    /// Destination root for copied resources. LoadStaticBytes also reads its tables from the
    /// StaticData folder under it, so the exported tables must already be there.
    /// </summary>
    static string s_strPublishResDir = string.Empty;
    /// <summary>
    /// Raw clothing source folder. Dress, Effect and its top-level texture files are read from
    /// here.
    /// </summary>
    static string s_txt_DecorateDir = string.Empty;
    /// <summary>
    /// Raw animation source folder, holding the Controller, Dance, Decorate and player animation
    /// subfolders.
    /// </summary>
    static string s_txt_AniDir = string.Empty;
    /// <summary>
    /// Raw icon folder. Atlas sources are found relative to it, in
    /// ../IconFactory/Assets/Source/Icon.
    /// </summary>
    static string s_txt_IconDir = string.Empty;
    /// <summary>
    /// Raw music folder, holding the .smp files named after MusicResource.
    /// </summary>
    static string s_txt_MusicDir = string.Empty;
    /// <summary>
    /// Project path from the command line. AddBuildVersion only uses the text between its "Branch"
    /// and "Game" markers.
    /// </summary>
    static string s_projectPath = string.Empty;

    /// <summary>
    /// Unique names collected by the loaders and Add* helpers. Order is kept, and CopyResource
    /// copies one file per name.
    /// </summary>
    static List<string> s_DecorateAniList = new List<string>();
    static List<string> s_DanceAniList = new List<string>();
    static List<string> s_ModelList = new List<string>();
    static List<string> s_EffectList = new List<string>();

    /// <summary>
    /// Atlas name (IconPath) mapped to the unique icon names the tables expect inside that atlas.
    /// AddAtalsIcon fills it, and AnalyzeData compares it with the atlas folders on disk.
    /// </summary>
    static Dictionary<string, List<string>> s_AtlasDic = new Dictionary<string, List<string>>();

    /// <summary>
    /// Music rows keyed by MusicResource. The first row with a given resource wins, and
    /// CopyResource copies music and controllers for each key.
    /// </summary>
    static Dictionary<string, MusicStaticData> m_MusicDic = new Dictionary<string, MusicStaticData>();
    /// <summary>
    /// Per-table rows keyed by Id. A repeated Id keeps the first row and is logged. The mall
    /// dictionaries are only used for the cross-checks in AnalyzeData.
    /// </summary>
    static Dictionary<int, ItemStaticData> m_ItemDic = new Dictionary<int, ItemStaticData>();
    static Dictionary<int, AccessoryAnimaStaticData> m_AccessoryAniDic = new Dictionary<int, AccessoryAnimaStaticData>();
    static Dictionary<int, SpecialItemResStaticData> m_SpeicalItemDic = new Dictionary<int, SpecialItemResStaticData>();
    static Dictionary<int, BuffStaticData> m_BuffDic = new Dictionary<int, BuffStaticData>();

    static Dictionary<int, QuickGoods> m_QuickGoodsDic = new Dictionary<int, QuickGoods>();
    static Dictionary<int, MomoGoods> m_MomoGoodsDic = new Dictionary<int, MomoGoods>();
    static Dictionary<int, RecommendClothStaticData> m_RecommendClothDic = new Dictionary<int, RecommendClothStaticData>();
    //================================================================================================
    #region 本地调试


    static void StartFilterTest()
    {
        // Runs the same load, analyze and copy steps as StartFilter with fixed local paths. Unlike
        // StartFilter, it does not write the build version file.
        s_LogFile = @"E:\WorkSpace\MMAU2\Release\AutoPublish\AutoPublisher\bin\Debug\20160728195849\Log\AutoFilter.log";
        s_strPublishResDir = @"E:\WorkSpace\MMAU2\Release\AutoPublish\AutoPublisher\bin\Debug\20160728195849\Res";

        s_txt_DecorateDir = @"E:\workSpace\MMAU2\Store_Cloth\Decorate_Android";
        s_txt_AniDir = @"E:\workSpace\MMAU2\Store_Ani\Ani_Android";
        s_txt_IconDir = @"E:\workSpace\MMAU2\Store_Icon\Icon_Android";
        s_txt_MusicDir = @"E:\workSpace\MMAU2\Store_Music\Music_Android";

        LoadAllBytes();
        AnalyzeData();
        CopyResource();
    }
    #endregion
    //================================================================================================
    #region 启动函数
    static void StartFilter()
    {
        // Each recognised flag takes the next argument as its value. A flag given as the last
        // argument is ignored, and a repeated flag keeps its last value.
        string[] param = Environment.GetCommandLineArgs();
        for (int i = 0; i < param.Length; i++)
        {
            if (param[i].Equals("-AutoFilterLog") && (i + 1) < param.Length)
            {
                s_LogFile = param[i + 1];
            }
            else if (param[i].Equals("-PublishResDir") && (i + 1) < param.Length)
            {
                s_strPublishResDir = param[i + 1];
            }
            else if (param[i].Equals("-DecorateDir") && (i + 1) < param.Length)
            {
                s_txt_DecorateDir = param[i + 1];
            }
            else if (param[i].Equals("-AniDir") && (i + 1) < param.Length)
            {
                s_txt_AniDir = param[i + 1];
            }
            else if (param[i].Equals("-IconDir") && (i + 1) < param.Length)
            {
                s_txt_IconDir = param[i + 1];
            }
            else if (param[i].Equals("-MusicDir") && (i + 1) < param.Length)
            {
                s_txt_MusicDir = param[i + 1];
            }
            else if (param[i].Equals("-projectPath") && (i + 1) < param.Length)
            {
                s_projectPath = param[i + 1];
            }
        }
        if (!s_DebugUseInfo)
        {
            WriteLog("没有打印未使用资源");
        }

        if(!s_TestIconAtlas)
        {
            WriteLog("没有检测Icon的正确性");
        }
        
        // WriteLog is only safe from here on, once -AutoFilterLog has set s_LogFile. The two
        // messages above also depend on that flag being present.
        WriteLog(string.Empty);
        // The order matters: AnalyzeData and CopyResource read only what LoadAllBytes collected.
        // AddBuildVersion writes into the publish folder before the copies begin.
        LoadAllBytes();
        AnalyzeData();
        AddBuildVersion();
        CopyResource();
    }
    #endregion
    //================================================================================================

    #region 加载本地配置

    static void LoadAllBytes()
    {
        // The visitor must be initialised before any LoadBytes call. Its log callback,
        // WriteLogDelegate, discards every message, so loader messages never reach the log file.
        StaticDataVisitor.Instance.Init(WriteLogDelegate);
        //音乐资源表
        LoadStaticBytes("music.bytes", typeof(MusicStaticData));
        //物品表
        LoadStaticBytes("item.bytes", typeof(ItemStaticData), typeof(AccessoryAnimaStaticData), typeof(SpecialItemResStaticData), typeof(ItemAutoDownloadStaticData), typeof(HandEffectStaticData));
        //特效表
        LoadStaticBytes("buff.bytes", typeof(BuffStaticData));
        //商城表
        LoadStaticBytes("mall.bytes", typeof(QuickGoods), typeof(MomoGoods), typeof(RecommendClothStaticData));
        //多款式服饰
        LoadStaticBytes("tradequipexconf.bytes", typeof(TradEquipExStaticData));

        //聚会
        GlobalFunc.LoadStaticBytes("party.bytes", typeof(PartySceneEntry), typeof(SceneFacilityEntry), typeof(SceneEntitySpawnEntry), typeof(BarbecueMenuEntry)
            , typeof(BarbecueTypeEntry), typeof(SceneActivityLevelEntry), typeof(SceneSocialExpLevelEntry), typeof(PartyFireworksEntry), typeof(PartyFireworksOpenEntry)
            , typeof(PartyStarBeachEntry), typeof(PartyItemEntry), typeof(SceneNPCEntry), typeof(PartyBarbecueConventionEntry), typeof(EmotionAnimationEntry), typeof(PartyBuffEntry));

        // Flags at or above EMusicFlag.Max are logged as unknown and skipped, and SoldOut rows are
        // skipped silently. Other rows are deduplicated by MusicResource. Only the first row for a
        // resource gets the icon check and beat-table loading, and later rows are logged as
        // duplicates.
        foreach (MusicStaticData cur in StaticDataVisitor.Instance.GetDataEnumerator<MusicStaticData>())
        {
            if (cur.Flag == (int)EMusicFlag.SoldOut)
            {
                continue;
            }
            if (cur.Flag >= (int)EMusicFlag.Max)
            {
                WriteLog("未知音乐类型：" + cur.MusicName + "  Flag:" + cur.Flag);
                continue;
            }

            if (string.IsNullOrEmpty(cur.MusicResource))
            {
                WriteLog(cur.MusicName + "的音乐资源名称 MusicResource 为空！ " + cur.MusicResource);
            }
            if (!m_MusicDic.ContainsKey(cur.MusicResource))
            {
                if (!string.IsNullOrEmpty(cur.MusicResource))
                {
                    m_MusicDic.Add(cur.MusicResource, cur);
                }

                // A missing IconPath or Cover is only logged for MatchInUse songs. For other flags
                // the song is simply not added to the atlas check.
                if (s_TestIconAtlas)
                {
                    if (string.IsNullOrEmpty(cur.IconPath))
                    {
                        if (cur.Flag == (int)EMusicFlag.MatchInUse)
                        {
                            WriteLog("音乐表 音乐路径 IconPath 为空！   音乐:" + cur.MusicName + "  " + cur.MusicResource + "   音乐类型：" + (EMusicFlag)cur.Flag);
                        }
                    }
                    else if (string.IsNullOrEmpty(cur.Cover))
                    {
                        if (cur.Flag == (int)EMusicFlag.MatchInUse)
                        {
                            WriteLog("音乐表 封面名称 Cover 为空！   音乐:" + cur.MusicName + "  " + cur.MusicResource + "   音乐类型：" + (EMusicFlag)cur.Flag);
                        }
                    }
                    else
                    {
                        AddAtalsIcon(cur.IconPath, cur.Cover);
                    }
                }

                //下载音乐
                if (cur.Flag == (int)EMusicFlag.MatchInUse || cur.Flag == (int)EMusicFlag.NoviceTeach)
                {
                    //_b文件是动画的配置表
                    string beatTableFileName = s_txt_AniDir + @"/Controller/" + cur.MusicResource + "_b";
                    // Every non-blank trimmed line of the _b file is stored whole as a dance
                    // animation name. CopyResource later looks it up as <line>.ani, so the line
                    // text itself must be the file name. Blank lines are logged.
                    if (File.Exists(beatTableFileName))
                    {
                        string[] ctlAllLines = File.ReadAllLines(beatTableFileName, GlobalDefine.DefaultEncoding);
                        foreach (string curLine in ctlAllLines)
                        {
                            string startLine = curLine.Trim(new char[] { ' ', '\r', '\n' });
                            if (!string.IsNullOrEmpty(startLine))
                            {
                                //StartDance Beach15xlu :1 :1 :2 :3 : False :0  
                                AddDanceAni(startLine);
                            }
                            else
                            {
                                WriteLog(cur.MusicResource + "_s  有 \"Motion:\"  动画节点为空的情况， 请检查对应controller");
                            }
                        }
                    }
                    else
                    {
                        WriteLog("--> load file fail, file not exist: " + beatTableFileName);
                    }
                }
            }
            else
            {
                WriteLog(cur.MusicName + "使用了重复的歌曲资源：" + cur.MusicResource + "  需要检查 音乐表 Music.xlsx");
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====音乐表：MusicStaticData loading完成=====");
        WriteLog(string.Empty);

        //读取道具资源表
        foreach (SpecialItemResStaticData curData in StaticDataVisitor.Instance.GetDataEnumerator<SpecialItemResStaticData>())
        {
            // A repeated Id is logged and keeps the first row, but the icon of the repeated row is
            // still added to the atlas check.
            if (m_SpeicalItemDic.ContainsKey(curData.Id))
            {
                WriteLog("物品表 SpecialItemResStaticData 重复Id：" + curData.Id);
            }
            else
            {
                m_SpeicalItemDic.Add(curData.Id, curData);
            }

            if (s_TestIconAtlas)
            {
                if (string.IsNullOrEmpty(curData.IconPath))
                {
                    WriteLog("特殊道具资源：" + curData.Res + "  IconPath为空");
                }
                else if (string.IsNullOrEmpty(curData.Icon))
                {
                    WriteLog("特殊道具资源：" + curData.Res + "  Icon为空");
                }
                else
                {
                    AddAtalsIcon(curData.IconPath, curData.Icon);
                }
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====物品表：SpecialItemResStaticData loading完成=====");
        WriteLog(string.Empty);
        foreach (AccessoryAnimaStaticData cur in StaticDataVisitor.Instance.GetDataEnumerator<AccessoryAnimaStaticData>())
        {
            if (m_AccessoryAniDic.ContainsKey(cur.Id))
            {
                WriteLog("物品表 AccessoryAnimaStaticData 重复Id：" + cur.Id);
            }
            else
            {
                m_AccessoryAniDic.Add(cur.Id, cur);
            }
            // Animation1 is required and logged when missing. Animation2 and Animation3 are
            // optional and only collected when present.
            if (!string.IsNullOrEmpty(cur.Animation1))
            {
                AddDecorateAni(cur.Animation1);
            }
            else
            {
                WriteLog("饰品动画  动画1不存在!   Id:" + cur.Id);
            }
            if (!string.IsNullOrEmpty(cur.Animation2))
            {
                AddDecorateAni(cur.Animation2);
            }
            if (!string.IsNullOrEmpty(cur.Animation3))
            {
                AddDecorateAni(cur.Animation3);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====物品表：AccessoryAnimaStaticData loading完成=====");
        WriteLog(string.Empty);

        // Local list used only to detect repeated EffectName values among the hand-effect rows.
        // The first occurrence is also added to s_EffectList for copying.
        List<string> handEffectList = new List<string>();
        //读取缓存的手部效果配置
        foreach (HandEffectStaticData curHandEffect in StaticDataVisitor.Instance.GetDataEnumerator<HandEffectStaticData>())
        {
            if (!string.IsNullOrEmpty(curHandEffect.EffectName))
            {
                if (handEffectList.Contains(curHandEffect.EffectName))
                {
                    WriteLog("Item.xlsx 手部特效  手部拖尾特效重复:" + curHandEffect.EffectName);
                }
                else
                {
                    handEffectList.Add(curHandEffect.EffectName);
                    if (!s_EffectList.Contains(curHandEffect.EffectName))
                    {
                        s_EffectList.Add(curHandEffect.EffectName);
                    }
                }
            }
            else
            {
                WriteLog("手部特效  手部拖尾特效字段为空   Id:" + curHandEffect.Id);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====物品表：HandEffectStaticData loading完成=====");
        WriteLog(string.Empty);

        foreach (BuffStaticData buffCur in StaticDataVisitor.Instance.GetDataEnumerator<BuffStaticData>())
        {
            // Rows with Id below 100000 are skipped, so only Ids of 100000 and up are stored and
            // checked.
            if (buffCur.Id < 100000)
            {
                //只需要读取基因
                continue;
            }

            if (m_BuffDic.ContainsKey(buffCur.Id))
            {
                WriteLog("特效  Buff.xlsx  特效基因  重复Id:" + buffCur.Id);
            }
            else
            {
                m_BuffDic.Add(buffCur.Id, buffCur);
            }

            if (!string.IsNullOrEmpty(buffCur.Param1))
            {
                if (handEffectList.Contains(buffCur.Param1))
                {
                }
                else
                {
                    handEffectList.Add(buffCur.Param1);
                }
            }
            else
            {
                WriteLog("特效  Buff.xlsx  特效基因  参数1为空   Id:" + buffCur.Id);
            }

            // For these rows only Param1 may be set. A value in Param2 or Param3 is reported.
            if (!string.IsNullOrEmpty(buffCur.Param2) || !string.IsNullOrEmpty(buffCur.Param3))
            {
                WriteLog("特效  Buff.xlsx  特效基因  参数2或者参数3不为空   Id:" + buffCur.Id);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====基因表：BuffStaticData loading完成=====");
        WriteLog(string.Empty);

        foreach (ItemStaticData itemData in StaticDataVisitor.Instance.GetDataEnumerator<ItemStaticData>())
        {
            if (m_ItemDic.ContainsKey(itemData.Id))
            {
                WriteLog("物品表 ItemStaticData 重复Id：" + itemData.Id);
            }
            else
            {
                m_ItemDic.Add(itemData.Id, itemData);
            }

            // Prop items carry no model. Every other item needs ModuleName, and its Id must encode
            // its Type in the digits above the lowest five. For example, Id 1203456 / 100000 = 12,
            // so Type must be 12.
            if (!itemData.IsProps()) 
            {
                if (!string.IsNullOrEmpty(itemData.ModuleName))
                {
                    AddModel(itemData.ModuleName);

                    if ((itemData.Id / 100000) != itemData.Type)
                    {
                        WriteLog("物品表 Id:" + itemData.Id + "  ID和物品类型不匹配  type:" + itemData.Type);
                    }
                }
                else
                {
                    WriteLog("物品表 Id:" + itemData.Id + "  模型名称为空");
                }
            }
            if(s_TestIconAtlas)
            {
                if (string.IsNullOrEmpty(itemData.IconPath))
                {
                    WriteLog("物品表 Id:" + itemData.Id + "  图标路径 IconPath为空");
                }
                else if (string.IsNullOrEmpty(itemData.Icon))
                {
                    WriteLog("物品表 Id:" + itemData.Id + "  图标名称 Icon为空");
                }
                else
                {
                    AddAtalsIcon(itemData.IconPath, itemData.Icon);
                }
            }
            // AddEffect ignores an empty EffectInfo, so items without an effect add nothing.
            AddEffect(itemData.EffectInfo);
        }
        WriteLog(string.Empty);
        WriteLog("=====物品表：ItemStaticData loading完成=====");
        WriteLog(string.Empty);

        // The three mall tables are only indexed here. AnalyzeData later checks their item
        // references against m_ItemDic and m_MomoGoodsDic.
        foreach (MomoGoods curData in StaticDataVisitor.Instance.GetDataEnumerator<MomoGoods>())
        { 
            if (m_MomoGoodsDic.ContainsKey(curData.Id))
            {
                WriteLog("商城表 MomoGoods 重复Id：" + curData.Id);
            }
            else
            {
                m_MomoGoodsDic.Add(curData.Id, curData);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====商城表：MomoGoods loading完成=====");
        WriteLog(string.Empty);
        foreach (QuickGoods curData in StaticDataVisitor.Instance.GetDataEnumerator<QuickGoods>())
        {
            if (m_QuickGoodsDic.ContainsKey(curData.Id))
            {
                WriteLog("商城表 QuickGoods 重复Id：" + curData.Id);
            }
            else
            {
                m_QuickGoodsDic.Add(curData.Id, curData);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====商城表：QuickGoods loading完成=====");
        WriteLog(string.Empty);
        foreach (RecommendClothStaticData curData in StaticDataVisitor.Instance.GetDataEnumerator<RecommendClothStaticData>())
        {
            if (m_RecommendClothDic.ContainsKey(curData.Id))
            {
                WriteLog("商城表 RecommendClothStaticData 重复Id：" + curData.Id);
            }
            else
            {
                m_RecommendClothDic.Add(curData.Id, curData);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====商城表：RecommendClothStaticData loading完成=====");
        WriteLog(string.Empty);

        // Party buff effects join the same effect list as item effects, so CopyResource copies
        // them the same way.
        foreach (PartyBuffEntry bf in StaticDataVisitor.Instance.GetDataEnumerator<PartyBuffEntry>())
        {
            if (!string.IsNullOrEmpty(bf.Effect))
            {
                AddEffect(bf.Effect);
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====聚会表：PartyBuffEntry loading完成=====");
        WriteLog(string.Empty);
        // Each style adds its model and effect. Empty style fields are dropped by AddModel and
        // AddEffect, so rows with fewer than three styles are fine.
        foreach (TradEquipExStaticData cur in StaticDataVisitor.Instance.GetDataEnumerator<TradEquipExStaticData>())
        {
            AddModel(cur.Style1ModuleName);
            AddModel(cur.Style2ModuleName);
            AddModel(cur.Style3ModuleName);

            // 添加特效
            AddEffect(cur.Style1Effect);
            AddEffect(cur.Style2Effect);
            AddEffect(cur.Style3Effect);
        }
        WriteLog(string.Empty);
        WriteLog("=====多款式表：TradEquipExStaticData loading完成=====");
        WriteLog(string.Empty);
    }

    #endregion
    //================================================================================================

    #region 数据分析

    static void AnalyzeData()
    {
        //找出图集缺失的Icon
        if (s_TestIconAtlas)
        {
            // Atlas folders are listed by name in lower case. A table IconPath only matches when
            // it is written in lower case, because the lookup below is case-sensitive.
            string atlasDir = s_txt_IconDir + "/../IconFactory/Assets/Source/Icon";
            Dictionary<string, List<string>> atlasDic = new Dictionary<string, List<string>>();
            if (Directory.Exists(atlasDir))
            {
                DirectoryInfo TheFolder = new DirectoryInfo(atlasDir);
                DirectoryInfo[] subDir = TheFolder.GetDirectories();
                foreach (DirectoryInfo file in subDir)
                {
                    // Each atlas maps to its icon file names without extensions, which
                    // GetFilesByDir produces.
                    atlasDic.Add(file.Name.ToLower(), GetFilesByDir(file.FullName));
                }
            }
            else
            {
                WriteLog("Path Error:" + atlasDir);
            }

            foreach (KeyValuePair<string, List<string>> atlasAssets in s_AtlasDic)
            {
                if (atlasDic.ContainsKey(atlasAssets.Key))
                {
                    for (int i = 0; i < atlasAssets.Value.Count; i++)
                    {
                        // For an icon missing from its atlas, the other atlases are searched and
                        // the first one holding it is named in the log.
                        if (!atlasDic[atlasAssets.Key].Contains(atlasAssets.Value[i]))
                        {
                            string icon = null;
                            foreach (KeyValuePair<string, List<string>> other in atlasDic)
                            {
                                if (other.Value.Contains(atlasAssets.Value[i]))
                                {
                                    icon = other.Key;
                                    break;
                                }
                            }
                            WriteLog("图集：" + atlasAssets.Key + "  不存在ICon:\t" + atlasAssets.Value[i] + ((icon != null) ? ("      而存在于：" + icon) : " 其他图集也找不到 "));
                        }
                        else
                        {
                            // Matched icons are removed from the disk list, so after this loop
                            // atlasDic holds only icons no table refers to.
                            atlasDic[atlasAssets.Key].Remove(atlasAssets.Value[i]);
                        }
                    }
                }
                else
                {
                    WriteLog("图集：" + atlasAssets.Key + "  不存在！！！");
                }
            }
            WriteLog(string.Empty);

            if (s_DebugUseInfo)
            {
                // 图集中资源没使用
                foreach (KeyValuePair<string, List<string>> atlasAssets in atlasDic)
                {
                    // This atlas is left out of the unused report.
                    if (atlasAssets.Key == "biaoqing")
                    {
                        // 特效资源的图集
                        continue;
                    }
                    for (int i = 0; i < atlasAssets.Value.Count; i++)
                    {
                        WriteLog("图集：" + atlasAssets.Key + "  ICon:" + atlasAssets.Value[i] + "  未使用");
                    }
                }
            }

            WriteLog(string.Empty);
            WriteLog("=====Icon分析完毕=====");
            WriteLog(string.Empty);
        }
        //===============================================
        //商城表
        foreach (QuickGoods data in m_QuickGoodsDic.Values)
        {
            if (!m_ItemDic.ContainsKey(data.ItemId))
            {
                WriteLog("商城表  快捷商品：" + data.ItemId + "  在物品表中不存在");
            }
        }
        foreach (MomoGoods data in m_MomoGoodsDic.Values)
        {
            if (!m_ItemDic.ContainsKey(data.ItemId))
            {
                WriteLog("商城表  商城：" + data.ItemId + "  在物品表中不存在");
            }
        }
        foreach (RecommendClothStaticData data in m_RecommendClothDic.Values)
        {
            // ItemList is a comma-separated list of ids checked against MomoGoods Ids. For
            // example, "101, 102,abc" checks 101 and 102 (TryParse allows surrounding spaces) and
            // logs "abc". An empty ItemList splits into one empty string, which fails to parse and
            // is logged.
            string[] idStr = data.ItemList.Split(',');
            if (idStr != null)
            {
                for (int i = 0; i < idStr.Length; i++)
                {
                    int tmpId = 0;
                    if (int.TryParse(idStr[i], out tmpId))
                    {
                        if (!m_MomoGoodsDic.ContainsKey(tmpId))
                        {
                            WriteLog("mall is not exist the good, the itemId:" + tmpId);
                        }
                    }
                    else
                    {
                        WriteLog("itemid is not exist:" + idStr[i]);
                    }
                }
            }
        }
        WriteLog(string.Empty);
        WriteLog("=====商城表分析完毕=====");
        WriteLog(string.Empty);

        //===============================================
        //动画资源
        if (s_DebugUseInfo)
        {
            // Only with s_DebugUseInfo: each base file name in the raw folders that no table
            // referenced is reported as unused.
            List<string> fileList = GetFilesByDir(s_txt_AniDir + "/Decorate");
            foreach (string cur in fileList)
            {
                if (!s_DecorateAniList.Contains(cur))
                {
                    WriteLog("动画:" + cur + "  未使用");
                }
            }

            fileList = GetFilesByDir(s_txt_AniDir + "/Dance");
            foreach (string cur in fileList)
            {
                if (!s_DanceAniList.Contains(cur))
                {
                    WriteLog("动画:" + cur + "  未使用");
                }
            }

            WriteLog(string.Empty);
            WriteLog("=====动画原始资源分析完毕=====");
            WriteLog(string.Empty);
            //===============================================
            //服装和特效
            List<string> decorateAllRes = GetFilesByDir(s_txt_DecorateDir + "/Dress/");
            foreach (string cur in decorateAllRes)
            {
                if (!s_ModelList.Contains(cur))
                {
                    WriteLog("服饰资源:" + cur + "  未使用");
                }
            }
            WriteLog(string.Empty);
            WriteLog("=====服饰原始资源分析完毕=====");
            WriteLog(string.Empty);
            // Effect names are compared against the file names listed from the Dress folder above.
            foreach (string cur in decorateAllRes)
            {
                if (!s_EffectList.Contains(cur))
                {
                    WriteLog("特效资源:" + cur + "  未使用");
                }
            }
            WriteLog(string.Empty);
            WriteLog("=====特效原始资源分析完毕=====");
            WriteLog(string.Empty);
        }
        //===============================================
        //音乐资源
        List<string> musicFileList = GetFilesByDir(s_txt_MusicDir);
        foreach (string cur in musicFileList)
        {
            if (s_DebugUseInfo && !m_MusicDic.ContainsKey(cur))
            {
                WriteLog("音乐:" + cur + "  未使用");
            }
            if (!IsLowerAlphabetOrNumStr(cur))
            {
                //是数字和字母返回true
                WriteLog("音乐资源出现了大写的情况:" + s_txt_MusicDir + "/" + cur);
            }

        }
        WriteLog(string.Empty);
        WriteLog("=====音乐原始资源分析完毕=====");
        WriteLog(string.Empty);
    }
    #endregion
    //================================================================================================
    #region 资源拷贝

    static void CopyResource()
    {
        //音乐资源
        foreach (KeyValuePair<string, MusicStaticData> cur in m_MusicDic)
        {
            // Names are lower-cased for both source and target paths, so published file names are
            // always lower case.
            string resPath = cur.Key.ToLower();

            // Every kept song gets its .smp copied. The controller files (.ctl, _a, _b) are only
            // copied for the two flags whose beat tables LoadAllBytes read.
            CopyFile(s_txt_MusicDir + "/" + resPath + ".smp", s_strPublishResDir + @"/Music/" + resPath + ".smp", true);

            if (cur.Value.Flag == (int)EMusicFlag.MatchInUse || cur.Value.Flag == (int)EMusicFlag.NoviceTeach)
            {

                CopyFile(s_txt_AniDir + "/Controller/" + resPath + ".ctl", s_strPublishResDir + @"/Animation/Controller/" + resPath + ".ctl", true);


                CopyFile(s_txt_AniDir + "/Controller/" + resPath + "_a", s_strPublishResDir + @"/Animation/Controller/" + resPath + "_a", true);

                //_b文件是动画的配置表
                CopyFile(s_txt_AniDir + "/Controller/" + resPath + "_b", s_strPublishResDir + @"/Animation/Controller/" + resPath + "_b", true);
            }
        }

        //跳舞动作
        foreach (string animation in s_DanceAniList)
        {
            string resPath = animation.ToLower();

            // Dance and decorate animations both land directly in Animation, so names are shared
            // across the two lists and an equal name overwrites the earlier copy.
            CopyFile(s_txt_AniDir + "/Dance/" + resPath + ".ani", s_strPublishResDir + @"/Animation/" + resPath + ".ani", true);
        }

        //装饰动作
        foreach (string animation in s_DecorateAniList)
        {
            string resPath = animation.ToLower();

            CopyFile(s_txt_AniDir + "/Decorate/" + resPath + ".ani", s_strPublishResDir + @"/Animation/" + resPath + ".ani", true);
        }

        //主角动作 主角动作控制器
        CopyDir(s_txt_AniDir + "/PlayerAnimation_old", s_strPublishResDir + @"/Animation", true);
        CopyDir(s_txt_AniDir + "/PlayerController_old", s_strPublishResDir + @"/Animation/Controller", true);

        //服装
        foreach (string curCloth in s_ModelList)
        {
            string resPath = curCloth.ToLower();

            // The .drs file is always copied and a missing one is logged by CopyFile. The _i file
            // is optional and copied only when present.
            CopyFile(s_txt_DecorateDir + "/Dress/" + resPath + ".drs", s_strPublishResDir + @"/Decorate/Dress/" + resPath + ".drs", true);
            //有一些drs没有i文件
            if (File.Exists(s_txt_DecorateDir + "/Dress/" + curCloth + "_i"))
            {
                CopyFile(s_txt_DecorateDir + "/Dress/" + resPath + "_i", s_strPublishResDir + @"/Decorate/Dress/" + resPath + "_i", true);
            }
        }

        //特效
        s_EffectList.Add("hands_effect01");
        s_EffectList.Add("fx_qiubite_heart01");
        s_EffectList.Add("fx_qiubite_heart02");
        s_EffectList.Add("Juhui_jinbi_effect");
        s_EffectList.Add("Juhui_barbecue01_effect");

        // 多款式服饰特效
        GlobalFunc.LoadStaticBytes("tradequipmodifyconf.bytes", typeof(StaticData.TradEquipModifyConf));
        var enumerator = StaticDataVisitor.Instance.GetDataEnumerator<StaticData.TradEquipModifyConf>();
        System.Collections.IEnumerator iter = enumerator.GetEnumerator();
        while (iter.MoveNext())
        {
            var cur = iter.Current as StaticData.TradEquipModifyConf;
            if (cur != null)
            {
                // Only rows with ResType 7 or 9 have their ResValue treated as an effect name.
                if (cur.ResType == 7 || cur.ResType == 9)
                {
                    if (!s_EffectList.Contains(cur.ResValue))
                        s_EffectList.Add(cur.ResValue);
                }
            }
        }


        foreach (string curEffect in s_EffectList)
        {
            string resPath = curEffect.ToLower();

            // Each effect copies its .eff file. The optional _i file is copied only when it
            // exists.
            CopyFile(s_txt_DecorateDir + "/Effect/" + resPath + ".eff", s_strPublishResDir + @"/Decorate/Effect/" + resPath + ".eff", true);
            if (File.Exists(s_txt_DecorateDir + "/Effect/" + curEffect + "_i"))
            {
                CopyFile(s_txt_DecorateDir + "/Effect/" + resPath + "_i", s_strPublishResDir + @"/Decorate/Effect/" + resPath + "_i", true);
            }
        }

        //装饰
        DirectoryInfo TheFolder = new DirectoryInfo(s_txt_DecorateDir);
        //遍历文件
        FileInfo[] files = TheFolder.GetFiles();
        for (int i = 0; i < files.Length; i++)
        {
            string fileName = files[i].Name.Split('.')[0].ToLower();
            CopyFile(files[i].FullName, s_strPublishResDir + @"/Decorate/" + fileName + ".tex", true);
        }

    }
    #endregion
    //================================================================================================

    #region 辅助函数

    #region 记录客户端BUILD的版本号

    static void AddBuildVersion()
    {
        // Writes clientBV.txt into the publish folder: a part of the project path followed by a
        // timestamp padded with two spaces on each side.
        string content = string.Empty;

        //记录版本号
        string buildVersionPath = s_strPublishResDir + @"/clientBV.txt";

        // The path is split on both markers and empty pieces are dropped, so the second piece is
        // the text between them. For example, "root/Branch/rel/Game" gives ["root/", "/rel/"] and
        // writes "/rel/". An empty s_projectPath gives no pieces and only the timestamp is
        // written.
        string[] projPath = s_projectPath.Split(new string[] { "Branch", "Game" }, StringSplitOptions.RemoveEmptyEntries);
        if (projPath.Length > 1)
        {
            content += projPath[1];
        }
        content += DateTime.Now.ToString("  yyyy-MM-dd HH:mm:ss  ");

        // WriteAllText replaces any earlier clientBV.txt.
        File.WriteAllText(buildVersionPath, content);
    }
    #endregion

    /// <summary>
    /// Empty atlas or icon names are ignored. Each atlas keeps a unique icon list, created on first
    /// use.
    /// </summary>
    static void AddAtalsIcon(string atlas, string icon)
    {
        if (!string.IsNullOrEmpty(atlas) && !string.IsNullOrEmpty(icon))
        {
            if (!s_AtlasDic.ContainsKey(atlas))
            {
                List<string> tmplist = new List<string>();
                tmplist.Add(icon);
                s_AtlasDic.Add(atlas, tmplist);
            }
            else if (!s_AtlasDic[atlas].Contains(icon))
            {
                s_AtlasDic[atlas].Add(icon);
            }
        }
    }

    /// <summary>
    /// AddModel, AddDecorateAni, AddDanceAni and AddEffect share one rule: skip empty names, keep
    /// the first occurrence, and preserve insertion order for copying. List.Contains makes each
    /// call linear in the list size.
    /// </summary>
    static void AddModel(string modelName)
    {
        if (!string.IsNullOrEmpty(modelName))
        {
            if (!s_ModelList.Contains(modelName))
            {
                s_ModelList.Add(modelName);
            }
        }
    }

    static void AddDecorateAni(string aniName)
    {
        if (!string.IsNullOrEmpty(aniName))
        {
            if (!s_DecorateAniList.Contains(aniName))
            {
                s_DecorateAniList.Add(aniName);
            }
        }
    }
    static void AddDanceAni(string aniName)
    {
        if (!string.IsNullOrEmpty(aniName))
        {
            if (!s_DanceAniList.Contains(aniName))
            {
                s_DanceAniList.Add(aniName);
            }
        }
    }

    /// <summary>
    /// Adds the buff's Param1 as an effect, but only for a known positive Id whose Script is
    /// "BuffScriptAddEffect" and only once.
    /// </summary>
    static void AddBuffId(int buffId)
    {
        if (buffId > 0 && m_BuffDic.ContainsKey(buffId))
        {
            if (!s_EffectList.Contains(m_BuffDic[buffId].Param1) && m_BuffDic[buffId].Script == "BuffScriptAddEffect")
            {
                s_EffectList.Add(m_BuffDic[buffId].Param1);
            }
        }
    }

    static void AddEffect(string effectName)
    {
        if (!string.IsNullOrEmpty(effectName))
        {
            if (!s_EffectList.Contains(effectName))
            {
                s_EffectList.Add(effectName);
            }
        }
    }

    static void WriteLogDelegate(string format, params object[] args)
    {
    }

    /// <summary>
    /// Opens the file in append mode and closes it on every call, so each message is on disk right
    /// away and earlier runs' logs are kept.
    /// </summary>
    static void WriteLog(string logContent)
    {
        using (StreamWriter sw = new StreamWriter(s_LogFile, true, GlobalDefine.DefaultEncoding))
        {
            sw.WriteLine(logContent);
            sw.Close();
        }
    }

    /// <summary>
    /// Loads the named table file from the publish folder's StaticData subfolder, registering the
    /// given row types. It returns the visitor's success flag, which the callers here ignore.
    /// </summary>
    static bool LoadStaticBytes(string strBytesFile, params Type[] szBytesType)
    {
        string strLoadPath = s_strPublishResDir + "/StaticData";
        return StaticDataVisitor.Instance.LoadBytes(strBytesFile, strLoadPath, new List<Type>(szBytesType));
    }

    /// <summary>
    /// The target folder is created even when the source is missing, in which case the copy
    /// silently does nothing. Files are copied before subfolders, and each subfolder recurses with
    /// the same overwrite flag.
    /// </summary>
    static void CopyDir(string sourceDir, string targetDir, bool bOverwrite)
    {
        if (!Directory.Exists(targetDir))
        {
            Directory.CreateDirectory(targetDir);
        }

        // Backslashes are turned into forward slashes so that the LastIndexOf("/") name extraction
        // below and CopyFile's target split both work.
        sourceDir = sourceDir.Replace(@"\", "/");
        targetDir = targetDir.Replace(@"\", "/");

        if (Directory.Exists(sourceDir))
        {
            //拷贝文件
            string[] files = Directory.GetFiles(sourceDir);
            foreach (string file in files)
            {
                string standSourceDir = file.Replace(@"\", "/");
                string fileName = standSourceDir.Substring(standSourceDir.LastIndexOf("/") + 1);
                string targetPath = targetDir + "/" + fileName;
                CopyFile(standSourceDir, targetPath, bOverwrite);
            }
            //拷贝文件夹
            string[] dirs = Directory.GetDirectories(sourceDir);
            foreach (string dir in dirs)
            {
                string standSourceDir = dir.Replace(@"\", "/");
                string fileName = standSourceDir.Substring(standSourceDir.LastIndexOf("/") + 1);

                CopyDir(standSourceDir, targetDir + "/" + fileName, bOverwrite);
            }
        }
    }

    /// <summary>
    /// The target path must contain a '/', because its parent folder is found by cutting at the
    /// last slash. With no slash, Remove(-1) throws. The parent folder is created before the
    /// existence check, so it can end up empty.
    /// </summary>
    static bool CopyFile(string sourcePath, string targetPath, bool bOverwrite = true)
    {
        bool bSucc = false;

        string targetDir = targetPath.Remove(targetPath.LastIndexOf('/'));
        if (!Directory.Exists(targetDir))
        {
            Directory.CreateDirectory(targetDir);
        }

        // A missing source is logged and reported as false, not thrown, so one missing resource
        // does not stop the copy pass.
        if (File.Exists(sourcePath))
        {
            File.Copy(sourcePath, targetPath, bOverwrite);
            bSucc = true;
        }
        else
        {
            WriteLog("--> 资源拷贝失败: " + sourcePath + "  不存在！");
        }

        return bSucc;
    }

    //获取文件夹下文件名列表
    static List<string> GetFilesByDir(string strDirPath)
    {
        List<string> fileList = new List<string>();

        if (Directory.Exists(strDirPath))
        {
            DirectoryInfo TheFolder = new DirectoryInfo(strDirPath);
            //遍历文件
            FileInfo[] files = TheFolder.GetFiles();
            foreach (FileInfo file in files)
            {
                fileList.Add(file.Name.Split('.')[0]);
            }
        }
        else
        {
            WriteLog("文件夹路径不存在：" + strDirPath);
        }

        return fileList;
    }

    //判断是否为由数字和小写字母组成的字符串
    static bool IsLowerAlphabetOrNumStr(string strValue)
    {
        if (strValue != null)
        {
            // Underscores are also accepted, and the + rejects an empty string. For example,
            // "song_01" matches while "Song01" does not. A null value returns false.
            string regLowerAlphabetOrNum = @"^[a-z0-9_]+$";
            System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex(regLowerAlphabetOrNum);

            return reg.IsMatch(strValue);
        }

        return false;
    }
    #endregion
}
