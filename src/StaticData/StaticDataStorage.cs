/*
 * Keeps one table's records in a list in insertion order, with two dictionaries that map each id
 * to its list position and each position back to its id. Every method keeps the three in step. Add
 * appends and records both mappings, Remove deletes from the list and shifts later positions down
 * by one, and lookups by id go through the id-to-position map into the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace StaticData
{
    public class StaticDataStorage
    {
        public StaticDataStorage()
        {
            ListData = new List<object>();
            DictId2Idx = new Dictionary<int, int>();
            DictIdx2Id = new Dictionary<int, int>();
        }

        public Type DataType { get; set; }

        private List<object> ListData { get; set; }
        private Dictionary<int, int> DictId2Idx { get; set; }
        private Dictionary<int, int> DictIdx2Id { get; set; }

        public int GetCount()
        {
            return ListData.Count;
        }
        
        public List<int> GetIds()
        {
            return DictId2Idx.Keys.ToList();
        }

        public IEnumerable<object> GetDataEnumerator()
        {
            foreach (object value in ListData)
            {
                yield return value;
            }
        }

        public IEnumerable<KeyValuePair<int, object>> GetPairEnumerator()
        {
            foreach (KeyValuePair<int, int> id2idx in DictId2Idx)
            {
                KeyValuePair<int, object> pair = new KeyValuePair<int, object>(id2idx.Key, ListData[id2idx.Value]);
                yield return pair;
            }
        }

        /// <summary>
        /// An id already present leaves the storage unchanged and returns false, so the first value
        /// per id is kept.
        /// </summary>
        public bool Add(int id, object value)
        {
            if (!DictId2Idx.ContainsKey(id))
            {
                ListData.Add(value);

                int idx = ListData.Count - 1;
                DictId2Idx.Add(id, idx);
                DictIdx2Id.Add(idx, id);

                return true;
            }

            return false;
        }

        /// <summary>
        /// Copies the other storage's records in its dictionary's enumeration order. Null records
        /// and ids already present here are skipped, and the other storage is not changed.
        /// </summary>
        public void Add(StaticDataStorage other)
        {
            foreach (KeyValuePair<int, int> kvp in other.DictId2Idx)
            {
                object value = other.GetDataById(kvp.Key);
                if (value != null)
                {
                    Add(kvp.Key, value);
                }
            }
        }

        /// <summary>
        /// Example: ids 10, 20 and 30 sit at positions 0, 1 and 2. Removing 20 moves 30 to position
        /// 1 in both maps, then drops position 2 from the position map, which still has three
        /// entries when Count - 1 is read.
        /// </summary>
        public void Remove(int id)
        {
            int removeIdx = 0;

            if (DictId2Idx.TryGetValue(id, out removeIdx))
            {
                // remove end directly
                if (removeIdx + 1 >= ListData.Count)
                {
                    // The last position needs no shifting, so only its two map entries are
                    // removed.
                    DictIdx2Id.Remove(removeIdx);
                    DictId2Idx.Remove(id);
                }
                else
                {
                    // change DictId
                    for (int idx = removeIdx + 1; idx < ListData.Count; ++idx)
                    {
                        int otherId = 0;
                        if (DictIdx2Id.TryGetValue(idx, out otherId))
                        {
                            DictId2Idx[otherId] = DictId2Idx[otherId] - 1;
                            DictIdx2Id[idx - 1] = otherId;
                        }
                    }

                    DictId2Idx.Remove(id);
                    DictIdx2Id.Remove(DictIdx2Id.Count - 1);
                }

                ListData.RemoveAt(removeIdx);
            }
        }

        public object GetDataByIndex(int idx)
        {
            if (idx >= 0 && idx < ListData.Count)
            {
                return ListData[idx];
            }

            return null;
        }

        public object GetDataById(int id)
        {
            int idx = 0;

            if (DictId2Idx.TryGetValue(id, out idx))
            {
                return GetDataByIndex(idx);
            }

            return null;
        }

        /// <summary>
        /// Returns 0 when no record sits at that position.
        /// </summary>
        public int GetIdByIndex(int idx)
        {
            int id = 0;
            DictIdx2Id.TryGetValue(idx, out id);
            return id;
        }

        /// <summary>
        /// Returns 0 for an unknown id, the same value as for the record at position 0, so check
        /// that the id exists first.
        /// </summary>
        public int GetIndexById(int id)
        {
            int idx = 0;
            DictId2Idx.TryGetValue(id, out idx);
            return idx;
        }

        public int GetDataCount()
        {
            return ListData.Count;
        }
    }
}
