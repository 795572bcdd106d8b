/*
 * Lets the player pick one mood from a toggle group and sign in with it. SetViewVisible(true)
 * creates or reuses one MoodItem per mood record in static data and clears the toggles. The
 * confirm handler sends a SignInReq and keeps a SetSignInMoodReq for the chosen mood. When the
 * sign-in response event reports success, the stored mood request is sent, so the two requests
 * always go out in that order. The board hides itself after any sign-in response.
 */
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MoodBoard : MonoBehaviour
{
    [SerializeField]
    private ToggleGroup m_ToggleGroup = null;
    [SerializeField]
    private Button m_ConfirmBtn = null;
    [SerializeField]
    private MoodItem m_MoodItemPrefab = null;
    [SerializeField]
    private RectTransform m_MoodItemContainer = null;
    [SerializeField]
    private RectTransform m_MoodItemContainerMask = null;

    /// <summary>
    /// Built in OnClickConfirmBtn and sent only from HandleSignInRsp after a successful sign-in; it
    /// holds the month and mood id taken at confirm time.
    /// </summary>
    private SetSignInMoodReq m_SetSignInMoodReq = null;
    /// <summary>
    /// Count of mood records, refreshed by each CheckCreateMoodItem; items at this index and above
    /// are hidden.
    /// </summary>
    private int MoodNum;
    private List<MoodItem> m_MoodItems = new List<MoodItem>();


    void OnEnable()
    {
        // The listener exists only while the board is active, so a sign-in response that arrives
        // while it is hidden does not send the mood request.
        EventManager.AddL2UEventListener<Protocols.Error.ErrorID>("L2U_SignIn_SignInRsp", HandleSignInRsp);
    }

    void OnDisable()
    {
        EventManager.RemoveL2UEventListener<Protocols.Error.ErrorID>("L2U_SignIn_SignInRsp", HandleSignInRsp);
    }
    public RectTransform ConfirmBtn
    {
        get
        {
            return m_ConfirmBtn.GetComponent<RectTransform>();
        }
    }
    public RectTransform MoodItemContainerMask
    {
        get
        {
            return m_MoodItemContainerMask;
        }
    }
    /// <summary>
    /// 确定
    /// </summary>
    public void OnClickConfirmBtn()
    {
        // The first toggle found on is used; its index i is reported as the choice and its MoodId
        // goes into the mood request.
        for (int i = 0; i < m_MoodItems.Count; ++i)
        {
            if (m_MoodItems[i].Toggle.isOn)
            {
                // Both keys must be absent and are then set together, so reports 8 and 9 go out as
                // a pair at most once per role on this device.
                if (SystemOnOffData.IsOn(SystemOnOffType.PlayerBehaviour)
                    && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SelectMood")
                    && !PlayerPrefs.HasKey(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Signin")
                    )
                {
                    PlayerBehaviourReportReq req = new PlayerBehaviourReportReq();
                    req.behaviourId = 8;
                    req.param1 = i;
                    req.param2 = SignInLogic.signInLogic.m_IsLongClick ? 1 : 0;
                    GlobalFunc.SendPlayerBehavious(req);

                    PlayerBehaviourReportReq req2 = new PlayerBehaviourReportReq();
                    req2.behaviourId = 9;
                    GlobalFunc.SendPlayerBehavious(req2);

                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "SelectMood", 8);
                    PlayerPrefs.SetInt(GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId + "Signin", 9);
                }

                SignInReq signInReq = new SignInReq();
                signInReq.istoday = SignInData.Instance.IsToday;
                m_SetSignInMoodReq = new SetSignInMoodReq();
                m_SetSignInMoodReq.month = SignInData.Instance.Month;
                m_SetSignInMoodReq.moodId = m_MoodItems[i].MoodId;
                ClientNet.SendMessage(signInReq);
                // Waits only for the sign-in response; the mood request is sent later from
                // HandleSignInRsp.
                CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SIGNIN_SIGN_IN_RSP }, true);
                return;
            }
            // Reached only if no toggle was on, because a selected one returns. The tip appears on
            // the last item, and an empty list shows no tip.
            if (i == m_MoodItems.Count-1 && !m_MoodItems[i].Toggle.isOn)
            {
                CommonUI.Instance.BubbleTips.Push(SystemTips.GetTipsContent("SignIn_SetMood"), false);
            }
        }
    }

    public void OnClickCloseBtn()
    {
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        if (visible)
        {
            CheckCreateMoodItem();
            m_ToggleGroup.SetAllTogglesOff();
            // For today's sign-in, confirm is allowed only if no mood is set yet (MoodId 0); when
            // IsToday is false it is always allowed.
            if (SignInData.Instance.IsToday)
            {
                m_ConfirmBtn.interactable = SignInData.Instance.MoodId == 0;
            }
            else
            {
                m_ConfirmBtn.interactable = true;
            }
            if (SignInData.Instance.MoodId == 0)
            {
                for (int i = 0; i < MoodNum; ++i)
                {
                    m_MoodItems[i].Toggle.isOn = false;
                }
            }
        }
        gameObject.SetActive(visible);
    }

    private void CheckCreateMoodItem()
    {
        int createdCount = m_MoodItems.Count;

        // Item i shows the record with id i + 1. For example, with 5 records, items 0 to 4 show
        // ids 1 to 5.
        MoodNum = StaticData.StaticDataVisitor.Instance.GetCount(typeof(StaticData.SignInMoodStaticData));

        // Items are only ever added. With 6 items already created and MoodNum 4, this loop adds
        // none and the next one hides items 4 and 5.
        for (int i = createdCount; i < MoodNum; ++i)
        {
            GameObject item = Instantiate(m_MoodItemPrefab.gameObject);
            item.transform.SetParent(m_MoodItemContainer);
            item.transform.localPosition = Vector3.zero;
            item.transform.localScale = Vector3.one;
            MoodItem moodItem = item.GetComponent<MoodItem>();
            // Each item reports its toggle changes to OnMoodItemChecked, and sharing the group
            // keeps at most one toggle on.
            moodItem.OnValueChangeAction = OnMoodItemChecked;
            moodItem.ToggleGroup = m_ToggleGroup;
            m_MoodItems.Add(moodItem);
        }

        for (int i = m_MoodItems.Count - 1; i >= MoodNum; --i)
        {
            m_MoodItems[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < MoodNum; ++i)
        {
            m_MoodItems[i].RefreshUI(StaticData.StaticDataVisitor.Instance.GetDataById<StaticData.SignInMoodStaticData>(i + 1));
            m_MoodItems[i].gameObject.SetActive(true);
        }
    }

    private void OnMoodItemChecked(bool isChecked)
    {
        if (isChecked)
        {
            // Checking any mood advances the guide to its confirm step; unchecking does nothing.
            GuideData.Instance.Trigger(EGuideStep.SignIn_ConfirmSignIn);
        }
    }

    void HandleSignInRsp(Protocols.Error.ErrorID error)
    {
        // On failure the mood request is dropped. Either way the board hides, which also removes
        // this listener through OnDisable.
        if (error == Protocols.Error.ErrorID.Succeed)
        {
            ClientNet.SendMessage(m_SetSignInMoodReq);
            CommonUI.Instance.NetWaitControl.StartWaiting(new ProtoID[] { ProtoID.CMD_SIGNIN_SET_SIGN_IN_MOOD_RSP }, true);
        }
        SetViewVisible(false);
    }
}
