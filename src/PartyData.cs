/*
 * Loads the party-scene static tables once, at construction, into dictionaries keyed by id and
 * serves lookups from them. InitPartyStaticData reads each table through StaticDataVisitor and
 * skips non-positive ids for most tables. Duplicate ids are logged, and the first entry seen is
 * kept. The barbecue convention and star beach tables keep only their first row with a positive
 * id. Barbecue type entries are stored twice: grouped by TypeId for menus and indexed by their own
 * Id.
 */
using Protocols;
using StaticData;
using System;
using System.Collections.Generic;


public class PartyData
{
    private PartyBarbecueConventionEntry m_BarbecueConventionEntry;
    private PartyStarBeachEntry m_StarBeachEntry;
    private Dictionary<int, SceneEntitySpawnEntry> m_SceneObjDic;
    private Dictionary<int, SceneFacilityEntry> m_FacilityDic;
    private Dictionary<int, SceneNPCEntry> m_NpcDic;
    private Dictionary<int, PartySceneEntry> m_SceneDic;
    private Dictionary<int, BarbecueMenuEntry> m_MenuGroupDic;
    private Dictionary<int/*typcId*/, List<BarbecueTypeEntry>> m_MenuItemDic;
    private Dictionary<int/*barbecueTypeId*/, BarbecueTypeEntry> m_BarbecueTypeEntryDic;
    private Dictionary<int, SceneActivityLevelEntry> m_SceneActivityLevelDic;
    private Dictionary<int, PartyItemEntry> m_PartyItemEntryDic;
    private Dictionary<int, PartyBuffEntry> m_PartyBuffDic;
    private Dictionary<int, EmotionAnimationEntry> m_EmotionAniDic;


    /// <summary>
    /// Counts level rows rather than taking the highest id, so ids 1, 2, 5 give 3; it equals the
    /// top level only when the ids run from 1 to n without gaps.
    /// </summary>
    public int SceneMostLevel { get { return m_SceneActivityLevelDic.Count; } }
    /// <summary>
    /// Returns the live dictionary rather than a copy, so edits made by a caller change the data
    /// held here.
    /// </summary>
    public Dictionary<int, EmotionAnimationEntry> EmotionAniDic { get { return m_EmotionAniDic; } }
    /// <summary>
    /// Both single-row entries stay null when their table has no row with a positive id.
    /// </summary>
    public PartyBarbecueConventionEntry BarbecueConventionEntry { get { return m_BarbecueConventionEntry; } }
    public PartyStarBeachEntry PartyStarBeachEntry { get { return m_StarBeachEntry; } }
    /// <summary>
    /// Exposes the live TypeId-to-list map; the lists are the same instances used internally.
    /// </summary>
    public Dictionary<int, List<BarbecueTypeEntry>> AllMenuItem { get { return m_MenuItemDic; } }

    /// <summary>
    /// Every dictionary must exist before InitPartyStaticData runs, because that method adds rows
    /// straight into them.
    /// </summary>
    public PartyData()
    {
        m_SceneObjDic = new Dictionary<int, SceneEntitySpawnEntry>();
        m_FacilityDic = new Dictionary<int, SceneFacilityEntry>();
        m_NpcDic = new Dictionary<int, SceneNPCEntry>();
        m_SceneDic = new Dictionary<int, PartySceneEntry>();
        m_MenuGroupDic = new Dictionary<int, BarbecueMenuEntry>();
        m_MenuItemDic = new Dictionary<int, List<BarbecueTypeEntry>>();
        m_BarbecueTypeEntryDic = new Dictionary<int, BarbecueTypeEntry>();
        m_SceneActivityLevelDic = new Dictionary<int, SceneActivityLevelEntry>();
        m_PartyItemEntryDic = new Dictionary<int, PartyItemEntry>();
        m_PartyBuffDic = new Dictionary<int, PartyBuffEntry>();
        m_EmotionAniDic = new Dictionary<int, EmotionAnimationEntry>();

        InitPartyStaticData();
    }
      
    /// <summary>
    /// Calling this again on a filled instance would find every id already present, log each one as
    /// a double and keep the existing rows; only the two single-row fields are reassigned.
    /// </summary>
    public void InitPartyStaticData()
    {
        foreach (var emotion in StaticDataVisitor.Instance.GetDataEnumerator<EmotionAnimationEntry>())
        {
            // Rows with an id of 0 or below are skipped here and in most of the tables below, but
            // not in the NPC and scene tables.
            if (emotion.Id <= 0)
            {
                continue;
            }
            if (m_EmotionAniDic.ContainsKey(emotion.Id))
            {
                GlobalFunc.LogError("double id:" + emotion.Id);
            }
            else
            {
                m_EmotionAniDic.Add(emotion.Id, emotion);
            }
        }


        foreach (var convention in StaticDataVisitor.Instance.GetDataEnumerator<PartyBarbecueConventionEntry>())
        {
            if (convention.Id <= 0)
            {
                continue;
            }

            // Only the first row with a positive id is kept; the loop stops there.
            m_BarbecueConventionEntry = convention;
            break;
        }

        foreach (var buff in StaticDataVisitor.Instance.GetDataEnumerator<PartyBuffEntry>())
        {
            if (buff.Id <= 0)
            {
                continue;
            }
            if (m_PartyBuffDic.ContainsKey(buff.Id))
            {
                GlobalFunc.LogError("double id:" + buff.Id);
            }
            else
            {
                m_PartyBuffDic.Add(buff.Id, buff);
            }
        }

        foreach (var starBeach in StaticDataVisitor.Instance.GetDataEnumerator<PartyStarBeachEntry>())
        {
            if (starBeach.Id <= 0)
            {
                continue;
            }

            m_StarBeachEntry = starBeach;
            break;
        }


        foreach (var item in StaticDataVisitor.Instance.GetDataEnumerator<PartyItemEntry>())
        {
            if (item.Id <= 0)
            {
                continue;
            }
            if (m_PartyItemEntryDic.ContainsKey(item.Id))
            {
                GlobalFunc.LogError("double id:" + item.Id);
            }
            else
            {
                m_PartyItemEntryDic.Add(item.Id, item);
            }
        }
        foreach (var obj in StaticDataVisitor.Instance.GetDataEnumerator<SceneEntitySpawnEntry>())
        {
            if (obj.Id <= 0)
            {
                continue;
            }
            if (m_SceneObjDic.ContainsKey(obj.Id))
            {
                GlobalFunc.LogError("double id:" + obj.Id);
            }
            else
            {
                m_SceneObjDic.Add(obj.Id, obj);
            }
        }

        foreach (var facility in StaticDataVisitor.Instance.GetDataEnumerator<SceneFacilityEntry>())
        {
            if (facility.Id <= 0)
            {
                continue;
            }
            if (m_FacilityDic.ContainsKey(facility.Id))
            {
                GlobalFunc.LogError("double id:" + facility.Id);
            }
            else
            {
                m_FacilityDic.Add(facility.Id, facility);
            }
        }
        // This table has no id filter, so an NPC row with an id of 0 or below is stored like any
        // other.
        foreach (var npc in StaticDataVisitor.Instance.GetDataEnumerator<SceneNPCEntry>())
        {
            if (m_NpcDic.ContainsKey(npc.Id))
            {
                GlobalFunc.LogError("double id:" + npc.Id);
            }
            else
            {
                m_NpcDic.Add(npc.Id, npc);
            }
        }
        foreach (var scene in StaticDataVisitor.Instance.GetDataEnumerator<PartySceneEntry>())
        {
            if (m_SceneDic.ContainsKey(scene.Id))
            {
                GlobalFunc.LogError("double id:" + scene.Id);
            }
            else
            {
                m_SceneDic.Add(scene.Id, scene);
            }
        }
        foreach (var menu in StaticDataVisitor.Instance.GetDataEnumerator<BarbecueMenuEntry>())
        {
            if (menu.Id <= 0)
            {
                continue;
            }
            if (m_MenuGroupDic.ContainsKey(menu.Id))
            {
                GlobalFunc.LogError("double id:" + menu.Id);
            }
            else
            {
                m_MenuGroupDic.Add(menu.Id, menu);
            }
        }

        foreach (var barbequeType in StaticDataVisitor.Instance.GetDataEnumerator<BarbecueTypeEntry>())
        {
            // Rows with a TypeId of 0 or below are skipped entirely, so they never reach
            // m_BarbecueTypeEntryDic either.
            if (barbequeType.TypeId <= 0)
            {
                continue;
            }
            if (m_MenuItemDic.ContainsKey(barbequeType.TypeId))
            {
                // An entry already in this TypeId group is logged by item name and not added a
                // second time.
                if (m_MenuItemDic[barbequeType.TypeId].Contains(barbequeType))
                {
                    GlobalFunc.LogError("double BarbecueTypeEntry:" + barbequeType.ItemName);
                }
                else
                {
                    m_MenuItemDic[barbequeType.TypeId].Add(barbequeType);
                }
            }
            else
            {
                // The first entry of a TypeId creates its list and later entries append to it; for
                // example, three entries with TypeId 2 give one list of three.
                List<BarbecueTypeEntry> list = new List<BarbecueTypeEntry>();
                list.Add(barbequeType);
                m_MenuItemDic.Add(barbequeType.TypeId, list);
            }

            // The same entry is also indexed by its own Id, which, unlike TypeId, is not checked
            // for being positive.
            if (m_BarbecueTypeEntryDic.ContainsKey(barbequeType.Id))
            {
                GlobalFunc.LogError("double id:" + barbequeType.Id);
            }
            else
            {
                m_BarbecueTypeEntryDic.Add(barbequeType.Id, barbequeType);
            }
        }

        foreach (var barbequeActivity in StaticDataVisitor.Instance.GetDataEnumerator<SceneActivityLevelEntry>())
        {
            if (barbequeActivity.Id <= 0)
            {
                continue;
            }
            if (m_SceneActivityLevelDic.ContainsKey(barbequeActivity.Id))
            {
                GlobalFunc.LogError("double id:" + barbequeActivity.Id);
            }
            else
            {
                m_SceneActivityLevelDic.Add(barbequeActivity.Id, barbequeActivity);
            }
        }

    }

    /// <summary>
    /// This and the other single-id lookups below return null for any id that was not loaded,
    /// including rows skipped for a non-positive id.
    /// </summary>
    public PartyBuffEntry GetBuffEntry(int id)
    {
        if (m_PartyBuffDic.ContainsKey(id))
        {
            return m_PartyBuffDic[id];
        }

        return null;
    }
    public PartyItemEntry GetPartyItemEntry(int entryId)
    {
        if (m_PartyItemEntryDic.ContainsKey(entryId))
        {
            return m_PartyItemEntryDic[entryId];
        }

        return null;


    }
    /// <summary>
    /// This and the other id-list methods below return a new list of the keys, so callers can
    /// change it without touching the table; the order follows the dictionary.
    /// </summary>
    public List<int> GetSceneObjIDList()
    {
        return new List<int>(m_SceneObjDic.Keys);
    }

    public List<int> GetMenuEntryIdList()
    {
        return new List<int>(m_MenuGroupDic.Keys);
    }

    public BarbecueMenuEntry GetMenuGroupEntryById(int id)
    {
        if (m_MenuGroupDic.ContainsKey(id))
        {
            return m_MenuGroupDic[id];
        }

        return null;
    }

    public SceneEntitySpawnEntry GetSceneObjDataById(int id)
    {
        if (m_SceneObjDic.ContainsKey(id))
        {
            return m_SceneObjDic[id];
        }

        return null;
    }

    public List<int> GetFacilityIdList()
    {
        return new List<int>(m_FacilityDic.Keys);

    }
    public SceneFacilityEntry GetFacilityById(int id)
    {
        if (m_FacilityDic.ContainsKey(id))
        {
            return m_FacilityDic[id];
        }

        return null;
    }

    public List<int> GetNpcIdList()
    {
        return new List<int>(m_NpcDic.Keys);

    }
    public SceneNPCEntry GetNpcDataById(int id)
    {
        if (m_NpcDic.ContainsKey(id))
        {
            return m_NpcDic[id];
        }

        return null;
    }

    public List<int> GetSceneIdList()
    {
        return new List<int>(m_SceneDic.Keys);
    }

    public PartySceneEntry GetSceneDataById(int id)
    {
        if (m_SceneDic.ContainsKey(id))
        {
            return m_SceneDic[id];
        }

        return null;
    }

    public SceneActivityLevelEntry GetSceneActivityLevelEntry(int id)
    {
        if (m_SceneActivityLevelDic.ContainsKey(id)) { return m_SceneActivityLevelDic[id]; }
        return null;
    }

    public BarbecueTypeEntry GetBarbecueTypeEntry(int id)
    {
        if (m_BarbecueTypeEntryDic.ContainsKey(id)) { return m_BarbecueTypeEntryDic[id]; }
        return null;
    }

}
