/*
 * Turns table rows into typed record objects and groups them in StaticDataStorage. Load(info) asks
 * LoadStringTable for rows and an id map, builds each record through CreateRecordObject and stores
 * it under its id. CreateRecordObject fills readonly fields by reflection and then calls OnInit.
 * Load(list) runs that for each table and merges the results into one storage per keyType. The
 * three log delegates may be null, in which case that log level is dropped.
 */
using System;
using System.Reflection;
using System.Collections.Generic;


namespace StaticData
{
    /// <summary>
    /// 静态数据加载器
    /// </summary>
    public class StaticDataLoader
    {
        public StaticDataLoader(WriteLogDelegate logInfo, WriteLogDelegate logError, WriteLogDelegate logWarn)
        {
            LogInfo = logInfo;
            LogError = logError;
            LogWarn = logWarn;
        }

        protected WriteLogDelegate LogInfo { get; set; }
        protected WriteLogDelegate LogError { get; set; }
        protected WriteLogDelegate LogWarn { get; set; }

        protected void WriteLogInfo(string format, params object[] args)
        {
            if (LogInfo != null)
            {
                LogInfo(format, args);
            }
        }

        protected void WriteLogError(string format, params object[] args)
        {
            if (LogError != null)
            {
                LogError(format, args);
            }
        }

        protected void WriteLogWarn(string format, params object[] args)
        {
            if (LogWarn != null)
            {
                LogWarn(format, args);
            }
        }

        /// <summary>
        /// 加载Excel静态数据表,同时转换列数据到行数据
        /// </summary>
        /// <param name="info">静态表信息</param>
        /// <param name="listData">静态表数据</param>
        /// <returns>表中存在的ID集合，key => excel行号 - 1， value =>记录ID</returns>
        protected virtual Dictionary<int, int> LoadStringTable(StaticDataTableInfo info, out List<Dictionary<string, string>> listData)
        { 
            // 将list初始为空, 方便其他人检查错误。
            listData = null;
            // The base version yields no rows, so Load returns null for every table until a
            // subclass overrides this.
            return null;
        }

        // 根据一行数据创建对应的记录对象
        protected object CreateRecordObject(Type type, Int32 id, Dictionary<string, string> fieldName2fieldValue)
        {
            object ret = null;

            // 构造
            Type[] constructorArgTypes = new Type[0];
            // Only a public parameterless constructor is looked up; a type without one makes the
            // method return null.
            ConstructorInfo constructor = type.GetConstructor(constructorArgTypes);
            if (constructor != null)
            {
                object[] constructorArgs = new object[0];
                ret = constructor.Invoke(constructorArgs);
                if (ret != null)
                {
                    Dictionary<FieldInfo, string> fieldIno2fieldValue = new Dictionary<FieldInfo, string>();
                    foreach (KeyValuePair<string, string> kvp in fieldName2fieldValue)
                    {
                        // Columns whose name matches no public field of the type are ignored, and
                        // the match is case-sensitive.
                        FieldInfo fieldInfo = type.GetField(kvp.Key);
                        if (fieldInfo == null)
                        {
                            continue;
                        }

                        // 压缩模式下下只需要静态数据类中定义为只读的字段
                        if (!fieldInfo.IsInitOnly) return null;
                        // NDT-230:静态数据加载,不再支持数组类型
                        if (fieldInfo.FieldType.IsArray || fieldInfo.FieldType.IsGenericType) return null;

                        // The two checks above reject the whole row, not just the column, and they
                        // run before any field is set.
                        fieldIno2fieldValue.Add(fieldInfo, kvp.Value);
                    }

                    if (fieldIno2fieldValue.Count == 0) return null;

                    foreach (KeyValuePair<FieldInfo, string> kvp in fieldIno2fieldValue)
                    {
                        object value = null;

                        // A null cell leaves the field at its default, except for DateTime fields,
                        // which get DateTime.MaxValue.
                        if (kvp.Value == null)
                        {
                            if (kvp.Key.FieldType == typeof(DateTime))
                                value = DateTime.MaxValue;
                            else
                                continue;
                        }

                        // For bool fields only "1" and "0" are mapped here; any other text, such
                        // as "True", falls through to Convert.ChangeType.
                        if (kvp.Key.FieldType == typeof(bool))
                        {
                            if (kvp.Value == "1")
                                value = true;
                            else if (kvp.Value == "0")
                                value = false;
                        }

                        if (value == null)
                        {
                            // A cell that cannot be converted is logged and skipped, leaving that
                            // field at its default while the rest of the row still loads; for
                            // example, "abc" for an Int32 field fails here.
                            try
                            {
                                value = Convert.ChangeType(kvp.Value, kvp.Key.FieldType);
                            }
                            catch (Exception e)
                            {
                                WriteLogError("Exception : type = {0}, id = {1}, error = {2}, can not convert value {3} to {4}", type.ToString(), id, e.Message, kvp.Value, kvp.Key.ToString());
                                continue;
                            }
                        }

                        if (value != null)
                        {
                            // FieldInfo.SetValue also writes readonly fields, which is how the
                            // record's readonly fields get their values after construction.
                            kvp.Key.SetValue(ret, value);
                        }
                    }
                }
            }

            // 初始化
            if (ret == null)
            {
                return null;
            }

            // A public OnInit, if the type has one, runs after every field is set, so it sees
            // complete values; SignInMoodBuffStaticData relies on this for Id and Rate.
            MethodInfo onInit = type.GetMethod("OnInit");
            if (onInit != null)
            {
                onInit.Invoke(ret, new object[0]);
            }

            return ret;
        }

        /// <summary>
        /// 加载静态数据表
        /// </summary>
        /// <param name="info">静态表格文件信息</param>
        /// <returns>静态数据</returns>
        public virtual StaticDataStorage Load(StaticDataTableInfo info)
        {
            List<Dictionary<string, string>> listData = null;
            // Each key of the returned map is used as the record id, and each value as the
            // position of its row in listData.
            Dictionary<int, int> dictId2Idx = LoadStringTable(info, out listData);
            // No rows or no ids means no storage at all, not an empty one.
            if (dictId2Idx == null || dictId2Idx.Count == 0) return null;

            StaticDataStorage storage = new StaticDataStorage();
            storage.DataType = info.keyType;

            // 导出数据
            foreach (KeyValuePair<int, int> kvp in dictId2Idx)
            {
                object tmpObj = CreateRecordObject(info.createType, kvp.Key, listData[kvp.Value]);

                // A record that failed to build, or whose id is already stored, is dropped, so the
                // first record per id wins.
                if (tmpObj != null && storage.Add(kvp.Key, tmpObj))
                {

                    // 打印每一行数据
                    if (info.logRecordObject)
                    {
                        WriteLogInfo(Utility.Common.ObjectDumper.Dump(tmpObj, true));
                    }
                }
            }

            int count = storage.GetCount();
            if (count > 0)
            {
                WriteLogInfo("Load {0} {1} records from file {2}", count, info.createType.Name, info.fullFileName);
            }

            return storage;
        }

        /// <summary>
        /// 加载多个静态数据表
        /// </summary>
        /// <param name="tables">静态数据信息</param>
        /// <returns>静态数据[类型,Storage]</returns>
        public virtual Dictionary<Type, StaticDataStorage> Load(List<StaticDataTableInfo> tables)
        {
            // 返回结果
            Dictionary<Type, StaticDataStorage> types = new Dictionary<Type, StaticDataStorage>();

            foreach (StaticDataTableInfo info in tables)
            {
                // A table that yields null is skipped and adds no entry to the result.
                StaticDataStorage storage = Load(info);

                if (storage != null)
                {
                    StaticDataStorage mergeStorage = null;
                    // Tables that share a keyType merge into one storage. Because
                    // StaticDataStorage.Add ignores duplicates, an id already present from an
                    // earlier table keeps the earlier record.
                    if (!types.TryGetValue(info.keyType, out mergeStorage))
                    {
                        mergeStorage = new StaticDataStorage();
                        mergeStorage.DataType = info.keyType;
                        types.Add(info.keyType, mergeStorage);
                    }

                    // 合并数据
                    mergeStorage.Add(storage);
                }
            }

            return types;
        }
    }
}
