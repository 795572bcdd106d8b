// The engine's plain stand-in for a UI event's persistent call set in a view ("on:" line): on Awake it makes the
// Button/Toggle/InputField/ScrollRect on its object call the named method of its target; on an object with an EventTrigger, the
// argument names the pointer event (PointerDown, PointerUp, PointerClick, Drag) whose entry calls it with the event's data.
// Instantiate retargets it like any field.
using System;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public sealed class ViewListener : MonoBehaviour
    {
        public Component m_Target;
        public string m_Method = "";
        public string m_Arg = "";
        public Object m_ObjectArg;

        void Awake()
        {
            if (GetComponent<Button>() is Button b) b.onClick.AddListener(() => Call(null));
            else if (GetComponent<Toggle>() is Toggle t) t.onValueChanged.AddListener(v => Call(v));
            else if (GetComponent<InputField>() is InputField f) f.onEndEdit.AddListener(v => Call(v));
            else if (GetComponent<ScrollRect>() is ScrollRect s) s.onValueChanged.AddListener(v => Call(v));
            else if (GetComponent<EventTrigger>() is EventTrigger et && Enum.TryParse(m_Arg, out EventTriggerType id))
            {
                var entry = new EventTrigger.Entry { eventID = id };
                entry.callback.AddListener(data => Call(data, true));
                et.triggers.Add(entry);
            }
        }

        void Call(object value, bool raw = false)
        {
            if (m_Target == null) return;
            MethodInfo m = EngineLoop.FindMethod(m_Target.GetType(), m_Method);
            if (m == null) { Debug.LogError("ViewListener: no method " + m_Method + " on " + m_Target.GetType().Name); return; }
            var ps = m.GetParameters();
            object arg = ps.Length == 0 ? null : raw ? value : typeof(Object).IsAssignableFrom(ps[0].ParameterType) ? m_ObjectArg : m_Arg.Length > 0 ? ViewLoader.ConvertValue(m_Arg, ps[0].ParameterType) : value;
            try { m.Invoke(m_Target, ps.Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }
    }
}
