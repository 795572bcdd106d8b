// The engine's plain stand-in for Text: the string and its style; preferred size estimated from the characters.
using System;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = "";
        public int fontSize = 14;
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }

        public float preferredWidth { get { float w = 0; foreach (string line in Lines()) w = Math.Max(w, Width(line)); return w; } }
        public float preferredHeight { get { return m_Text.Length == 0 ? 0 : Lines().Length * fontSize * 1.15f; } }

        string[] Lines() { return Regex.Replace(m_Text, "<[^<>]*>", "").Split('\n'); }
        float Width(string line) { float w = 0; foreach (char c in line) w += c >= 0x2E80 ? fontSize : fontSize * 0.55f; return w; }
    }
}
