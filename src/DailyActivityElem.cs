/*
 * Displays one daily target row with its name, points, completion count and a go button. The
 * window calls Init once with the config, then ReFreshState on every data update, and the go
 * button reports the target id to the window's navigation handler.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class DailyActivityElem : MonoBehaviour
{
    #region UI
    [SerializeField]
    private Text m_Description;

    [SerializeField]
    private Text m_Completion;

    [SerializeField]
    private Text m_ActivityCount;

    [SerializeField]
    private Button m_GoButton;

    [SerializeField]
    private Text m_ButtonText;
    #endregion

    private Action<int> m_ClickAction;
    private int m_TargetId;

    public void Init(StaticData.DailyActivityConf conf, Action<int> action)
    {
        m_TargetId = conf.TargetId;
        m_Description.text = "【" + conf.TargetName + "】";
        m_ActivityCount.text = conf.ActivityPoints.ToString();
        m_ClickAction = action;
    }

    /// <summary>
    /// The button stays clickable while completions are below the maximum. At 3/3 or beyond it is
    /// disabled and shows the complete text.
    /// </summary>
    public void ReFreshState(int CompletedTargetTimes, int TargetMaxTimes)
    {
        m_Completion.text = "(" + CompletedTargetTimes + "/" + TargetMaxTimes + ")";
        if (CompletedTargetTimes < TargetMaxTimes)
        {
            m_GoButton.interactable = true;
            m_ButtonText.text = SystemTips.GetTipsContent("Activity_Go");
        }
        else
        {
            m_GoButton.interactable = false;
            m_ButtonText.text = SystemTips.GetTipsContent("All_Complete");
        }
    }
    #region UI
    public void OnClickGoButton()
    {
        if (m_ClickAction != null)
            m_ClickAction(m_TargetId);
    }
    #endregion
}
