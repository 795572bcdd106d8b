/*
 * Keeps the dance lobby's room-list filter as a map from filter condition to parameter. After
 * every change it rebuilds the whole condition list and hands it to DanceLobbyControl. The waiting
 * toggle sets the State condition and the ModeItem drop-down sets the Mode condition. InitFilter
 * is meant to run first: it resets both conditions to 0 and sends the initial filter.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Protocols;

public class DanceRoomFilter : MonoBehaviour
{
    [SerializeField] GameObject m_ComboModeUI;
    [SerializeField] Transform m_ModeParent;
    [SerializeField] DanceLobbyControl m_LobbyControl;
    [SerializeField] Toggle m_ToggleRoomWaiting;
    [SerializeField] ModeItem m_PreModeItem;
    [SerializeField] Text m_TxtCurModeName;
    [SerializeField] ListBox m_ListBox;
    [SerializeField] RectTransform m_ListBoxBlock;
    [SerializeField] RectTransform m_TriangleRectt;

    /// <summary>
    /// Set last in InitFilter, so while it is still false, OnToggleRoomWaiting ignores toggle
    /// changes and sends no filter.
    /// </summary>
    bool m_IsInited;
    Dictionary<EDanceSceneListFilterCond, int> m_DictRoomListCondition = new Dictionary<EDanceSceneListFilterCond, int>();
    EDanceMode m_CurDanceMode;
    List<ModeItem> m_ModeItems = new List<ModeItem>();

    public void InitFilter()
    {
        m_ComboModeUI.gameObject.SetActive(true);

        //Init the filter condition
        m_ToggleRoomWaiting.isOn = false;
        Hide();
        SetCurMode(EDanceMode.None);
        SetRoomFilterCondition(EDanceSceneListFilterCond.State, 0);
        SetRoomFilterCondition(EDanceSceneListFilterCond.Mode, 0);
        m_LobbyControl.OnHandleRoomFilter(CalcFilter());
        m_IsInited = true;
    }

    public void OnToggleRoomWaiting(bool isSelect)
    {
        if (m_IsInited)
        {
            // Unchecked maps back to None (0), so the State condition returns to its initial value.
            EDanceSceneState newState = isSelect ? EDanceSceneState.DanceScene_Waiting : EDanceSceneState.None;
            SetRoomFilterCondition(EDanceSceneListFilterCond.State, (int)newState);
            m_LobbyControl.OnHandleRoomFilter(CalcFilter());
        }
    }

    public void OnSelectDanceMode(EDanceMode danceMode)
    {
        Hide();
        SetCurMode(danceMode);
        SetRoomFilterCondition(EDanceSceneListFilterCond.Mode, (int)danceMode);
        m_LobbyControl.OnHandleRoomFilter(CalcFilter());
    }

    public void OnClickListBox()
    {
        // Reads the ListBox fold state. When unfolded, it enlarges m_ListBoxBlock to 2000 by 2000,
        // turns the triangle to -90 degrees and rebuilds the mode list. When folded, it restores
        // the 130 by 30 block and the upright triangle, the same state Hide sets.
        if (m_ListBox.IsUnfloded)
        {
            //顯示其他的模式
            m_ListBoxBlock.sizeDelta = Vector2.one * 2000f;
            m_TriangleRectt.localRotation = Quaternion.Euler(new Vector3(0, 0, -90f));
            RefreshModeItemList(GetModeShowList());
        }
        else
        {
            m_ListBoxBlock.sizeDelta = new Vector2(130, 30);
            m_TriangleRectt.localRotation = Quaternion.identity;
        }
    }

    void Hide()
    {
        m_ListBox.IsUnfloded = false;
        m_ListBoxBlock.sizeDelta = new Vector2(130, 30);
        m_TriangleRectt.localRotation = Quaternion.identity;
    }

    void RefreshModeItemList(List<EDanceMode> modeList)
    {
        // Reuses pooled ModeItem objects: items beyond modeList.Count are hidden, and missing ones
        // are instantiated from m_PreModeItem.
        if (m_ModeItems.Count > modeList.Count)
        {
            for (int i = modeList.Count; i < m_ModeItems.Count; i++)
            {
                m_ModeItems[i].gameObject.SetActive(false);
            }
        }
        else
        {
            int listCnt = m_ModeItems.Count;
            for (int i = 0; i < modeList.Count; i++)
            {
                if (i < listCnt)
                {
                    m_ModeItems[i].gameObject.SetActive(true);
                }
                else
                {
                    GameObject itemObj = Instantiate(m_PreModeItem.gameObject);
                    m_ModeItems.Add(itemObj.GetComponent<ModeItem>());
                }
            }
        }

        // Active items are bound by index, so item i shows modeList[i] and is placed under
        // m_ModeParent.
        for (int i = 0; i < m_ModeItems.Count; i++)
        {
            if (m_ModeItems[i].gameObject.activeSelf)
            {
                ModeItem item = m_ModeItems[i];
                item.transform.SetParent(m_ModeParent);
                GlobalFunc.InitialTransform(item.transform);
                item.InitUI(modeList[i], this);
            }
        }
    }

    void SetCurMode(EDanceMode eMode)
    {
        m_CurDanceMode = eMode;
        // The label comes from the tip key "DanceMode_" plus the enum name, such as
        // "DanceMode_None".
        m_TxtCurModeName.text = SystemTips.GetTipsContent("DanceMode_" + eMode.ToString());
    }

    List<EDanceMode> GetModeShowList()
    {
        List<EDanceMode> modeList = new List<EDanceMode>();
        Dictionary<EDanceMode, bool> dictMode = ServerSetting.SceneSetting.danceModeMap;

        // Example with only Audition and Bubble enabled: if the current mode is None, the list
        // holds Audition and Bubble; if the current mode is Audition, it holds None and Bubble.
        modeList.Add(EDanceMode.None);
        foreach (var danceMode in dictMode)
        {
            if (danceMode.Value)
            {
                modeList.Add(danceMode.Key);
            }
        }
        modeList.Remove(m_CurDanceMode);
        return modeList;
    }

    void SetRoomFilterCondition(EDanceSceneListFilterCond cond, int param)
    {
        if (m_DictRoomListCondition.ContainsKey(cond))
        {
            m_DictRoomListCondition[cond] = param;
        }
        else
        {
            m_DictRoomListCondition.Add(cond, param);
        }
    }

    List<SceneListFilterCond> CalcFilter()
    {
        List<SceneListFilterCond> protocolCondList = new List<SceneListFilterCond>();
        // Produces one SceneListFilterCond per stored condition, carrying the condition's enum
        // value and its parameter. After InitFilter these are the State and Mode pair.
        foreach (var cond in m_DictRoomListCondition)
        {
            var protocalCond = new SceneListFilterCond();
            protocalCond.conditon = (int)cond.Key;
            protocalCond.param = cond.Value;
            protocolCondList.Add(protocalCond);
        }
        return protocolCondList;
    }
}
