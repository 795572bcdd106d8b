/*
 * Loads tables of records from protobuf-serialized files into a per-type registry and serves
 * look-ups from it. LoadBytes deserializes one file and picks out the table named after each
 * requested type. It runs each record's OnInit and builds a fresh StaticDataStorage that replaces
 * whatever that type held. The typed getters then find that storage by the exact type given. Init
 * only wires the log sink, so loads made before it still work but write no log lines.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using ProtoBuf;

namespace StaticData
{
    /// <summary>
    /// Holds every loaded table, one StaticDataStorage per record type, and answers the look-ups.
    /// A .bytes file is a StaticDataMultiTableProto whose tables are keyed by the record type's name.
    /// </summary>
    public class StaticDataVisitor
    {
        /// <summary>
        /// Created on first read of Instance, so every caller shares one registry.
        /// </summary>
        private static StaticDataVisitor s_Instance = null;
        public static StaticDataVisitor Instance
        {
            get
            {
                return s_Instance ?? (s_Instance = new StaticDataVisitor());
            }
        }

        /// <summary>
        /// Keyed by the exact record type; a type left out of a later load's list keeps its old
        /// storage.
        /// </summary>
        private Dictionary<Type, StaticDataStorage> m_Storages = new Dictionary<Type, StaticDataStorage>();
        private WriteLogDelegate m_Log = null;

        public void Init(WriteLogDelegate log)
        {
            m_Log = log;
        }

        private void WriteLog(string format, params object[] args)
        {
            if (m_Log != null)
            {
                m_Log(format, args);
            }
        }

        /// <summary>
        /// Reads path/fileName and stores the tables named after the given types, replacing what those
        /// types held. False, with a log line, when the file is missing or unreadable.
        /// </summary>
        public bool LoadBytes(string fileName, string path, List<Type> types)
        {
            string fullName = path + "/" + fileName;
            // A missing file returns before any storage is touched.
            if (!File.Exists(fullName))
            {
                WriteLog("static data file not found: {0}", fullName);
                return false;
            }

            StaticDataMultiTableProto multi = null;
            // A read or parse failure also returns before any storage is touched, so earlier
            // tables stay usable.
            try
            {
                using (FileStream fs = File.OpenRead(fullName))
                {
                    multi = Serializer.Deserialize<StaticDataMultiTableProto>(fs);
                }
            }
            catch (Exception e)
            {
                WriteLog("static data file {0} can not be read: {1}", fullName, e.Message);
                return false;
            }

            foreach (Type type in types)
            {
                StaticDataTableProto table = null;
                // A table missing from the file leaves that type's previous storage in place, and
                // the method still returns true.
                if (multi == null || multi.tables == null || !multi.tables.TryGetValue(type.Name, out table))
                {
                    WriteLog("static data file {0} has no table {1}", fileName, type.Name);
                    continue;
                }

                StaticDataStorage storage = new StaticDataStorage();
                storage.DataType = type;
                // A table that is present but has no records still replaces the old storage with
                // an empty one, so GetCount then gives 0.
                if (table != null && table.datas != null)
                {
                    // Only a public parameterless instance method named OnInit is found; records
                    // of types without one are stored as read.
                    MethodInfo onInit = type.GetMethod("OnInit", Type.EmptyTypes);
                    List<int> ids = new List<int>(table.datas.Keys);
                    // Records are added in ascending id order whatever order the file's map had;
                    // for example, ids 7, 2, 5 are added as 2, 5, 7.
                    ids.Sort();
                    foreach (int id in ids)
                    {
                        StaticDataPack pack = table.datas[id];
                        // A null pack or a record of another type is logged and left out, and the
                        // rest of the table still loads.
                        if (pack == null || pack.obj == null || !type.IsInstanceOfType(pack.obj))
                        {
                            WriteLog("static data {0} id {1} is not a {0}", type.Name, id);
                            continue;
                        }
                        if (onInit != null)
                        {
                            onInit.Invoke(pack.obj, null);
                        }
                        storage.Add(id, pack.obj);
                    }
                }

                m_Storages[type] = storage;
                WriteLog("Load {0} {1} records from file {2}", storage.GetCount(), type.Name, fileName);
            }

            return true;
        }

        public StaticDataStorage GetStorage(Type type)
        {
            StaticDataStorage storage = null;
            // Null when the type was never loaded, which the getters below turn into 0, null or an
            // empty sequence.
            m_Storages.TryGetValue(type, out storage);
            return storage;
        }

        public int GetCount(Type type)
        {
            StaticDataStorage storage = GetStorage(type);
            return storage == null ? 0 : storage.GetCount();
        }

        public T GetDataById<T>(int id) where T : class
        {
            StaticDataStorage storage = GetStorage(typeof(T));
            // The cast yields null rather than throwing if the stored object is not a T.
            return storage == null ? null : storage.GetDataById(id) as T;
        }

        public T GetDataByIndex<T>(int idx) where T : class
        {
            StaticDataStorage storage = GetStorage(typeof(T));
            return storage == null ? null : storage.GetDataByIndex(idx) as T;
        }

        public IEnumerable<T> GetDataEnumerator<T>() where T : class
        {
            // Because this is an iterator, the look-up runs on the first MoveNext, not when the
            // method is called.
            StaticDataStorage storage = GetStorage(typeof(T));
            if (storage != null)
            {
                foreach (object value in storage.GetDataEnumerator())
                {
                    yield return value as T;
                }
            }
        }
    }
}
