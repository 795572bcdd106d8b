/*
 * A Unity panel that shows intro text, sets a fixed title only for the Big type, then activates
 * itself and moves in front. A callback stored by SetCloseAction runs when the close button is
 * clicked, before hiding; HideView alone skips it.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

/// <summary>
/// 系统简介界面
/// </summary>
public class SystemIntro : MonoBehaviour
{

    [SerializeField]
    private Text m_Description;

    [SerializeField]
    private Text m_Title;

    [SerializeField]
    private IntroType m_Type;

    /// <summary>
    /// 选项卡关闭的时候执行的操作
    /// </summary>
    private System.Action m_CloseAction;


    /// <summary>
    /// 显示视图
    /// </summary>
    /// <param name="descripiton">简介的描述</param>
    public void ShowView(string descripiton)
    {
        m_Description.text = descripiton;

        if (m_Type == IntroType.Big)
        {
            // 大标题的标题设置
            m_Title.text = SystemTips.GetIntroContent("SystemInfoTitleBig");
        }


        gameObject.SetActive(true);

        // The last sibling draws above its siblings under the same parent.
        transform.SetAsLastSibling();
    }

    /// <summary>
    /// 点击关闭按钮的回调
    /// </summary>
    public void OnClickClose()
    {
        if (m_CloseAction != null)
        {
            m_CloseAction();
            // Clearing it means one SetCloseAction call fires at most once.
            m_CloseAction = null;
        }

        HideView();
    }

    /// <summary>
    /// 隐藏视图
    /// </summary>
    public void HideView()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 设置关闭界面的时候需要执行的操作
    /// </summary>
    /// <param name="action"></param>
    public void SetCloseAction(Action action)
    {
        // Replaces any earlier callback, and null leaves nothing to run.
        m_CloseAction = action;
    }
}
