/*
 * Places party players in the scene and seats them on its interactive objects. Awake makes this
 * instance the static Current and indexes the serialized ScenePartyObj list by OjbId. OnEnable and
 * OnDisable add and remove listeners for Party_Start and Party_Cancel. Their handlers start
 * coroutines that wait for PartyLogic to finish creating the room before they act. Starting an
 * interaction parents the player under one of the object's anchors and plays the facility
 * animation, then HandlInteractive tells the object which seat is taken; cancelling unparents the
 * player, stops the behavior and frees the seat.
 */
using Protocols;
using StaticData;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PartyScene : MonoBehaviour
{
    [SerializeField]
    private List<ScenePartyObj> m_PartyObjList;

    [SerializeField]
    private CNpcInfo m_NpcInfo;

    public CNpcInfo NpcInfo
    {
        get
        {
            return m_NpcInfo;
        }
    }

    public List<ScenePartyObj> PartyObjList
    {
        get
        {
            return m_PartyObjList;
        }
    }

    /// <summary>
    /// Awake sets this to the most recently awakened instance, so with several PartyScene objects
    /// the last one wins.
    /// </summary>
    private static PartyScene s_Current;

    public static PartyScene Current
    {
        get
        {
            return s_Current;
        }
    }


    // Use this for initialization
    private void Awake()
    {
        s_Current = this;
       
        // Keys each object by OjbId so GetSceneObjById is a single lookup; two entries with the
        // same OjbId make Dictionary.Add throw here, and a null or empty list leaves the map
        // empty.
        if (null != m_PartyObjList && m_PartyObjList.Count > 0)
        {
            for (int i = 0; i < m_PartyObjList.Count; ++i)
            {
                m_ObjDic.Add(m_PartyObjList[i].OjbId, m_PartyObjList[i]);
            }
        }
        // The subclass hook runs after the map is filled, so overrides can already resolve objects
        // by id.
        DoAwake();       
    }

    private void OnEnable()
    {
        // Listeners are added on each enable and removed in OnDisable, so a disabled scene ignores
        // start and cancel events.
        EventManager.AddU2UEventListener<ulong, int>("Party_Start", Interactive);
        EventManager.AddU2UEventListener<ulong, int>("Party_Cancel", CancelInteractive);
        DoEnable();
    }

    private void OnDisable()
    {
        EventManager.RemoveU2UEventListener<ulong, int>("Party_Start", Interactive);
        EventManager.RemoveU2UEventListener<ulong, int>("Party_Cancel", CancelInteractive);
        DoDisable();
    }
    /// <summary>
    /// 记录场景节目的ID
    /// </summary>
    private Dictionary<int, ScenePartyObj> m_ObjDic = new Dictionary<int, ScenePartyObj>();

    public ScenePartyObj GetSceneObjById(int id)
    {
        if (m_ObjDic.ContainsKey(id))
        {
            return m_ObjDic[id];
        }
        return null;
    }

    public IEnumerator HandlePlayerEnterSyc(PartyPlayerInfor player, bool isNewPlayerEnter)
    {
        // New players and the local main role start at the fixed point (1,0,1) with identity
        // rotation; other players are restored from the server-sent position, with fOrient used as
        // a yaw in degrees around Y.
        if (isNewPlayerEnter || player.m_GamePlayer.IsMainRole)
        {
            player.m_GamePlayer.transform.position = new Vector3(1f, 0f, 1f);
            player.m_GamePlayer.transform.rotation = Quaternion.identity;
        }
        else
        {
            player.m_GamePlayer.transform.position = new Vector3(player.fPosX, player.fPosY, player.fPosZ);
            player.m_GamePlayer.transform.rotation = Quaternion.Euler(new Vector3(0f, player.fOrient, 0f));
        }

        if (player.m_GamePlayer.RoleAni != null)
        {
            player.m_GamePlayer.RoleAni.AddMovingScript(false);
        }
        else
        {
            GlobalFunc.LogError("NewPlayerEnter  the player's roleAni is not exist");
        }
        // Waits one frame after the transform and moving script are set up before re-seating the
        // player.
        yield return null;

        // A positive m_InteractiveObjId means the player is already mid-interaction; passing true
        // makes StartInteractive jump to the last animation state instead of replaying it.
        if (player.m_InteractiveObjId > 0)
        {
            StartInteractive(player.m_RoleId, player.m_InteractiveObjId, true);
        }
    }

    /// <summary>
    /// 角色交互
    /// </summary>
    /// <param name="playerId"></param>
    public void Interactive(ulong playerId, int sceneObjId)
    {
        StartCoroutine(InteractiveAsy(playerId, sceneObjId));
    }

    /// <summary>
    /// Polls once per frame while PartyLogic is still creating the room, and only then looks up the
    /// player.
    /// </summary>
    IEnumerator InteractiveAsy(ulong playerId, int sceneObjId)
    {
        while (PartyLogic.partyLogic.IsCreatingRoom)
        {
            yield return null;
        }
        StartInteractive(playerId, sceneObjId);
    }

    public void StartInteractive(ulong playerId, int sceneObjId, bool isInteractiving = false)
    {
        PartyPlayerInfor info = PartyLogic.partyLogic.GetPlayerInfoById(playerId);
        if (info == null)
        {
            return;
        }
       
        ScenePartyObj sceneObj = GetSceneObjById(sceneObjId);

        if (null == sceneObj)
        {
            return;
        }
        // m_InteractivePosition is 1-based; it is shifted to 0-based and clamped into the anchor
        // array. Example: position 3 on an object with 2 anchors gives Clamp(2,0,1)=1, and
        // position 0 gives 0. The array needs at least one anchor.
        int index = Mathf.Clamp(info.m_InteractivePosition - 1, 0, sceneObj.ObjTrans.Length - 1);
        // Parenting under the anchor with zero local offset makes the player follow the object,
        // and clearing movementDirection stops the motor from continuing the previous walk.
        info.m_GamePlayer.transform.SetParent(sceneObj.ObjTrans[index]);
        info.m_GamePlayer.transform.localPosition = Vector3.zero;
        info.m_GamePlayer.transform.localRotation = Quaternion.identity;
        info.m_GamePlayer.MovementMotor.movementDirection = Vector3.zero;  
        // The animation comes from the facility config, reached through the spawn entry's EntryId.
        // If either lookup or the AnimatorMoveController is missing, the player stays parented but
        // no animation plays and no seat is reported.
        StaticData.SceneEntitySpawnEntry spawnEntry = PartyLogic.partyLogic.PartyData.GetSceneObjDataById(sceneObj.OjbId);
        if (spawnEntry != null)
        {
            StaticData.SceneFacilityEntry facility = PartyLogic.partyLogic.PartyData.GetFacilityById(spawnEntry.EntryId);
            if (facility != null)
            {
                AnimatorMoveController moveController = info.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
                if (moveController != null)
                {
                    // When restoring an existing interaction, the final behavior state plays and
                    // the seat is reported at once; a fresh interaction reports the seat only
                    // through the PlayBehavior callback.
                    if (isInteractiving)
                    {
                        moveController.PlayTheLastBehavior(facility.Animation);
                        HandlInteractive(info.m_RoleId);
                    }
                    else
                    {
                        moveController.PlayBehavior(facility.Animation, false, HandlInteractive);                      
                    }           
                }   
            }
        }
        else
        {
            GlobalFunc.LogError("spawnEntry is null id = " + sceneObj.OjbId);
        }
    }

    /// <summary>
    /// 交互打断
    /// </summary>
    /// <param name="playerId"></param>
    public void CancelInteractive(ulong playerId, int objId)
    {
        StartCoroutine(CancelInteractiveAsy(playerId, objId));
    }

    IEnumerator CancelInteractiveAsy(ulong playerId, int objId)
    {
        // Uses the same wait as InteractiveAsy, so a cancel is not handled while room creation is
        // still running.
        while (PartyLogic.partyLogic.IsCreatingRoom)
        {
            yield return null;
        }
        PartyPlayerInfor info = PartyLogic.partyLogic.GetPlayerInfoById(playerId);
        if (info == null)
        {
            yield break;
        }
        
        // SetParent(null) keeps the current world position, so the player is released where it
        // sat.
        info.m_GamePlayer.transform.SetParent(null);
        AnimatorMoveController moveController = info.m_GamePlayer.gameObject.GetComponent<AnimatorMoveController>();
        if (moveController != null)
        {
            moveController.StopBehavior();
            // The seat is freed and the button hidden only when the player has an
            // AnimatorMoveController.
            HandleCancelInteractive(playerId, objId);
        }        
    }

    protected void HandlInteractive(ulong playerId)
    {
        // Only the local main player is offered the cancel-interaction button.
        if (playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            EventManager.BroadcastU2UEvent("Party_ShowCancelInteractiveBtn");
        }
        PartyPlayerInfor info = PartyLogic.partyLogic.GetPlayerInfoById(playerId);
        if (info != null)
        {
            ScenePartyObj sceneObj = GetSceneObjById(info.m_InteractiveObjId);
            if (null != sceneObj)
            {
                // Uses the same 0-based seat index as StartInteractive, but unclamped, on the
                // object recorded in the player's info.
                sceneObj.StartInteract(info.m_InteractivePosition - 1);
            }  
        }
    }

    protected void HandleCancelInteractive(ulong playerId, int objId)
    {
        if (playerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId)
        {
            EventManager.BroadcastU2UEvent("Party_HideCancelInteractiveBtn");
        }
        PartyPlayerInfor info = PartyLogic.partyLogic.GetPlayerInfoById(playerId);
        if (info != null)
        {
            // Resolves the object from the event's objId rather than from the player's record.
            ScenePartyObj sceneObj = GetSceneObjById(objId);
            if (sceneObj != null)
            {
                sceneObj.CancelInteract(info.m_InteractivePosition - 1);
            }
        }
    }

    /// <summary>
    /// Empty lifecycle hooks for subclasses, called at the end of Awake, OnEnable and OnDisable.
    /// </summary>
    protected virtual void DoAwake()
    { }

    protected virtual void DoEnable()
    {}

    protected virtual void DoDisable()
    { }
}
