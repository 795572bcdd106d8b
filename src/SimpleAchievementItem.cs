/*
 * Shows one achievement row with its medal icon, its name and a finished mark.
 */
using UnityEngine;
using UnityEngine.UI;

public class SimpleAchievementItem : MonoBehaviour
{
    /// <summary>
    /// 奖章
    /// </summary>
    [SerializeField]
    private MedalItem m_MedalImg;
    /// <summary>
    /// 成就名称
    /// </summary>
    [SerializeField]
    private Text m_AchievementName;
    /// <summary>
    /// 完成的标志(当m_FinishTag有的时候，为完成的标志，没有的时候为 未完成的标志)
    /// </summary>
    [SerializeField]
    private GameObject m_FinishTag;

    /// <summary>
    /// The medal is made visible here while the row itself is hidden, so the row appears only after
    /// SetViewVisible(true).
    /// </summary>
    public void Init(int medalId,string achievementName, bool Completed)
    {
        m_MedalImg.Init(medalId);
        m_MedalImg.SetViewVisible(true);
        m_AchievementName.text = achievementName;
        m_FinishTag.SetActive(Completed);
        this.gameObject.SetActive(false);
    }

    public void SetViewVisible(bool visible)
    {
        this.gameObject.SetActive(visible);
        // Hiding also passes false to the medal, which releases its atlas loader and hides its
        // icon.
        if (!visible)
        {
            //图标隐藏的时候不释放奖章，只做隐藏显示
            m_MedalImg.SetViewVisible(visible);
        }
    }
}
