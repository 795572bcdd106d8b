/*
 * Lists the discounted gift packages of one activity. InitUI writes the description and date range
 * once, then on every call requests the package state from the server and starts a network wait
 * keyed to the state notification. While the component is enabled, that notification reaches
 * OnHandleGiftPackageNtf. The handler reuses ActivityChestElem rows by index, instantiates more
 * from the prefab when there are more targets than rows, and refreshes each row with its target.
 */
using Protocols;
using StaticData;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityChest : ActivityDetailBase
{
    #region UI绑定成员变量
    [SerializeField]
    GameObject m_LayOutGroup = null;
    [SerializeField]
    GameObject m_ChestElemPre = null;
    [SerializeField]
    Text m_ActivityDescription = null;
    [SerializeField]
    ActivityContent m_ActivityContent = null;
    [SerializeField]
    Text m_ActivityTime = null;
    #endregion

    /// <summary>
    /// Row i always shows ntf.targets[i]; rows are never removed, and rows beyond a shorter target
    /// list are left untouched.
    /// </summary>
    List<ActivityChestElem> m_ChestElemList = new List<ActivityChestElem>();
    
    public override void InitUI()
    {
        ActivityStaticData tempActivityStaticData = ActivityLogic.Instance.GetActivityData().GetActivityStaticDataById(m_ActivityId);

        if (!m_HasInitUI)
        {
            m_HasInitUI = true;
            m_ActivityDescription.text = tempActivityStaticData.Description;
            m_ActivityTime.text = tempActivityStaticData.BeginTime + " - " + tempActivityStaticData.EndTime;
        }
        PlayerActivityDiscountGiftPackageOpenUIReq protocol = new PlayerActivityDiscountGiftPackageOpenUIReq();
        // The request carries the activity id looked up by type, not m_ActivityId.
        protocol.activityId = ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ActivityType);
        ClientNet.SendMessage(protocol);
        // The wait is keyed to the same notification protocol that OnHandleGiftPackageNtf
        // receives.
        CommonUI.Instance.NetWaitControl.StartWaiting(ProtoID.CMD_PLAYER_ACTIVITY_DiscountGiftPackage_State_Ntf);
    }

    void OnEnable()
    {
        EventManager.AddL2UEventListener<PlayerActivityDiscountGiftPackageStateNtf>("L2U_PlayerActivityDiscountGiftPackageStateNtf", OnHandleGiftPackageNtf);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<PlayerActivityDiscountGiftPackageStateNtf>("L2U_PlayerActivityDiscountGiftPackageStateNtf", OnHandleGiftPackageNtf);
    }
    void OnHandleGiftPackageNtf(PlayerActivityDiscountGiftPackageStateNtf ntf)
    {
        // A null notification or target list leaves every existing row as it was.
        if (ntf != null && ntf.targets != null)
        {
            for (int i = 0; i < ntf.targets.Count; i++)
            {
                ActivityChestElem tempElem;
                if (i < m_ChestElemList.Count)
                {
                    tempElem = m_ChestElemList[i];
                }
                else
                {
                    // E.g. with 3 rows and 5 targets, indices 3 and 4 create new rows while 0 to 2
                    // are reused.
                    GameObject go = Instantiate(m_ChestElemPre);
                    go.transform.SetParent(m_LayOutGroup.transform);
                    GlobalFunc.InitialRectTransform(go.GetComponent<RectTransform>());
                    tempElem = go.GetComponent<ActivityChestElem>();
                    m_ChestElemList.Add(tempElem);
                    // Only newly created rows receive the content view and activity id; reused
                    // rows keep the values from their creation.
                    tempElem.SetNeedFactor(m_ActivityContent, ActivityLogic.Instance.GetActivityData().GetActivityIdByType(ActivityType));
                }
                tempElem.Refresh(ntf.targets[i]);
            }
        }

    }
}
