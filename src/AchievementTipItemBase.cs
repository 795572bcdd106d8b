/*
 * Shows one achievement, either as a list entry filled through RefreshUI or ShowView, or as a
 * timed pop-up started by ShowTip. Init fills the shared texts and medal, then calls the virtual
 * DoInit for subclass fields. A pop-up stays fully visible for m_LiveTime seconds. Update then
 * fades every child CanvasRenderer over m_FadeTime seconds, restores full alpha and calls the
 * finish action once. The fade itself never deactivates the object, so the finish action is the
 * caller's hook to take the item back.
 */
using Protocols;
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 成就提示item基类
/// </summary>
public class AchievementTipItemBase : MonoBehaviour, IScrollItem
{
    /// <summary>
    /// 成就名称
    /// </summary>
    [SerializeField] Text       m_TitleTxt;

    /// <summary>
    /// 奖杯图片
    /// </summary>
    [SerializeField] MedalItem  m_MedalImg;

    /// <summary>
    /// 描述文本
    /// </summary>
    [SerializeField] Text       m_ConditionTxt;

    /// <summary>
    /// 成就类型
    /// </summary>
    [SerializeField] AchievementType m_AchievementType;

    /// <summary>
    /// 奖励点数
    /// </summary>
    [SerializeField] Text m_Points;

    /// <summary>
    /// 完成标记
    /// </summary>
    [SerializeField] GameObject m_FinishTag;

    /// <summary>
    /// 界面滞留时间
    /// </summary>
    float m_LiveTime = 2f;

    /// <summary>
    /// 渐变消逝时间
    /// </summary>
    float m_FadeTime = 1.3f;
    /// <summary>
    /// 已运行时间
    /// </summary>
    float m_RunningTime = 0f;

    /// <summary>
    /// 渐变完成度
    /// </summary>
    float m_Percent = 0f;

    /// <summary>
    /// 标记倒计时状态
    /// </summary>
    bool m_bActive = false;

    /// <summary>
    /// 标记消逝开始
    /// </summary>
    bool m_bStartDisappear = false;

    /// <summary>
    /// invoke action
    /// </summary>
    Action<AchievementTipItemBase> m_FinishAction;
    /// <summary>
    /// 成就类型
    /// </summary>
    public AchievementType AchievementType { get { return m_AchievementType; } }

    public void RefreshUI(object uiData)
    {
        if(uiData == null){
            return;
        }

        AchievementUnit data = (AchievementUnit)uiData;
        if(data == null){
            return;
        }
        ShowView(data);
    }

    public void Release()
    {
        m_MedalImg.SetViewVisible(false);
    }

    /// <summary>
    /// Runs last in Init, so overrides see the base fields already filled.
    /// </summary>
    public virtual void DoInit(AchievementUnit item) { }

    public void Init(AchievementUnit item, bool finishTagVisible = false)
    {
        m_MedalImg.Init(item.medalId);
        m_MedalImg.SetViewVisible(true);
        m_TitleTxt.text = item.achievementName;
        // The completed mark can show only for pop-ups: ShowView passes false and ShowTip passes
        // true.
        m_FinishTag.SetActive(item.flag == EAchievementFlag.Completed && finishTagVisible);
        m_ConditionTxt.text = item.desc;
        m_Points.text = item.rewardPoint.ToString();
        DoInit(item);
    }

    public void ShowView(AchievementUnit item)
    {
        Init(item, false);
        gameObject.SetActive(true);
    }

    public void HideView()
    {
        gameObject.SetActive(false);
        m_MedalImg.SetViewVisible(false);
    }

    public void ShowTip(Action<AchievementTipItemBase> action, AchievementUnit item)
    {
        // A pooled item may come back mid-fade or faded out, so timers and alpha are restored
        // before reuse.
        Reset();
        Init(item, true);
        m_bActive = true;
        m_FinishAction = action;
        gameObject.SetActive(true);
    }

    void Update()
    {
        //计时：成就提示面板停留时间
        if (m_bActive)
        {
            m_RunningTime += Time.deltaTime;
            // At the switch the timer restarts at 0 and starts counting the fade. The fade block
            // below also runs in this same frame.
            if (m_RunningTime >= m_LiveTime)
            {
                m_bStartDisappear = true;
                m_RunningTime = 0;
                m_bActive = false;
            }
        }

        //开始提示消失：渐变消失
        if (m_bStartDisappear)
        {
            m_RunningTime += Time.deltaTime;
            // Example: 0.65 s into the fade gives 0.65 / 1.3 = 0.5, so every child renderer is set
            // to alpha 0.5.
            m_Percent = m_RunningTime / m_FadeTime;

            if (m_Percent < 1)
            {
                CanvasRenderer[] childs = gameObject.GetComponentsInChildren<CanvasRenderer>();
                foreach (CanvasRenderer child in childs)
                {
                    //消失过程
                    child.SetAlpha(LinearEase(1, 0, m_Percent));
                }
            }
            else
            {
                m_Percent = 1;
                CanvasRenderer img = GetComponent<CanvasRenderer>();
                img.SetAlpha(LinearEase(1, 0, m_Percent));

                // Reset sets all alpha back to 1 and clears the flags before the callback runs, so
                // the finish action receives an item ready for reuse.
                Reset();
                if(m_FinishAction != null)
                {
                    m_FinishAction(this);
                    m_FinishAction = null;
                }
            }
        }
    }

    void Reset()
    {
        m_RunningTime = 0f;
        m_Percent = 0f;
        m_bActive = false;
        m_bStartDisappear = false;
        CanvasRenderer[] childs = gameObject.GetComponentsInChildren<CanvasRenderer>();
        foreach (CanvasRenderer child in childs)
        {
            child.SetAlpha(1);
        }
    }

    float LinearEase(float fFrom, float fTo, float fPercent)
    {
        // Mathf.Lerp clamps the percent to 0..1, so a percent past 1 still gives fTo.
        return Mathf.Lerp(fFrom, fTo, fPercent);
    }
}
