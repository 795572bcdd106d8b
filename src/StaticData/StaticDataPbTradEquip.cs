/*
 * Defines protobuf-net rows for an equipment type whose three style slots and four modifier slots
 * arrive as flat numbered fields. OnInit turns these into lists. The comma-separated ExpSection
 * becomes per-level experience values, style slots whose switch equals 1 become StyleList, and
 * modifier slots whose type lies strictly between ETradEquipModifyType.None and End become
 * ModifyList. GetMaxStyleCount, and through it GetStyleTmpl and GetStyleUnlockTmpl, run OnInit on
 * demand. GetLevelMaxExp, GetMaxLevel and the modifier lookups read the lists as they are, so they
 * need OnInit to have run first. TradEquipModifyConf is a separate value-only row.
 */
using System.Collections.Generic;
using ProtoBuf;
using System;

namespace StaticData
{
    [ProtoContract]
    public class TradEquipExStaticData
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly uint MixValue;

        [ProtoMember(3)]
        public readonly int LogoType;

        [ProtoMember(4)]
        public readonly uint HeadFrameID;

        [ProtoMember(5)]
        public readonly string ExpSection;

        [ProtoMember(6)]
        public readonly string ExpCondDesc;

        [ProtoMember(7)]
        public readonly int ExpMusicId;

        [ProtoMember(8)]
        public readonly int ExpMode;

        [ProtoMember(9)]
        public readonly int ExpType;

        [ProtoMember(10)]
        public readonly int Style1Switch;

        [ProtoMember(11)]
        public readonly string Style1Desc;

        [ProtoMember(12)]
        public readonly string Style1ModuleName;

        [ProtoMember(13)]
        public readonly string Style1IconPath;

        [ProtoMember(14)]
        public readonly string Style1Icon;

        [ProtoMember(15)]
        public readonly string Style1Effect;

        [ProtoMember(16)]
        public readonly string Style1UnlockItem;

        [ProtoMember(17)]
        public readonly int Style2Switch;

        [ProtoMember(18)]
        public readonly string Style2Desc;

        [ProtoMember(19)]
        public readonly string Style2ModuleName;

        [ProtoMember(20)]
        public readonly string Style2IconPath;

        [ProtoMember(21)]
        public readonly string Style2Icon;

        [ProtoMember(22)]
        public readonly string Style2Effect;

        [ProtoMember(23)]
        public readonly string Style2UnlockItem;

        [ProtoMember(24)]
        public readonly int Style3Switch;

        [ProtoMember(25)]
        public readonly string Style3Desc;

        [ProtoMember(26)]
        public readonly string Style3ModuleName;

        [ProtoMember(27)]
        public readonly string Style3IconPath;

        [ProtoMember(28)]
        public readonly string Style3Icon;

        [ProtoMember(29)]
        public readonly string Style3Effect;

        [ProtoMember(30)]
        public readonly string Style3UnlockItem;

        [ProtoMember(31)]
        public readonly int Modify1Type;

        [ProtoMember(32)]
        public readonly int MaleModify1Value;

        [ProtoMember(33)]
        public readonly int FemaleModify1Value;

        [ProtoMember(34)]
        public readonly int Modify2Type;

        [ProtoMember(35)]
        public readonly int MaleModify2Value;

        [ProtoMember(36)]
        public readonly int FemaleModify2Value;

        [ProtoMember(37)]
        public readonly int Modify3Type;

        [ProtoMember(38)]
        public readonly int MaleModify3Value;

        [ProtoMember(39)]
        public readonly int FemaleModify3Value;

        [ProtoMember(40)]
        public readonly int Modify4Type;

        [ProtoMember(41)]
        public readonly int MaleModify4Value;

        [ProtoMember(42)]
        public readonly int FemaleModify4Value;

        /// <summary>
        /// Filled only by OnInit, which rebuilds each list only while it is still empty, so
        /// repeated OnInit calls add no duplicates.
        /// </summary>
        public List<int> UpgradeExpList = new List<int>();
        public List<TradEquipStyleTmpl> StyleList = new List<TradEquipStyleTmpl>();
        public List<TradEquipModifyTmpl> ModifyList = new List<TradEquipModifyTmpl>();

        public TradEquipExStaticData()
        {
        }

        public static uint MAX_NICKNAME_CHAR_COUNT = 7;

        public void OnInit()
        {
            if(UpgradeExpList.Count == 0)
            {
                // ExpSection must be non-null and every token an integer, or Split or int.Parse
                // throws. "100,250,600" yields [100, 250, 600].
                string[] arr = ExpSection.Split(',');
                foreach (string item in arr)
                {
                    UpgradeExpList.Add(int.Parse(item));
                }
            }
            if (StyleList.Count == 0)
            {
                // Slots are built in order 1 to 3, and any switch value other than 1 drops a slot.
                // Later slots therefore shift down in the list past disabled ones.
                TradEquipStyleTmpl[] source = {
                      new TradEquipStyleTmpl(Style1Switch, Style1Desc,Style1ModuleName, Style1IconPath, Style1Icon, Style1Effect, Style1UnlockItem),
                      new TradEquipStyleTmpl(Style2Switch, Style2Desc,Style2ModuleName, Style2IconPath, Style2Icon, Style2Effect, Style2UnlockItem),
                      new TradEquipStyleTmpl(Style3Switch, Style3Desc,Style3ModuleName, Style3IconPath, Style3Icon, Style3Effect, Style3UnlockItem)};
                foreach (TradEquipStyleTmpl  item  in source)
                {
                    if(item.styleSwitch == 1)
                    {
                        StyleList.Add(item);
                    }
                }
            }
            if (ModifyList.Count == 0)
            {
                TradEquipModifyTmpl[] source =
                    {new TradEquipModifyTmpl { modifyType = Modify1Type, maleModifyValue = MaleModify1Value, femaleModifyValue = FemaleModify1Value },
                    new TradEquipModifyTmpl { modifyType = Modify2Type, maleModifyValue = MaleModify2Value, femaleModifyValue = FemaleModify2Value },
                    new TradEquipModifyTmpl { modifyType = Modify3Type, maleModifyValue = MaleModify3Value, femaleModifyValue = FemaleModify3Value },
                    new TradEquipModifyTmpl { modifyType = Modify4Type, maleModifyValue = MaleModify4Value, femaleModifyValue = FemaleModify4Value } };
                foreach (var item  in source)
                {
                    // The cast accepts any int, so this range check is what removes out-of-range
                    // types; slots sharing a valid type are all kept.
                    ETradEquipModifyType type = (ETradEquipModifyType)(item.modifyType);
                    if (type > ETradEquipModifyType.None && type < ETradEquipModifyType.End)
                    {
                        ModifyList.Add(item);
                    }
                }
            }
            
        }

        /// <summary>
        /// Level is 1-based: with [100, 250, 600], level 2 returns 250, and levels 0 or 4 return 0.
        /// </summary>
        public int GetLevelMaxExp(int level)
        {
            if (level < 1 || level > UpgradeExpList.Count)
            {
                return 0;
            }
            return UpgradeExpList[level - 1];
        }

        /// <summary>
        /// Reads StyleList as it stands, so it returns 0 until OnInit has run.
        /// </summary>
        public int GetMaxLevel()
        {
            return StyleList.Count;
        }

        // 获取装备形态总数
        public int GetMaxStyleCount()
        {
            // When no slot is enabled, StyleList stays empty and OnInit runs again on every call;
            // it only retries lists that are still empty.
            if(StyleList.Count == 0)
            {
                OnInit();
            }
            return StyleList.Count;
        }

        // 获取装备形态
        public TradEquipStyleTmpl GetStyleTmpl(int index)
        {
            // index counts enabled styles only: with slots 1 and 3 enabled, index 1 is slot 3. An
            // out-of-range index gives null.
            if(index >= 0 && index < GetMaxStyleCount())
            {
                return StyleList[index];
            }
            return null;
        }

        // 获取装备形态解锁模板
        public TradEquipStyleUnlockTmpl GetStyleUnlockTmpl(int index, int type)
        {
            TradEquipStyleTmpl tmpl = GetStyleTmpl(index);
            // Null for an out-of-range index; otherwise the choice by type is made by the style
            // template.
            return tmpl == null ? null : tmpl.GetUnlockTmpl(type);
        }

        //是否有指定的装备属性
        public bool HasModifyType(int modifyType)
        {
            // Matches on the raw int type and returns false until OnInit has filled ModifyList.
            return ModifyList.Find(x => x.modifyType == modifyType) != null;
        }
        
        // 获取装备属性
        public int GetModifyValue(int modifyType, int sex)
        {
            // Uses the first slot with this type and passes sex to it to choose the value; returns
            // 0 when no slot has the type.
            TradEquipModifyTmpl modify = ModifyList.Find(x => x.modifyType == modifyType);
            if(modify != null)
            {
                return modify.GetModifyValue(sex);
            }
            return 0;
        }
    }

    [ProtoContract]
    public class TradEquipModifyConf
    {
        [ProtoMember(1)]
        public readonly int Id;

        [ProtoMember(2)]
        public readonly string IconPath;

        [ProtoMember(3)]
        public readonly string Icon;

        [ProtoMember(4)]
        public readonly string Name;

        [ProtoMember(5)]
        public readonly int Quality;

        [ProtoMember(6)]
        public readonly int ResType;

        [ProtoMember(7)]
        public readonly string ResValue;

        [ProtoMember(8)]
        public readonly string Desc;
    }
}
