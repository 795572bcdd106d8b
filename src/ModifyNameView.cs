/*
 * Lets the player enter a new name and asks for confirmation before passing it to the callback and
 * hiding. Empty input, a name equal to the current one and input over 16 characters each get a tip
 * instead. ShowView must be called first to set the old name, the callback and the optional cost
 * tip.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class ModifyNameView : MonoBehaviour
{
    [SerializeField] private Text m_OldText;

    [SerializeField] private InputField m_NewText;
    [SerializeField] private Text m_ConsumeTip;

    private Action<string> m_OnConfirmAction;

    public void ShowView(string oldStr, string itemName, Action<string> onConfirmAction)
    {
        m_OldText.text = oldStr;
        m_OnConfirmAction = onConfirmAction;
        if (!string.IsNullOrEmpty(itemName))
        {
            string tip = SystemTips.GetTipsContent("PersonalBorad_ModifyNameConsumeTip", itemName);
            m_ConsumeTip.text = tip;
            m_ConsumeTip.gameObject.SetActive(true);
        }
        else
        {
            m_ConsumeTip.gameObject.SetActive(false);
        }
        SetViewVisible(true);
    }

    public void OnConfirmBtnClick()
    {
        string inputValue = m_NewText.text;
        if (!string.IsNullOrEmpty(inputValue))
        {
            // The comparison is exact and case-sensitive against the displayed old name.
            if (inputValue.Equals(m_OldText.text))
            {
                CommonUI.Instance.TipsBox.ShowOKTipsBox(
                    new TipsBoxContent(SystemTips.GetTipsContent("PersonalBoard_RenameSameAsBefore"),
                                       string.Empty));
            }
            else if (inputValue.Length <= 16)
            {
                // The limit counts the raw UTF-16 characters of the input, surrounding spaces
                // included. The accepted value is captured by the delegate, so later edits to the
                // field do not change what is sent.
                CommonUI.Instance.TipsBox.ShowYesNoTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("All_ModifyConfirm"), string.Empty),
                                                       SystemTips.GetTipsContent("All_OkYes"),
                                                       delegate
                                                           {
                                                               if (m_OnConfirmAction != null)
                                                               {
                                                                   m_OnConfirmAction(inputValue);
                                                               }
                                                               SetViewVisible(false);
                                                           });
            }
            else
            {
                 CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Regi_AccTooLong"), string.Empty));
            }
        }
        else if (string.IsNullOrEmpty(inputValue))
        {
            // Reached for empty input, which is refused with a tip.
            CommonUI.Instance.TipsBox.ShowOKTipsBox(new TipsBoxContent(SystemTips.GetTipsContent("Greate_RoleNameCantNull"), string.Empty));
        }
    }

    public void OnCloseBtnClick()
    {
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void DestroySelf()
    {
        Object.Destroy(gameObject);
    }

    /// <summary>
    /// Weighted length: spaces are trimmed from both ends, each character for which
    /// GlobalFunc.IsChineseStr holds counts 2, and the others count 1. For example, " ab中 " gives 1
    /// + 1 + 2 = 4.
    /// </summary>
    private int CalStrLength(string str)
    {
        int length = 0;
        foreach (char c in str.Trim(' ').ToCharArray())
        {
            if (GlobalFunc.IsChineseStr(c.ToString()))
            {
                length += 2;
            }
            else
            {
                length += 1;
            }
        }
        return length;
    }
}
