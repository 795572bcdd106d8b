using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Loads, shows and hides the game's windows. Each window's view is the UI scene named after its
/// EWndID, loaded additively; a window stays loaded once hidden until DestroyAllUI.
/// Showing a window with a relation window (the third argument of ShowUISync) hides that window once
/// the new one is ready. A relation action added for a window runs each time that window is hidden.
/// </summary>
public class UIManager : MonoBehaviour
{
    private static UIManager s_UIManager = null;

    /// <summary>
    /// Windows whose view has come in but that no load has claimed yet.
    /// </summary>
    private static List<UIWindow> s_AwakenWindows = new List<UIWindow>();

    private Dictionary<EWndID, UIWindow> m_Windows = new Dictionary<EWndID, UIWindow>();
    private List<EWndID> m_LoadingIDs = new List<EWndID>();
    private List<EWndID> m_ShowUIIDs = new List<EWndID>();
    private Dictionary<EWndID, Callback> m_UIRelation = new Dictionary<EWndID, Callback>();

    /// <summary>
    /// Windows that have become Ready, with the frame they did; they turn Show in a later frame's
    /// LateUpdate, so that what waits for Ready sees it.
    /// </summary>
    private Dictionary<UIWindow, int> m_ReadyFrames = new Dictionary<UIWindow, int>();

    private Camera m_UICamera = null;

    public static UIManager uimanager
    {
        get
        {
            if (s_UIManager == null)
            {
                GameObject go = new GameObject("UIManager");
                DontDestroyOnLoad(go);
                s_UIManager = go.AddComponent<UIManager>();
            }
            return s_UIManager;
        }
    }

    public List<EWndID> ShowUIIDs
    {
        get { return m_ShowUIIDs; }
    }

    public Dictionary<EWndID, Callback> UIRelation
    {
        get { return m_UIRelation; }
    }

    void Awake()
    {
        s_UIManager = this;
        GameObject cameraGo = new GameObject("UICamera");
        cameraGo.transform.SetParent(transform);
        cameraGo.layer = (int)EGameLayer.UI;
        m_UICamera = cameraGo.AddComponent<Camera>();
        m_UICamera.clearFlags = CameraClearFlags.Depth;
        m_UICamera.cullingMask = 1 << (int)EGameLayer.UI;
        m_UICamera.depth = 10;
    }

    void LateUpdate()
    {
        if (m_ReadyFrames.Count == 0)
            return;
        List<UIWindow> done = new List<UIWindow>();
        foreach (KeyValuePair<UIWindow, int> pair in m_ReadyFrames)
        {
            if (pair.Key == null || pair.Key.UIState != EUIState.Ready)
            {
                done.Add(pair.Key);
            }
            else if (pair.Value < Time.frameCount)
            {
                pair.Key.ChangeUIState(EUIState.Show);
                done.Add(pair.Key);
            }
        }
        for (int i = 0; i < done.Count; i++)
        {
            m_ReadyFrames.Remove(done[i]);
        }
    }

    public static Camera GetUICamera()
    {
        return uimanager.m_UICamera;
    }

    /// <summary>
    /// Shows the window, loading its view first if needed; the caller doesn't wait.
    /// </summary>
    public static void ShowUISync(EWndID wndID, object uiData = null, EWndID? relationID = null)
    {
        IEnumerator itor = ShowUIAsync(wndID, uiData, relationID);
        if (itor != null)
            uimanager.StartCoroutine(itor);
    }

    public static void ShowUISync<T>(EWndID wndID, T uiData, EWndID? relationID = null)
    {
        ShowUISync(wndID, (object)uiData, relationID);
    }

    /// <summary>
    /// Shows the window; the returned steps end once it is shown (one step a frame), or when it
    /// can't be loaded or is hidden meanwhile. There are none (null) for no window (None).
    /// </summary>
    public static IEnumerator ShowUIAsync(EWndID wndID, object uiData = null, EWndID? relationID = null)
    {
        if (wndID == EWndID.None)
            return null;
        return uimanager.ShowUI(wndID, uiData, relationID);
    }

    public static IEnumerator ShowUIAsync<T>(EWndID wndID, T uiData, EWndID? relationID = null)
    {
        return ShowUIAsync(wndID, (object)uiData, relationID);
    }

    public static void HideUI(EWndID wndID)
    {
        uimanager.HideWindow(wndID);
    }

    /// <summary>
    /// Destroys every loaded window; they load again when next shown. A shown window is hidden
    /// first, so that it gives back the shared parts it holds.
    /// </summary>
    public static void DestroyAllUI()
    {
        UIManager mgr = uimanager;
        foreach (UIWindow wnd in mgr.m_Windows.Values)
        {
            if (wnd != null && wnd.UIState != EUIState.AlreadyHide)
                wnd.DoHide();
            if (wnd != null)
                Destroy(wnd.transform.root.gameObject);
        }
        mgr.m_Windows.Clear();
        mgr.m_ShowUIIDs.Clear();
        mgr.m_ReadyFrames.Clear();
    }

    public UIWindow GetUIWnd(EWndID wndID)
    {
        UIWindow wnd;
        if (m_Windows.TryGetValue(wndID, out wnd))
        {
            if (wnd != null)
                return wnd;
            // destroyed with its scene
            m_Windows.Remove(wndID);
            m_ShowUIIDs.Remove(wndID);
        }
        return null;
    }

    public bool IsUIShowing(EWndID wndID)
    {
        return m_ShowUIIDs.Contains(wndID) && GetUIWnd(wndID) != null;
    }

    /// <summary>
    /// Whether a shown window hides the scene camera.
    /// </summary>
    public bool IsHideCameraUIShowing()
    {
        for (int i = 0; i < m_ShowUIIDs.Count; i++)
        {
            UIWindow wnd = GetUIWnd(m_ShowUIIDs[i]);
            if (wnd != null && wnd.HideCamera)
                return true;
        }
        return false;
    }

    public void AddRelation(EWndID wndID, Callback action)
    {
        m_UIRelation[wndID] = action;
    }

    public void RemoveRelation(EWndID wndID)
    {
        m_UIRelation.Remove(wndID);
    }

    public void ClearRelation()
    {
        m_UIRelation.Clear();
    }

    /// <summary>
    /// Called by each window as its view comes in.
    /// </summary>
    internal static void OnWindowAwake(UIWindow wnd)
    {
        s_AwakenWindows.Add(wnd);
    }

    private IEnumerator ShowUI(EWndID wndID, object uiData, EWndID? relationID)
    {
        UIWindow wnd = GetUIWnd(wndID);
        if (wnd == null)
        {
            if (m_LoadingIDs.Contains(wndID))
            {
                while (m_LoadingIDs.Contains(wndID))
                    yield return null;
            }
            else
            {
                m_LoadingIDs.Add(wndID);
                // the view is the UI scene named after the window, loaded beside the others
                AsyncOperation asyncOp = Application.LoadLevelAdditiveAsync(wndID.ToString());
                while (asyncOp != null && !asyncOp.isDone)
                    yield return null;
                ClaimWindow(wndID);
                m_LoadingIDs.Remove(wndID);
            }

            wnd = GetUIWnd(wndID);
            if (wnd == null)
            {
                GlobalFunc.LogError("UI window load error: " + wndID);
                yield break;
            }
        }

        if (!m_ShowUIIDs.Contains(wndID))
            m_ShowUIIDs.Add(wndID);
        m_ReadyFrames.Remove(wnd);
        wnd.DoShow(uiData);

        while (wnd != null && (wnd.UIState == EUIState.Prepare || wnd.UIState == EUIState.Loading || wnd.UIState == EUIState.Waiting))
            yield return null;
        if (wnd == null || wnd.UIState == EUIState.AlreadyHide)
            yield break;

        if (relationID.HasValue && relationID.Value != wndID && relationID.Value != EWndID.None)
            HideWindow(relationID.Value);
        if (wnd.HideCamera)
            EventManager.BroadcastU2UEvent<bool, EWndID>("U2U_UIWindowHideCamera", true, wndID, MessengerMode.DONT_REQUIRE_LISTENER);

        if (wnd.UIState == EUIState.Ready)
            m_ReadyFrames[wnd] = Time.frameCount;
        while (wnd != null && wnd.UIState == EUIState.Ready)
            yield return null;
    }

    /// <summary>
    /// Takes the window that came in with the view of wndID: the one whose root is named after it,
    /// else the first unclaimed one.
    /// </summary>
    private void ClaimWindow(EWndID wndID)
    {
        s_AwakenWindows.RemoveAll(w => w == null);
        UIWindow found = s_AwakenWindows.Find(w => w.transform.root.name == wndID.ToString() || w.name == wndID.ToString());
        if (found == null && s_AwakenWindows.Count > 0)
            found = s_AwakenWindows[0];
        if (found == null)
            return;
        s_AwakenWindows.Remove(found);
        found.WndID = wndID;
        Canvas canvas = found.UICanvas;
        if (canvas != null && canvas.renderMode != RenderMode.WorldSpace)
        {
            canvas.renderMode = RenderMode.ScreenSpaceCamera;
            canvas.worldCamera = m_UICamera;
        }
        m_Windows[wndID] = found;
    }

    private void HideWindow(EWndID wndID)
    {
        UIWindow wnd = GetUIWnd(wndID);
        if (wnd == null || wnd.UIState == EUIState.AlreadyHide)
            return;
        m_ShowUIIDs.Remove(wndID);
        m_ReadyFrames.Remove(wnd);
        wnd.DoHide();
        if (wnd.HideCamera)
            EventManager.BroadcastU2UEvent<bool, EWndID>("U2U_UIWindowHideCamera", false, wndID, MessengerMode.DONT_REQUIRE_LISTENER);

        Callback relation;
        if (m_UIRelation.TryGetValue(wndID, out relation) && relation != null)
            relation();
    }
}
