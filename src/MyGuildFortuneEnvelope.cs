/*
 * Drives the guild red-envelope panel. ShowView refreshes the envelope list, own money and guild
 * chat, and shows the panel. When asked to open an envelope, it looks the id up in the shared
 * dance-group data and chooses the grab view or the detail view. Server notifications are
 * subscribed in OnEnable and removed in OnDisable, so they reach the panel only while it is
 * active. After an open response, a coroutine waits for the grab view's rotation to finish before
 * it redraws the detail view. The help panel is created from a prefab the first time it is needed.
 */
using System.Collections;
using System.Collections.Generic;
using Protocols;
using UnityEngine;
using UnityEngine.UI;

public class MyGuildFortuneEnvelope : MonoBehaviour {
    [SerializeField]
    private GetEnvelopeView m_GetEnvelopeView;

    [SerializeField]
    private EnvelopeDetailView m_EnvelopeDetailView;

    [SerializeField]
    private SendEnvelopeView m_SendEnvelopeView;

    [SerializeField]
    private FortuneEnvelopeView m_EnvelopeView;

    [SerializeField]
    private GuildChatControl m_GuildChatControl;

    [SerializeField]
    private GameObject m_SystemDescriptionPre;

    private SystemIntro m_SystemIntro;
    /// <summary>
    /// Creates the help panel once and parents it under this object. Its local position, anchored
    /// position and size delta are zeroed and its scale set to one, so only its anchors decide
    /// where it sits. Later reads return the cached component.
    /// </summary>
    private SystemIntro SystemIntro {
        get {
            if (m_SystemIntro == null) {
                var prefab = Instantiate(m_SystemDescriptionPre);

                prefab.transform.SetParent(transform);
                prefab.transform.localPosition = Vector3.zero;
                prefab.transform.localScale = Vector3.one;

                var rect = prefab.GetComponent<RectTransform>();
                rect.anchoredPosition3D = Vector3.zero;
                rect.sizeDelta = Vector2.zero;

                m_SystemIntro = prefab.GetComponent<SystemIntro>();
            }

            return m_SystemIntro;
        }
    }


    public void ShowView(bool isOpenEnvelope, int envelopeId) {
        m_EnvelopeView.ReFreshEnvelope();
        m_EnvelopeView.RefreshOwnMoney();
        SetViewVisible(true);
        m_GuildChatControl.Refresh();

        if (isOpenEnvelope) {
            var envelopeData = MyDanceGroupData.s_MyDanceGroupData.EnvelopeData;
            var envelopeInfo = envelopeData.GetRedEnvelopeInfoById(envelopeId);

            if (envelopeInfo != null) {
                // Expired envelopes always go to the detail view in expired mode, whatever their
                // slot state.
                if (envelopeInfo.expired) {
                    m_EnvelopeDetailView.ShowView(true, envelopeInfo);
                }
                else if (envelopeInfo.redEnvelopes != null) {
                    // The grab view is offered only when the local player has opened no slot and
                    // at least one slot is still unopened. For example, with 5 slots, 3 opened by
                    // others, this gives the grab view. If all 5 are opened, or one was opened by
                    // this player, it gives the detail view instead.
                    var isComplete = IsEnvelopeComplete(envelopeInfo.redEnvelopes);
                    var isOpenEnvelop = false;

                    for (var i = 0; i < envelopeInfo.redEnvelopes.Count; i++) {
                        if (envelopeInfo.redEnvelopes[i].openerId == GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId) {
                            isOpenEnvelop = true;
                            break;
                        }
                    }

                    if (!isOpenEnvelop && !isComplete) {
                        m_GetEnvelopeView.ShowView(envelopeInfo);
                    }
                    else {
                        m_EnvelopeDetailView.ShowView(false, envelopeInfo);
                    }
                }
                else {
                    // A known envelope that is not expired but has no slot list shows nothing and
                    // only logs.
                    GlobalFunc.LogError("have not this envelope");
                }
            }
            else {
                // An id missing from the local envelope data tells the player the envelope does
                // not exist.
                CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Activity_RedEnvelopeNotExist"),
                                                                           string.Empty),
                                                        null);
            }
        }
    }

    public void OnClickTipBtn() {
        SystemIntro.ShowView(SystemTips.GetIntroContent("Guild_Envelope"));
    }

    /// <summary>
    /// Reading the SystemIntro property here creates the help panel if it was never opened, and
    /// then hides it.
    /// </summary>
    public void OnClickCloseBtn() {
        SetViewVisible(false);
        SystemIntro.HideView();
    }

    public void SetViewVisible(bool isVisible) {
        gameObject.SetActive(isVisible);
    }

    public void OnClickSendBtn() {
        m_SendEnvelopeView.ShowView();
    }


    /// <summary>
    /// SetViewVisible(false) deactivates the object, which runs OnDisable and removes the same four
    /// listeners. Registration must stay paired with removal.
    /// </summary>
    private void OnEnable() {
        EventManager.AddL2UEventListener<EnvelopeOpType>("L2U_DanceGroup_DanceGroupRedEnvelopListNtf", ReFreshEnvelope);
        EventManager.AddL2UEventListener<int>("L2U_DanceGroup_DanceGroupOpenRedEnvelopeRsp", OnHandleOpenRedEnvelopeRsp);
        EventManager.AddL2UEventListener("L2U_DanceGroup_DanceGroupCreateRedEnvelopeRsp", OnHandleCreateRedEnvelopeRsp);
        EventManager.AddL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
    }

    private void OnDisable() {
        EventManager.RemoveL2UEventListener<EnvelopeOpType>("L2U_DanceGroup_DanceGroupRedEnvelopListNtf", ReFreshEnvelope);
        EventManager.RemoveL2UEventListener<int>("L2U_DanceGroup_DanceGroupOpenRedEnvelopeRsp", OnHandleOpenRedEnvelopeRsp);
        EventManager.RemoveL2UEventListener("L2U_DanceGroup_DanceGroupCreateRedEnvelopeRsp", OnHandleCreateRedEnvelopeRsp);
        EventManager.RemoveL2UEventListener("L2U_RefreshOwnMoney", RefreshOwnMoney);
    }


    /// <summary>
    /// The operation type is ignored. The list is always redrawn, and the detail view only while it
    /// is open, using the envelope id it already holds.
    /// </summary>
    private void ReFreshEnvelope(EnvelopeOpType type) {
        m_EnvelopeView.ReFreshEnvelope();

        if (m_EnvelopeDetailView.gameObject.activeSelf) {
            ReFreshDetailView(m_EnvelopeDetailView.EnvelopeId);
        }
    }

    private void RefreshOwnMoney() {
        m_EnvelopeView.RefreshOwnMoney();
    }

    private void ReFreshDetailView(int envelopeId) {
        var envelopeData = MyDanceGroupData.s_MyDanceGroupData.EnvelopeData;
        var envelopeInfo = envelopeData.GetRedEnvelopeInfoById(envelopeId);

        if (envelopeInfo != null) {
            // Unlike ShowView, a redraw always goes to the detail view, with the expired flag
            // passed straight through.
            m_EnvelopeDetailView.ShowView(envelopeInfo.expired, envelopeInfo);
        }
        else {
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Activity_RedEnvelopeNotExist"), 
                                                                       string.Empty),
                                                    null);
        }
    }


    private void OnHandleOpenRedEnvelopeRsp(int envelopeId) {
        StartCoroutine(WaiteGetEnvelopeRotate(envelopeId));
    }

    private void OnHandleCreateRedEnvelopeRsp() {
        
    }


    /// <summary>
    /// Polls once per frame. Because Unity stops a MonoBehaviour's coroutines when its object is
    /// deactivated, closing the panel during the rotation drops the pending redraw.
    /// </summary>
    private IEnumerator WaiteGetEnvelopeRotate(int envelopeId) {
        while (!m_GetEnvelopeView.IsRotateFinish) {
            yield return null;
        }

        ReFreshDetailView(envelopeId);
    }

    /// <summary>
    /// A null or empty list counts as complete. Otherwise any slot whose openerId is zero or
    /// negative counts as unopened. For example, opener ids {12, 0, 7} give false.
    /// </summary>
    private bool IsEnvelopeComplete(List<RedEnvelopeState> list) {
        if (list == null || list.Count == 0) {
            return true;
        }

        for (var i = 0; i < list.Count; i++) {
            if (list[i].openerId <= 0) {
                return false;
            }
        }

        return true;
    }
}
