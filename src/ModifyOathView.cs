/*
 * Edits an oath text in an input field and hands the result to a callback on confirm.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ModifyOathView : MonoBehaviour
{
    [SerializeField] private InputField m_OathText;
    private Action<string> m_OnConfirmAction;

    public void ShowView(string oldOath, Action<string> onConfirmAction)
    {
        m_OathText.text = oldOath;
        m_OnConfirmAction = onConfirmAction;
        SetViewVisible(true);
    }

    public void OnConfirmBtnClick()
    {
        string currentOath = m_OathText.text;
        // Empty text or a missing callback leaves the view open and sends nothing.
        if (!string.IsNullOrEmpty(currentOath) && m_OnConfirmAction != null)
        {
            m_OnConfirmAction(currentOath);
            SetViewVisible(false);
        }
    }

    public void OnCancelBtnClick()
    {
        SetViewVisible(false);
    }

    public void SetViewVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    public void DestroySelf()
    {
        GameObject.Destroy(gameObject);
    }
}
