/*
 * Places and recycles beach party items (shells and sand heaps) from server entity lists, and
 * shows or hides the big shell and the firework effect in response to party notifications. Live
 * items sit in m_SceneItemDic, keyed by item type and then by entity id. Removed items move to a
 * per-type pool in m_UnActiveDic under m_UnActiveShellRoot, and CreateItemInScene takes from that
 * pool before it instantiates a prefab. A spawn notification flows through SpawnEntity, the item
 * entry lookup and CreateItemInScene, and then the item is placed in the world. Listeners added in
 * DoEnable are removed in DoDisable with the same event names and handlers.
 */
using UnityEngine;
using System.Collections.Generic;
using Protocols;
using StaticData;

public class BeatchPartyScene : PartyScene
{
    [SerializeField]
    private GameObject[] m_SceneItemPreb;

    [SerializeField]
    private Transform m_UnActiveShellRoot;

    [SerializeField]
    private PartySceneBigShell m_BigShell;

    [SerializeField]
    private GameObject m_FireworkEff;

    /// <summary>
    /// Live items by type, then by entity id; an id may appear only once per type.
    /// </summary>
    private Dictionary<PartyItemType, Dictionary<int, PartySceneItem>> m_SceneItemDic = new Dictionary<PartyItemType, Dictionary<int, PartySceneItem>>();

    /// <summary>
    /// Pool of removed items per type, consumed from the front by CreateItemInScene.
    /// </summary>
    private Dictionary<PartyItemType, List<PartySceneItem>> m_UnActiveDic = new Dictionary<PartyItemType, List<PartySceneItem>>();

    /// <summary>
    /// Only Item entities whose entry is found in PartyData are spawned; other entity types are
    /// skipped.
    /// </summary>
    public void SpawnEntity(List<SceneEntityInfo> infoList)
    {
        for (int i = 0; i < infoList.Count; i++)
        {
            if (infoList[i].entityType == StaticData.EntityType.Item)
            {
                PartyItemEntry entry = PartyLogic.partyLogic.PartyData.GetPartyItemEntry(infoList[i].entryId);
                if (entry != null)
                {
                    PartySceneItem item = CreateItemInScene(infoList[i].entityId, (PartyItemType)entry.Type);
                    if (item != null)
                    {
                        // Detaching from the pool root puts the item at scene root, so the world
                        // position set next applies directly.
                        item.transform.SetParent(null);
                        // Server coordinates are scaled by 10000, so x = 25000 becomes 2.5 units;
                        // height is always 0.
                        item.transform.position = new Vector3(infoList[i].x / 10000f, 0f, infoList[i].z / 10000f);
                        // dir is used as degrees about the vertical axis.
                        item.transform.localRotation = Quaternion.AngleAxis(infoList[i].dir, Vector3.up);
                    }
                }
            }
        }
    }

    public PartySceneItem CreateItemInScene(int entityId, PartyItemType type)
    {
        // A type and id pair that is already live is logged and returns null, which SpawnEntity
        // skips.
        if (m_SceneItemDic.ContainsKey(type) && m_SceneItemDic[type].ContainsKey(entityId))
        {
            GlobalFunc.LogError("this type has same key :" + type.ToString() + "entity id = " + entityId);
            return null;
        }
        // The prefab slot is chosen by type: index 0 for Shell, index 1 for SandHeap.
        GameObject prefab = null;
        if (type == PartyItemType.Shell)
        {
            prefab = m_SceneItemPreb[0];
        }
        else if (type == PartyItemType.SandHeap)
        {
            prefab = m_SceneItemPreb[1];
        }
        PartySceneItem item;
        // A pooled item is reused first and removed from the list so it cannot be handed out
        // twice.
        if (m_UnActiveDic.ContainsKey(type) && m_UnActiveDic[type].Count > 0)
        {
            item = m_UnActiveDic[type][0];
            m_UnActiveDic[type].Remove(item);
        }
        else
        {
            GameObject go = Instantiate(prefab);
            item = go.GetComponent<PartySceneItem>();
        }
        // Init runs on both reused and new items, so a recycled item takes the new entity id.
        item.Init(entityId);
        // The "shell" prefix is used for every type.
        item.gameObject.name = "shell" + entityId;
        // The inner dictionary for a type is created on that type's first item.
        if (m_SceneItemDic.ContainsKey(type))
        {
            m_SceneItemDic[type].Add(entityId, item);
        }
        else
        {
            Dictionary<int, PartySceneItem> dic = new Dictionary<int, PartySceneItem>();
            dic.Add(entityId, item);
            m_SceneItemDic.Add(type, dic);
        }
        return item;
    }

    /// <summary>
    /// Moves a live item into its type's pool; an unknown type or id does nothing.
    /// </summary>
    public void UnActive(int entityId, PartyItemType type)
    {
        PartySceneItem item = null;
        if (m_SceneItemDic.ContainsKey(type) && m_SceneItemDic[type].ContainsKey(entityId))
        {
            item = m_SceneItemDic[type][entityId];
            m_SceneItemDic[type].Remove(entityId);
        }
        if (item != null)
        {
            if (m_UnActiveDic.ContainsKey(type))
            {
                m_UnActiveDic[type].Add(item);
            }
            else
            {
                List<PartySceneItem> list = new List<PartySceneItem>();
                list.Add(item);
                m_UnActiveDic.Add(type, list);
            }
            // Parking under m_UnActiveShellRoot is reversed by SpawnEntity's SetParent(null) on
            // reuse.
            item.transform.SetParent(m_UnActiveShellRoot);
        }
    }

    protected override void DoAwake()
    {
        m_BigShell.Hide();
        // The firework effect starts on only if a countdown is already running when the scene
        // wakes.
        m_FireworkEff.SetActive(PartyLogic.partyLogic.FireworlCountDownTime > 0);
    }

    protected override void DoEnable()
    {
        EventManager.AddU2UEventListener<List<SceneEntityInfo>>("Party_SceneEntitiesSpawnNtf", OnHandleSceneEntitiesSpawnNtf);
        EventManager.AddU2UEventListener<List<SceneEntityInfo>>("Party_SceneRemoveEntityNtf", OnHandleSceneRemoveEntityNtf);
        EventManager.AddU2UEventListener<PartyStarBeachStateNtf>("Party_StarBeachStateNtf", OnHandleBeachStateNtf);
        EventManager.AddL2UEventListener<PartyComponentType>("Party_CommonCloseNtf", OnHandleCommonCloseNtf);
        EventManager.AddL2UEventListener("Party_FireworkStart", new Callback(OnHandleFireworkStart));
    }

    protected override void DoDisable()
    {
        EventManager.RemoveU2UEventListener<List<SceneEntityInfo>>("Party_SceneEntitiesSpawnNtf", OnHandleSceneEntitiesSpawnNtf);
        EventManager.RemoveU2UEventListener<List<SceneEntityInfo>>("Party_SceneRemoveEntityNtf", OnHandleSceneRemoveEntityNtf);
        EventManager.RemoveU2UEventListener<PartyStarBeachStateNtf>("Party_StarBeachStateNtf", OnHandleBeachStateNtf);
        EventManager.RemoveL2UEventListener<PartyComponentType>("Party_CommonCloseNtf", OnHandleCommonCloseNtf);
        // A new Callback wrapping the same method compares equal to the one added, so removal
        // matches.
        EventManager.RemoveL2UEventListener("Party_FireworkStart", new Callback(OnHandleFireworkStart));
    }

    private void OnHandleSceneEntitiesSpawnNtf(List<SceneEntityInfo> list)
    {
        if (list != null)
        {
            SpawnEntity(list);
        }
    }

    private void OnHandleSceneRemoveEntityNtf(List<SceneEntityInfo> list)
    {
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].entityType == StaticData.EntityType.Item)
            {
                PartyItemEntry entry = PartyLogic.partyLogic.PartyData.GetPartyItemEntry(list[i].entryId);
                // Entries with Type 0 are skipped and not passed to UnActive.
                if (entry != null && entry.Type != 0)
                {
                    UnActive(list[i].entityId, (PartyItemType)entry.Type);
                }
            }
        }
    }

    private void OnHandleBeachStateNtf(PartyStarBeachStateNtf ntf)
    {
        // CountdownMs decides show or hide, but Show receives PickupCountdownMs in whole seconds
        // by integer division, so 4500 ms becomes 4.
        if (ntf.CountdownMs > 0)
        {
            m_BigShell.Show(ntf.PickupCountdownMs / 1000);
        }
        else
        {
            m_BigShell.Hide();
        }
    }

    /// <summary>
    /// Only StarBeach and Fireworks close notifications act here; other component types are
    /// ignored.
    /// </summary>
    private void OnHandleCommonCloseNtf(PartyComponentType type)
    {
        if (type == PartyComponentType.StarBeach)
        {
            m_BigShell.Hide();
        }
        if (type == PartyComponentType.Fireworks)
        {
            m_FireworkEff.SetActive(false);
        }
    }

    private void OnHandleFireworkStart()
    {
        m_FireworkEff.SetActive(true);
    }
}
