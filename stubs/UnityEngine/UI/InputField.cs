// The engine's plain stand-in for InputField: text capped at characterLimit raises onValueChanged; ending the edit raises onEndEdit.
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class InputField : Selectable
    {
        public class SubmitEvent : UnityEvent<string> { }
        public class OnChangeEvent : UnityEvent<string> { }
        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public int characterLimit;
        [SerializeField] string m_Text = "";
        Text m_TextComponent;
        Graphic m_Placeholder;

        public bool isFocused { get; private set; }
        /// <summary>
        /// textComponent and placeholder make a Text child when none is set, where Unity returns
        /// the assigned reference, which may be null.
        /// </summary>
        public Text textComponent { get { if (m_TextComponent == null) { m_TextComponent = Graphic.Child<Text>(this, "Text"); m_TextComponent.text = m_Text; } return m_TextComponent; } set { m_TextComponent = value; } }
        public Graphic placeholder { get { return m_Placeholder != null ? m_Placeholder : (m_Placeholder = Graphic.Child<Text>(this, "Placeholder")); } set { m_Placeholder = value; } }
        public string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (characterLimit > 0 && v.Length > characterLimit) v = v.Substring(0, characterLimit);
                if (m_Text == v) return;
                m_Text = v;
                if (m_TextComponent != null) m_TextComponent.text = v;
                if (m_Placeholder != null) m_Placeholder.enabled = v.Length == 0;
                onValueChanged.Invoke(v);
            }
        }
        public void ActivateInputField() { if (IsActive() && IsInteractable()) isFocused = true; }
        public void DeactivateInputField() { if (!isFocused) return; isFocused = false; onEndEdit.Invoke(m_Text); }
    }
}
