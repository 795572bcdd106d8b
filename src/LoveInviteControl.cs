/*
 * Keeps one InviteView alive across scenes and decides when to show it. Other code queues work by
 * setting PlayerLoveGreetingNtfCache, m_OtherPlayerInviteDateNtfCache or m_ShowDateSuccess, and
 * Update drains these each frame unless the player is in the dance scene or there is no main
 * player. Every Show method makes the view root visible and registers the canvas with the personal
 * board, then puts the InviteView into its mode; HideBeInvitedView hides the root, unregisters the
 * canvas and marks an open greeting as finished.
 */
using Protocols;
using UnityEngine;

public class LoveInviteControl : MonoBehaviour
{
    [SerializeField] private GameObject m_ObjView;

    [SerializeField] private GameObject m_InviteViewPrefab;

    [SerializeField] private Transform m_Parent;

    [SerializeField] private Canvas m_Canvas;

    private bool m_Showing = false;
    private InviteView m_InviteView = null;

    /// <summary>
    /// True while a greeting popup is open; m_GreetShowed becomes true once Update or
    /// HideBeInvitedView treats the greeting as already shown.
    /// </summary>
    private bool m_GreetShowing = false;
    private bool m_GreetShowed = false;

    PlayerLoveGreetingNtf m_PlayerLoveGreetingNtfCache;

    public PlayerLoveGreetingNtf PlayerLoveGreetingNtfCache
    {
        // Storing a new greeting clears both flags so Update treats it as not yet shown.
        set
        {
            m_PlayerLoveGreetingNtfCache = value;
            m_GreetShowed = false;
            m_GreetShowing = false;
        }
    }

    public OtherPlayerInviteDateNtf m_OtherPlayerInviteDateNtfCache = null;

    public bool m_ShowDateSuccess = false;

    /// <summary>
    /// Instantiates the prefab on first use under m_Parent with zero position, unit scale and zero
    /// sizeDelta; later calls reuse that instance.
    /// </summary>
    private InviteView InviteView()
    {
        if (m_InviteView == null)
        {
            GameObject obj = GameObject.Instantiate(m_InviteViewPrefab.gameObject);
            m_InviteView = obj.GetComponent<InviteView>();
            RectTransform rect = m_InviteView.gameObject.GetComponent<RectTransform>();
            rect.SetParent(m_Parent);
            rect.localPosition = Vector3.zero;
            rect.localScale = Vector3.one;
            rect.sizeDelta = Vector2.zero;
        }

        return m_InviteView;
    }

    /// <summary>
    /// DontDestroyOnLoad keeps the controller across scene loads; the view starts hidden and the
    /// canvas is bound to the UI camera.
    /// </summary>
    private void Awake()
    {
        DontDestroyOnLoad(this);
        m_Showing = false;
        SetViewVisible(false);
        m_Canvas.worldCamera = UIManager.GetUICamera();
    }

    private void Update()
    {
        if (!CanShowView())
        {
            return;
        }

        if (GamePlayer.MainPlayer == null)
        {
            return;
        }

        // A greeting addressed to this player opens the popup once; a non-broadcast one is cleared
        // straight away. A broadcast one stays cached: on the next frame the else branch marks it
        // shown, and it is pushed as an announcement and cleared. A broadcast meant for someone
        // else skips the popup and is announced the same frame.
        if (m_PlayerLoveGreetingNtfCache != null)
        {
            if (!m_GreetShowing && !m_GreetShowed &&
                GamePlayer.MainPlayer.PlayerAttr.AttrData.RoleId == m_PlayerLoveGreetingNtfCache.recvRoleId)
            {
                m_GreetShowing = true;
                ShowBeGreetingView(m_PlayerLoveGreetingNtfCache);

                if (!m_PlayerLoveGreetingNtfCache.IsBroadcast)
                {
                    m_PlayerLoveGreetingNtfCache = null;
                }
            }
            else
            {
                m_GreetShowed = true;
            }

            if (m_GreetShowed && m_PlayerLoveGreetingNtfCache.IsBroadcast)
            {
                // Each name is wrapped in one color tag for male senders or receivers and another
                // for everyone else.
                string sendName = m_PlayerLoveGreetingNtfCache.senderSex != ESex.Male
                    ? "<color=#f7f227>" + m_PlayerLoveGreetingNtfCache.senderName + "</color>"
                    : "<color=#27FFF7>" + m_PlayerLoveGreetingNtfCache.senderName + "</color>";
                string recvName = m_PlayerLoveGreetingNtfCache.recvSex != ESex.Male
                    ? "<color=#f7f227>" + m_PlayerLoveGreetingNtfCache.recvName + "</color>"
                    : "<color=#27FFF7>" + m_PlayerLoveGreetingNtfCache.recvName + "</color>";
                CommonUI.Instance.LoveTipsControl.Push(EAnnounceType.Normal,
                    SystemTips.GetTipsContent("Couple_BroadcastGreetingPrefix",
                        sendName, recvName, m_PlayerLoveGreetingNtfCache.word), sendName, recvName);
                m_PlayerLoveGreetingNtfCache = null;
            }
        }

        // Shown unless the player has no couple and has turned the invite box off; cleared in both
        // cases so each notification is handled once.
        if (m_OtherPlayerInviteDateNtfCache != null)
        {
            bool hasCouple = CoupleDateLogic.Instance.HasCouple();
            if (!hasCouple && !ActivityLogic.Instance.GetActivityData().ShowLoverDateInviteBox)
            {
                //忽略邀请
            }
            else
            {
                ShowBeInvitedView(m_OtherPlayerInviteDateNtfCache);
            }

            m_OtherPlayerInviteDateNtfCache = null;
        }

        // One-shot flag, reset right after the success view is shown.
        if (m_ShowDateSuccess)
        {
            ShowDateSuccessView();
            m_ShowDateSuccess = false;
        }
    }

    public void ShowInvitedView(ulong roleId)
    {
        SetViewVisible(true);
        InviteView().Invite(roleId);
    }

    private void ShowBeInvitedView(OtherPlayerInviteDateNtf ntf)
    {
        SetViewVisible(true);
        InviteView().BeInvited(ntf);
    }

    private void ShowDateSuccessView()
    {
        SetViewVisible(true);
        InviteView().DateSuccess();
    }

    public void ShowGreetingView()
    {
        SetViewVisible(true);
        InviteView().Greeting();
    }

    private void ShowBeGreetingView(PlayerLoveGreetingNtf ntf)
    {
        SetViewVisible(true);
        InviteView().BeGreeting(ntf);
    }

    /// <summary>
    /// Closing while a greeting is open marks it as shown, so Update does not reopen the same
    /// greeting.
    /// </summary>
    public void HideBeInvitedView()
    {
        if (m_GreetShowing)
        {
            m_GreetShowing = false;
            m_GreetShowed = true;
        }

        SetViewVisible(false);
    }

    /// <summary>
    /// Canvas registration with the personal board follows visibility, which lets the board attach
    /// beside this view only while it is shown.
    /// </summary>
    private void SetViewVisible(bool visible)
    {
        m_ObjView.SetActive(visible);

        if (visible)
        {
            CommonUI.Instance.PersonalBoard.RegisterAttach(m_Canvas.transform);
        }
        else
        {
            CommonUI.Instance.PersonalBoard.UnRegisterAttach(m_Canvas.transform);
        }
    }

    /// <summary>
    /// In the dance scene Update returns early, so queued notifications wait until the player
    /// leaves it.
    /// </summary>
    private bool CanShowView()
    {
        return GlobalDefine.s_CurPlayerLocation != EPlayerLocation.DANCESCENE;
    }
}
