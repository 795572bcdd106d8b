/*
 * Represents a party-scene facility. In Awake it looks up its spawn data by OjbId and then the
 * facility entry that data names. The entry's InteractiveEffect flag gates toggling of
 * per-position interaction effects, and its Effect flag gates the full-activity effects. If either
 * lookup fails, m_Entry stays null and every public method does nothing.
 */
using UnityEngine;
using StaticData;
using Protocols;

public class ScenePartyObj : MonoBehaviour 
{
    [SerializeField]
    public Transform UITrans;
    /// <summary>
    /// 对应数据中ID
    /// </summary>
    [SerializeField]
    public int OjbId;
    [SerializeField]
    public Transform[] ObjTrans;
    [SerializeField]
    private GameObject[] m_InteracterEffects;
    [SerializeField]
    private GameObject[] m_FullActivityEffects;
    private SceneFacilityEntry m_Entry;
    private bool m_Full = false;
    public void StartInteract(int pos)
    {
        if (m_Entry != null && m_Entry.InteractiveEffect == 1)
        {
            if (m_InteracterEffects != null && m_InteracterEffects.Length > 0)
            {
                // The position is capped to the last effect index; with 3 effects, pos 5 lights
                // index 2.
                int tmp = Mathf.Min(pos, m_InteracterEffects.Length - 1);
                m_InteracterEffects[tmp].SetActive(true);
            }
        }
    }

    public void SetFullActivity(bool isfull)
    {
        // Unchanged state returns early; m_Full is updated even when the entry disables effects.
        if (m_Full == isfull)
            return;
        m_Full = isfull;
        if (m_Entry != null && m_Entry.Effect == 1)
        {
            if (m_FullActivityEffects != null)
            {
                for (int i = 0; i < m_FullActivityEffects.Length; ++i)
                {
                    m_FullActivityEffects[i].SetActive(isfull);
                }
            }
        }
    }

    public void CancelInteract(int pos)
    {
        if (m_Entry != null && m_Entry.InteractiveEffect == 1)
        {
            if (m_InteracterEffects != null && m_InteracterEffects.Length > 0)
            {
                // With several effects, each position turns off its own. A single shared effect
                // stays on until PartyLogic reports zero or fewer players at this facility.
                if (m_InteracterEffects.Length > 1)
                {
                    int tmp = Mathf.Min(pos, m_InteracterEffects.Length - 1);
                    m_InteracterEffects[tmp].SetActive(false);
                }
                else if (PartyLogic.partyLogic.GetFacilityPlayerCount(OjbId) <= 0)
                {
                    m_InteracterEffects[0].SetActive(false);
                }
            }
        }
    }

    void Awake()
    {
        SceneEntitySpawnEntry data = PartyLogic.partyLogic.PartyData.GetSceneObjDataById(OjbId);
        if (data != null)
        {
            SceneFacilityEntry entry = PartyLogic.partyLogic.PartyData.GetFacilityById(data.EntryId);
            if (entry != null)
            {
                m_Entry = entry;
            }
        }
    }
}
