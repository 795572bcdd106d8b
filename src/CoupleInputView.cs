/*
 * Shows a text-entry panel that passes non-empty input to two optional callbacks and then hides
 * itself. The field is cleared both when the panel is shown and in OnDisable, so old text never
 * carries over between openings.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CoupleInputView : MonoBehaviour
{
    [SerializeField]
    private InputField m_InputField;

    public Action<string> OnCompletedAction = null;
    public Action<string> OnConfirmAction = null;

    public void SetViewVisible(bool visible)
    {
        if (visible)
        {
            m_InputField.text = string.Empty;
        }
        gameObject.SetActive(visible);
    }

    public void OnConfirmBtnClick()
    {
        string content = m_InputField.text;

        // Empty input is ignored: neither callback fires and the panel stays open.
        if (string.IsNullOrEmpty(content))
        {
            return;
        }

        if (OnConfirmAction != null)
        {
            OnConfirmAction(content);
        }
        if (OnCompletedAction != null)
        {
            OnCompletedAction(content);
        }
        HideSelf();
    }

    public void OnCancelBtnClick()
    {
        HideSelf();
    }

    private void HideSelf()
    {
        gameObject.SetActive(false);
    }

    private void DestroySelf()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    private void OnDisable()
    {
        m_InputField.text = string.Empty;
    }
}
