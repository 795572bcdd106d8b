/*
 * Holds style and modify templates. TradEquipStyleTmpl turns null text arguments into empty
 * strings and parses its unlock string into TradEquipStyleUnlockTmpl entries keyed by type, which
 * GetUnlockTmpl looks up. TradEquipModifyTmpl picks a value by a sex code.
 */
using System;
using System.Collections.Generic;

namespace StaticData
{
    public class TradEquipStyleUnlockTmpl
    {
        public int type;    // 1 item type 2 level
        public int itemID;
        public int itemCount;
    }

    public class TradEquipStyleTmpl
    {
        public int styleSwitch;
        public string styleDesc;
        public string styleModuleName;
        public string styleIconPath;
        public string styleIcon;
        public string styleEffect;
        private Dictionary<int, TradEquipStyleUnlockTmpl> _unlockTmplDic = new Dictionary<int, TradEquipStyleUnlockTmpl>();

        public TradEquipStyleTmpl(int switchState, string desc, string moduleName, string iconPath, string icon, string effect, string unlockItem)
        {
            styleSwitch = switchState;
            styleDesc = GetSafeString(desc);
            styleModuleName = GetSafeString(moduleName);
            styleIconPath = GetSafeString(iconPath);
            styleIcon = GetSafeString(icon);
            styleEffect = GetSafeString(effect);

            // Entries are split by '|', each written as "type,itemID,itemCount"; "1,1001,2|2,30,0"
            // gives type 1 with item 1001 and count 2, and type 2 with item 30 and count 0.
            // Entries with fewer than three parts or a non-integer part are skipped, extra parts
            // are ignored, and a later entry with the same type replaces an earlier one.
            string[] itemData = GetSafeString(unlockItem).Split('|');
            foreach (string data in itemData)
            {
                TradEquipStyleUnlockTmpl tmp = new TradEquipStyleUnlockTmpl();
                string[] ele = data.Split(',');
                if (ele.Length < 3) continue;

                if (!int.TryParse(ele[0], out tmp.type)) continue;
                if (!int.TryParse(ele[1], out tmp.itemID)) continue;
                if (!int.TryParse(ele[2], out tmp.itemCount)) continue;

                _unlockTmplDic[tmp.type] = tmp;
            }
        }

        public TradEquipStyleUnlockTmpl GetUnlockTmpl(int type)
        {
            TradEquipStyleUnlockTmpl tmpl = null;
            // Returns null when no entry was parsed for that type.
            if (!_unlockTmplDic.TryGetValue(type, out tmpl)) return null;
            return tmpl;
        }

        private string GetSafeString(string str)
        {
            return str == null ? string.Empty : str;
        }
    }

    public class TradEquipModifyTmpl
    {
        public int modifyType;
        public int maleModifyValue;
        public int femaleModifyValue;

        public int GetModifyValue(int sex)
        {
            if (sex == 1)   // male
            {
                return maleModifyValue;
            }
            else if (sex == 2)  // female
            {
                return femaleModifyValue;
            }
            // Any code other than 1 or 2 gives 0.
            return 0;
        }
    }
}
