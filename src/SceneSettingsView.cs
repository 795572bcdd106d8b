/*
 * Keeps a panel of settings switch items in sync with player settings. Showing the panel refreshes
 * every item, and a settings notification refreshes them all again. A response for one setting
 * type refreshes only the matching item. Listeners are attached only while the object is enabled.
 */
using Protocols;
using UnityEngine;

/// <summary>
/// 设置面板
/// </summary>
public class SceneSettingsView : MonoBehaviour
{
    [SerializeField]
    private SettingsSwitchItem[] m_ItemList;

    /// <summary>
    /// Guards against adding the same listeners twice or removing ones never added, so registration
    /// pairs exactly with OnEnable and OnDisable.
    /// </summary>
    private bool m_IsEventsRegistered = false;

    public void ShowView()
    {
        // Refreshing before activation means the items are current before OnEnable runs and the
        // listeners attach.
        RefreshSwitches();
        gameObject.SetActive(true);
    }

    public void OnCloseView()
    {
        gameObject.SetActive(false);
    }

    private void OnEnable()
    {
        if (!m_IsEventsRegistered)
        {
            EventManager.AddL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
            EventManager.AddL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", HandlePlayerSettingNtf);
            m_IsEventsRegistered = true;
        }
    }

    private void OnDisable()
    {
        if (m_IsEventsRegistered)
        {
            EventManager.RemoveL2UEventListener<EPlayerSettingType>("L2U_PlayerSettings_PlayerSettingRsp", HandlePlayerSettingRsp);
            EventManager.RemoveL2UEventListener("L2U_PlayerSettings_PlayerSettingNtf", HandlePlayerSettingNtf);
            m_IsEventsRegistered = false;
        }
    }

    private void HandlePlayerSettingRsp(EPlayerSettingType settingType)
    {
        if (m_ItemList.Length == 0)
        {
            return;
        }
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            SettingsSwitchItem settingItem = m_ItemList[i];
            // Stops at the first item whose type matches; any later items with the same type are
            // not refreshed.
            if (settingItem.SettingType == settingType)
            {
                settingItem.RefreshItem(); return;
            }
        }
    }

    private void HandlePlayerSettingNtf()
    {
        RefreshSwitches();
    }

    private void RefreshSwitches()
    {
        if (m_ItemList.Length == 0)
        {
            return;
        }
        for (int i = 0; i < m_ItemList.Length; i++)
        {
            m_ItemList[i].RefreshItem();
        }
    }
}
