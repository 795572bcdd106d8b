using UnityEngine;

/// <summary>
/// Base of every window UIManager shows. Showing runs PrepareToShow then ReadyToShow with the data
/// the caller passed; a window that needs more time sets Loading or Waiting there and Ready when it
/// is done, and UIManager then makes it Show. Hiding runs AlreadyHide.
/// </summary>
public class UIWindow : UINetBehaviour
{
    /// <summary>
    /// The shown state under the name some callers use: EUIState.Show.
    /// </summary>
    public static class State
    {
        public const EUIState Shown = EUIState.Show;
    }

    /// <summary>
    /// The shown state under the name other callers use: EUIState.Show.
    /// </summary>
    public static class EWndStates
    {
        public const EUIState WndState_Show = EUIState.Show;
    }

    /// <summary>
    /// A window that covers the whole screen hides the scene camera while it is shown.
    /// </summary>
    [SerializeField]
    private bool m_HideCamera = false;

    private EWndID m_WndID = EWndID.None;
    private EUIState m_UIState = EUIState.AlreadyHide;
    private Canvas m_UICanvas = null;

    public EWndID WndID
    {
        get { return m_WndID; }
        internal set { m_WndID = value; }
    }

    public EUIState UIState
    {
        get { return m_UIState; }
    }

    public bool HideCamera
    {
        get { return m_HideCamera; }
    }

    /// <summary>
    /// The canvas the window's view is drawn on.
    /// </summary>
    public Canvas UICanvas
    {
        get
        {
            if (m_UICanvas == null)
            {
                m_UICanvas = GetComponent<Canvas>();
                if (m_UICanvas == null)
                    m_UICanvas = GetComponentInChildren<Canvas>(true);
                if (m_UICanvas == null)
                    m_UICanvas = GetComponentInParent<Canvas>();
            }
            return m_UICanvas;
        }
    }

    public void ChangeUIState(EUIState state)
    {
        m_UIState = state;
    }

    /// <summary>
    /// A window's view comes in with the window not yet shown: it stays inactive until UIManager shows it.
    /// </summary>
    void Awake()
    {
        UIManager.OnWindowAwake(this);
        OnDoAwake();
        gameObject.SetActive(false);
    }

    internal void DoShow(object uiData)
    {
        if (!gameObject.activeSelf)
            gameObject.SetActive(true);
        m_UIState = EUIState.Prepare;
        PrepareToShow(uiData);
        if (m_UIState == EUIState.Prepare)
            m_UIState = EUIState.Ready;
        ReadyToShow(uiData);
    }

    internal void DoHide()
    {
        m_UIState = EUIState.AlreadyHide;
        gameObject.SetActive(false);
        AlreadyHide();
    }

    protected virtual void OnDoAwake() { }

    protected virtual void PrepareToShow(object uiData) { }

    protected virtual void ReadyToShow(object uiData) { }

    protected virtual void AlreadyHide() { }
}
