/*
 * Describes one static data table for the loader: its location, the types it loads into, the title
 * and data begin rows, and its separator characters. The loader builds records as createType,
 * groups them by keyType and logs fullFileName.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace StaticData
{
    public class StaticDataTableInfo
    {
        public string path;
        public string tableName;
        public string sheetName;
        public string fullFileName;
        public Type keyType;
        public Type createType;
        // 游戏ID
        public Int32 gameId;
        // 大区ID
        public UInt16 zoneId;
        public int titleRow;
        public int dataBeginRow;
        public List<Int32> ids = new List<Int32>();
        public DateTime lastModifyDateTime;
        /// <summary>
        /// These are the default separators. The constructor replaces the whole set with the
        /// characters of a non-empty separators string, so "#" gives only '#'.
        /// </summary>
        public char[] separator = { ',', '|', ';' };
        // 打印记录对象
        public bool logRecordObject;
        // 是否是拓展表格
        public bool isExpand;
        // 拓展表信息
        // 每一个静态拓展表都扩展一张表格，保证合表是不会覆盖
        public StaticDataTableInfo expandTableInfo;

        public StaticDataTableInfo()
        {
        }

        /// <summary>
        /// path and fullFileName are not set here and stay null until they are assigned.
        /// </summary>
        public StaticDataTableInfo(Type keyType_, Type createType_, Int32 gameid, UInt16 zoneid, String table, String sheet, int titleRowIndex, int dataBeginRowIndex, String separators, bool isExpand = false)
        {
            this.keyType = keyType_;
            this.createType = createType_;
            this.gameId = gameid;
            this.zoneId = zoneid;
            this.tableName = table;
            this.sheetName = sheet;
            this.titleRow = titleRowIndex;
            this.dataBeginRow = dataBeginRowIndex;
            this.isExpand = isExpand;

            if (!String.IsNullOrEmpty(separators))
            {
                char[] arr = separators.ToArray();
                if (arr.Length > 0)
                {
                    separator = arr;
                }
            }
        }

        /// <summary>
        /// Example: an executable in directory D yields "D\..\StaticData", the StaticData folder
        /// beside D, joined with backslashes and not normalized.
        /// </summary>
        private string GetPath()
        {
            string exePath = Process.GetCurrentProcess().MainModule.FileName;
            string exeDir = Path.GetDirectoryName(exePath);
            return exeDir + "\\..\\StaticData";
        }

        // 比较path结尾，没有补"/"
        public string ProcessPath(string path)
        {
            // Adds "/" when the path has no trailing slash, and a trailing backslash is replaced
            // by "/". Example: "data" becomes "data/", "data\" becomes "data/".
            string Path = path;
            if (!String.IsNullOrEmpty(path))
            {
                if (path[path.Length - 1] != '/' && path[path.Length - 1] != '\\')
                {
                    Path = path + "/";
                }
                else if (path[path.Length - 1] == '\\')
                {
                    Path = path.Substring(0, path.Length - 1) + "/";
                }
            }
            return Path;
        }

        public string GetFullFileName()
        {
            // Stores the normalized path back into the field, so later calls also see the trailing
            // "/". A null or empty path leaves the result as just tableName.
            path = ProcessPath(path);
            return path + tableName;
        }
    }
}
