/*
 * Manages the party scene radar: one UIPartyObj overlay per object of PartyScene.Current, the open
 * and close buttons, and the cancel-interaction button. InitRadars builds the overlays once and
 * then shows them. Event listeners refresh icons and facility values when interactions start, end
 * or change activity, and they show or hide the cancel button. While the main player is alone on a
 * facility that allows more than one user, Update pushes an invite tip every 30 seconds.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 派对游戏雷达大管理类
/// </summary>
public class RadarsManager : MonoBehaviour
{
    [SerializeField]
    private Button[] m_RadarBtns;

    [SerializeField]
    private GameObject m_UIObjPreb;

    [SerializeField]
    private GameObject m_CancelInteractiveBtn;

    [SerializeField]
    private Transform m_UIobjRoot;

    /// <summary>
    /// Starts true, but InitRadars applies the visible state anyway through its force flag.
    /// </summary>
    private bool m_RadarState = true;

    private bool m_Init = false;

    /// <summary>
    /// One overlay per scene object, keyed by OjbId; maps the main player's m_InteractiveObjId back
    /// to its overlay.
    /// </summary>
    private Dictionary<int, UIPartyObj> m_UIPartyObjDic = new Dictionary<int, UIPartyObj>();

    /// <summary>
    /// 收起按钮
    /// </summary>
    public void OnClickClose()
    {
        SetRadarState(false);
    }

    /// <summary>
    /// 打开按钮
    /// </summary>
    public void OnClickOpen()
    {
        SetRadarState(true);
    }

    /// <summary>
    /// 取消交互按钮
    /// </summary>
    public void OnClickCancelInteractiveBtn()
    {
        // If the occupied facility has not reached full activity and can still gain some, the
        // player confirms first, and the message shows the time to full and the activity gain.
        // Otherwise, or when no overlay exists for the object, the stand-up request is sent
        // directly.
        PartyPlayerInfor playerInfo = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (playerInfo != null && m_UIPartyObjDic.ContainsKey(playerInfo.m_InteractiveObjId))
        {
            UIPartyObj uiParty = m_UIPartyObjDic[playerInfo.m_InteractiveObjId];
            if (!uiParty.IsFullActivity() && uiParty.CanAddActivity())
            {
                string showTimeStr;
                int curTime = uiParty.GetReachFullTime();
                showTimeStr = curTime.ToString();
                string[] paramList = new string[] { showTimeStr, uiParty.FacilityEntry.FacilityActivityAdd.ToString()};
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(
                    new TipsBoxContent(SystemTips.GetTipsContent("Party_WhetherCancelInteractive", paramList)),
                    () =>
                    {
                        // Standing up is a Seat command with iArg 0 aimed at the object; without
                        // player info, targetId keeps its default.
                        PlayerInteractionReq req = new PlayerInteractionReq();
                        req.cmd = EInteractionCmd.Seat;
                        req.iArg = 0;
                        if (playerInfo != null)
                        {
                            req.targetId = (ulong)playerInfo.m_InteractiveObjId;
                        }
                        ClientNet.SendMessage(req);
                    });
                return;
            }
        }
        PlayerInteractionReq standUpReq = new PlayerInteractionReq();
        standUpReq.cmd = EInteractionCmd.Seat;
        standUpReq.iArg = 0;
        if (playerInfo != null)
        {
            standUpReq.targetId = (ulong)playerInfo.m_InteractiveObjId;
        }
        ClientNet.SendMessage(standUpReq);
    }

    private bool m_bCountDonwInvite;

    /// <summary>
    /// Write-only switch for the invite countdown; the timer resets only when the value changes, so
    /// setting true again keeps counting.
    /// </summary>
    private bool bCountDonwInvite
    {
        set
        {
            if (m_bCountDonwInvite != value)
            {
                m_bCountDonwInvite = value;
                m_InviteCountDownTime = 0;
            }
        }
    } 
    /// <summary>
    /// 初始化雷达
    /// </summary>
    public void InitRadars()
    {
        // Overlays are built only once; later calls just show the radar again.
        if (!m_Init)
        {
            HideCancelBtn();
            List<ScenePartyObj> objList = PartyScene.Current.PartyObjList;
            for (int i = 0; i < objList.Count; ++i)
            {
                StaticData.SceneEntitySpawnEntry spawnEntry = PartyLogic.partyLogic.PartyData.GetSceneObjDataById(objList[i].OjbId);
                if (spawnEntry != null)
                {
                    GameObject uiObj = Instantiate(m_UIObjPreb);
                    uiObj.transform.SetParent(objList[i].UITrans);
                    RectTransform trans = uiObj.GetComponent<RectTransform>();
                    if (trans != null)
                    {
                        // The UI prefab sits under a world-space anchor, so it is scaled to 0.0025
                        // and placed exactly on the anchor.
                        Vector3 scale = new Vector3(0.0025f, 0.0025f, 0.0025f);
                        trans.localScale = scale;
                        trans.localPosition = Vector3.zero;
                        trans.localRotation = Quaternion.identity;
                    }
                    UIPartyObj uiPartyObj = uiObj.GetComponent<UIPartyObj>();
                   
                    StaticData.SceneFacilityEntry facility = PartyLogic.partyLogic.PartyData.GetFacilityById(spawnEntry.EntryId);
                    if (facility != null)
                    {
                        uiPartyObj.Init(objList[i].OjbId,facility, OnClickCancelInteractiveBtn);                          
                    }
                    else
                    {
                        GlobalFunc.LogError("SceneFacilityEntry is not exsit id = " + spawnEntry.EntryId);
                    }
                    // The overlay is registered even when the facility config is missing, so it
                    // still follows visibility toggles without having been initialised.
                    m_UIPartyObjDic.Add(objList[i].OjbId, uiPartyObj);
                    uiPartyObj.Active(false);
                }
            }
            m_Init = true;
        }
        SetRadarState(true, true);
    }

    /// <summary>
    /// Index 0 is the open button, shown while the radar is hidden, and index 1 is the close
    /// button; without force, a call with the current state does nothing.
    /// </summary>
    private void SetRadarState(bool state, bool force = false)
    {
        if (force || m_RadarState != state)
        {
            m_RadarState = state;
            m_RadarBtns[0].gameObject.SetActive(!m_RadarState);
            m_RadarBtns[1].gameObject.SetActive(m_RadarState);
            SetRadarVisible(m_RadarState);
        }
    }
   
    private void HideCancelBtn()
    {
        m_CancelInteractiveBtn.SetActive(false);
    }

    private void ShowCancelBtn()
    {
        m_CancelInteractiveBtn.SetActive(true);
    }

    private void SetRadarVisible(bool visible)
    {
        foreach (var uiParty in m_UIPartyObjDic)
        {
            uiParty.Value.Active(visible);
        }
    }

    private void OnEnable()
    {
        EventManager.AddL2UEventListener<ulong, int>("Party_Start", RereshUIObj);
        EventManager.AddL2UEventListener<ulong, int>("Party_Cancel", RereshUIObj);
        EventManager.AddL2UEventListener("Party_ShowCancelInteractiveBtn", ShowCancelBtn);
        EventManager.AddL2UEventListener("Party_HideCancelInteractiveBtn", HideCancelBtn);
        EventManager.AddL2UEventListener("Party_FacilitiesActivityChange", RefreshFacilitiesActivity);
        EventManager.AddU2UEventListener<int>("Party_InterativeOtherPos", OnHandleInteractiveOther);
    }

    private void OnDisable()
    {
        EventManager.RemoveL2UEventListener<ulong, int>("Party_Start", RereshUIObj);
        EventManager.RemoveL2UEventListener<ulong, int>("Party_Cancel", RereshUIObj);
        EventManager.RemoveL2UEventListener("Party_ShowCancelInteractiveBtn", ShowCancelBtn);
        EventManager.RemoveL2UEventListener("Party_HideCancelInteractiveBtn", HideCancelBtn);
        EventManager.RemoveL2UEventListener("Party_FacilitiesActivityChange", RefreshFacilitiesActivity);
        EventManager.RemoveU2UEventListener<int>("Party_InterativeOtherPos", OnHandleInteractiveOther);
    }

    /// <summary>
    /// After refreshing the affected object's icon, decides whether the invite countdown runs. It
    /// runs while the main player's facility takes more than one user and only one player is on it.
    /// Example: with MaxUsePlayerNum 2 and one player, counting starts; once a second player joins,
    /// the count is 2 and the timer stops and resets.
    /// </summary>
    private void RereshUIObj(ulong playerId, int objId)
    {
        UIPartyObj uiParty;
        if (m_UIPartyObjDic.TryGetValue(objId, out uiParty) && uiParty != null)
        {
            uiParty.SetIconState();
        }
        PartyPlayerInfor playerInfo = PartyLogic.partyLogic.GetPlayerInfoById(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId);
        if (playerInfo == null)
        {
            return;
        }

        if (playerInfo.m_InteractiveObjId <= 0)
        {
            bCountDonwInvite = false;
        }
        else
        {
            if (m_UIPartyObjDic.ContainsKey(playerInfo.m_InteractiveObjId) 
                && m_UIPartyObjDic[playerInfo.m_InteractiveObjId].FacilityEntry.MaxUsePlayerNum > 1
                && PartyLogic.partyLogic.GetFacilityPlayerCount(playerInfo.m_InteractiveObjId) == 1
                )
            {
                bCountDonwInvite = true;
            }
            else
            {
                bCountDonwInvite = false;
            }
        }
    }

    private void RefreshFacilitiesActivity()
    {
        foreach (var uiParty in m_UIPartyObjDic)
        {
            uiParty.Value.SetFacilityValue();
            uiParty.Value.SetIconState();
        }
    }

    /// <summary>
    /// 玩家处理互动
    /// </summary>
    /// <param name="targetId"></param>
    private void OnHandleInteractiveOther(int targetId)
    {
        // Target ids with no overlay are ignored.
        if (m_UIPartyObjDic.ContainsKey(targetId))
        {
            m_UIPartyObjDic[targetId].SendInteractMes();
        }
    }

    private float m_InviteCountDownTime = 0f;

    /// <summary>
    /// While counting, adds frame time and pushes the invite tip whenever 30 seconds have passed,
    /// then restarts from zero.
    /// </summary>
    void Update()
    {
        if (m_bCountDonwInvite)
        {
            m_InviteCountDownTime += Time.deltaTime;
            if (m_InviteCountDownTime >= 30)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("Party_InviteOtherPlayer"));
                m_InviteCountDownTime = 0;
            }
        }
    }
}
