/*
 * Shows one achievement row in a scrolled reward list. RefreshUI fills the name, medal, reward
 * group and button from an AchievementRewardItemInitData. OnClickGo hands the stored achievement
 * id to the callback from that data. Release hides the row, its rewards and its medal.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AchievementRewardItem : MonoBehaviour, IScrollItem
{
    [SerializeField]
    private AchievementRewardGroup m_RewardGroup;
    [SerializeField]
    private Button m_GoButton;
    [SerializeField]
    private Text m_ButtonText;
    [SerializeField]
    private MedalItem m_MedalImg;
    [SerializeField]
    private Text m_AchivementName;


    private Action<int> m_Action;
    /// <summary>
    /// Stays 0 until a RefreshUI call with a non-null unit sets it, and OnClickGo passes whatever
    /// value is held.
    /// </summary>
    private int m_AchievementId = 0;

    public void OnClickGo()
    {
        if (null != m_Action)
        {
            m_Action(m_AchievementId);
        }
    }


    public void RefreshUI(object uiData)
    {
        if (null == uiData)
        {
            return;
        }
        // The cast throws InvalidCastException if the caller passes any other type. The callback
        // is stored even when the unit is null, but in that case the id and the view keep their
        // previous values.
        AchievementRewardItemInitData data = (AchievementRewardItemInitData)uiData;
        AchievementUnit unit = data.unit;
        m_Action = data.action;
        if (null == unit)
        {
            return;
        }
        m_AchievementId = unit.achievementId;

        m_AchivementName.text = unit.achievementName;
        m_MedalImg.Init(unit.medalId);
        m_MedalImg.SetViewVisible(true);
        m_RewardGroup.ShowGroup(unit.rewards);
        // Only an uncompleted achievement gets a clickable go button; any other flag disables the
        // button and shows the completed text.
        if (Protocols.EAchievementFlag.UnCompleted == unit.flag)
        {
            m_GoButton.interactable = true;
            m_ButtonText.text = SystemTips.GetTipsContent("Activity_Go");
        }
        else
        {
            this.m_GoButton.interactable = false;
            this.m_ButtonText.text = SystemTips.GetTipsContent("All_Complete");
        }
        gameObject.SetActive(true);
    }

    public void Release()
    {
        this.m_RewardGroup.HideGroup();
        gameObject.SetActive(false);
        this.m_MedalImg.SetViewVisible(false);
    }
}
