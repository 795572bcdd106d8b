// The engine's plain stand-in for screen and touch: prints the active UI tree with its texts and the objects a touch clicks
// (world and scene objects with a click handler, shown "[click]"; pictures shown "[image WxH]"), and runs typed lines (click/set/toggle by object path,
// down/up holding a pointer on one, drag pressing one and moving the pointer by an offset, key/press/release for the keyboard, move putting a body onto another object; trigger colliders shown "[trigger]").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ScreenConsole
    {
        // A child that has an elder sibling of its name (clones of one prefab) is told apart by its rank: "Item(Clone)#2".
        public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name + Rank(t); }
        static string Rank(Transform t) { int i = t.parent.m_Children.Where(c => c.name == t.name).ToList().IndexOf(t); return i > 0 ? "#" + (i + 1) : ""; }

        static bool IsUI(Component c) { return c is Collider col && col.isTrigger && c.GetComponent<MonoBehaviour>() != null || c is Text t && t.text.Length > 0 || c is Selectable || c is IPointerClickHandler || c is RawImage r && r.texture != null; }
        static bool HasUI(Transform t) { return t.GetComponents<Component>().Any(IsUI) || t.m_Children.Any(ch => ch.gameObject.m_ActiveSelf && HasUI(ch)); }

        public static string Describe(GameObject go)
        {
            var parts = new List<string>();
            foreach (Component c in go.GetComponents<Component>())
            {
                switch (c)
                {
                    case InputField f: parts.Add("[input \"" + f.text + "\"]"); break;
                    case Toggle tg: parts.Add(tg.isOn ? "[x]" : "[ ]"); break;
                    case Button b: parts.Add(b.IsInteractable() ? "[button]" : "[button disabled]"); break;
                    case Selectable s: parts.Add("[" + s.GetType().Name.ToLowerInvariant() + "]"); break;
                    case Text tx: if (tx.isActiveAndEnabled && tx.text.Length > 0 && !(go.GetComponentInParent<InputField>() is InputField)) parts.Add("\"" + tx.text.Replace("\n", "\\n") + "\""); break;
                    case IPointerClickHandler _: parts.Add("[click]"); break;
                    case Collider col: if (IsUI(col)) parts.Add("[trigger]"); break;
                    case RawImage r: if (r.texture != null) parts.Add("[image " + r.texture.width + "x" + r.texture.height + "]"); break;
                }
            }
            return string.Join(" ", parts);
        }

        public static void Print(TextWriter w)
        {
            w.WriteLine("---- screen (frame " + Time.frameCount + ") ----");
            foreach (GameObject root in EngineLoop.Roots()) if (root.activeInHierarchy) Print(w, root.transform, 0);
            w.WriteLine("----");
        }
        static void Print(TextWriter w, Transform t, int depth)
        {
            if (!t.gameObject.m_ActiveSelf || !HasUI(t)) return;
            string d = Describe(t.gameObject);
            w.WriteLine(new string(' ', depth * 2) + PathOf(t) + (d.Length > 0 ? "  " + d : ""));
            foreach (Transform ch in t.m_Children.ToArray()) Print(w, ch, depth + 1);
        }

        public static GameObject Find(string path)
        {
            path = path.Trim('/');
            var all = EngineLoop.AllObjects().Where(g => g.activeInHierarchy).ToList();
            return all.FirstOrDefault(g => PathOf(g.transform) == path) ?? all.FirstOrDefault(g => PathOf(g.transform).EndsWith("/" + path));
        }

        static string[] Split(string line)
        {
            line = line.Trim();
            int sp = line.IndexOf(' ');
            if (sp < 0) return new[] { line, "", "" };
            string cmd = line.Substring(0, sp), rest = line.Substring(sp + 1).TrimStart(), path, arg = "";
            if (rest.StartsWith("\"")) { int e = rest.IndexOf('"', 1); path = e < 0 ? rest.Substring(1) : rest.Substring(1, e - 1); arg = e < 0 ? "" : rest.Substring(e + 1).TrimStart(); }
            else { int pathEnd = rest.IndexOf(' '); path = pathEnd < 0 ? rest : rest.Substring(0, pathEnd); arg = pathEnd < 0 ? "" : rest.Substring(pathEnd + 1); }
            return new[] { cmd, path, arg };
        }

        public static bool Execute(string line, TextWriter w)
        {
            string[] p = Split(line);
            if (p[0] == "") return true;
            if (p[0] == "screen") { Print(w); return true; }
            if (p[0] == "quit" || p[0] == "exit") { Application.Quit(); return true; }
            if (p[0] == "key" || p[0] == "press" || p[0] == "release")
            {
                if (!Enum.TryParse(p[1], true, out KeyCode k)) { w.WriteLine("no key " + p[1]); return false; }
                if (p[0] == "release") Input.ReleaseKey(k); else Input.PressKey(k, p[0] == "key");
                return true;
            }
            if (p[0] != "click" && p[0] != "set" && p[0] != "toggle" && p[0] != "down" && p[0] != "up" && p[0] != "drag" && p[0] != "move") { w.WriteLine("commands: screen | click <path> | down <path> | up <path> | drag <path> <dx> <dy> | set <path> <text> | toggle <path> | move <path> <target path> | key <key> | press <key> | release <key> | wait <seconds> | quit"); return false; }
            GameObject go = Find(p[1]);
            if (go == null) { w.WriteLine("no active object at " + p[1]); return false; }
            switch (p[0])
            {
                case "move":
                    GameObject target = Find(p[2]);
                    if (target == null) { w.WriteLine("no active object at " + p[2]); return false; }
                    Move(go, target);
                    return true;
                case "click": return Click(go, w);
                case "down":
                case "up": return Pointer(go, p[0] == "down", w);
                case "drag":
                    string[] d = p[2].Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (d.Length != 2 || !float.TryParse(d[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float dx)
                        || !float.TryParse(d[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float dy)) { w.WriteLine("drag <path> <dx> <dy>"); return false; }
                    return Drag(go, new Vector2(dx, dy), w);
                case "toggle":
                    Toggle t = go.GetComponent<Toggle>();
                    if (t == null) { w.WriteLine("no toggle at " + p[1]); return false; }
                    if (!t.IsInteractable()) { w.WriteLine("toggle not interactable"); return false; }
                    t.isOn = !t.isOn;
                    return true;
                default:
                    InputField f = go.GetComponent<InputField>();
                    if (f == null) { w.WriteLine("no input field at " + p[1]); return false; }
                    f.text = p[2];
                    f.onEndEdit.Invoke(f.text);
                    return true;
            }
        }

        // A pointer held on the object (down) or let go (up).
        public static bool Pointer(GameObject go, bool down, TextWriter w = null)
        {
            // The down and up events go only to this object's own components, where Unity's event
            // system hands each one to the nearest handler up the parent chain.
            var data = new PointerEventData(EventSystem.current);
            var comps = go.GetComponents<Component>();
            if (!comps.Any(c => down ? c is IPointerDownHandler : c is IPointerUpHandler)) { w?.WriteLine("nothing to hold at " + PathOf(go.transform)); return false; }
            if (down) foreach (var h in comps.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            else foreach (var h in comps.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            return true;
        }

        // A drag as the engine raises it: the pointer pressed at the object (its screen position), moved by the offset
        // (begin drag, drag: position and delta moved, pressPosition kept), then let go there (up, end drag).
        public static bool Drag(GameObject go, Vector2 offset, TextWriter w = null)
        {
            var comps = go.GetComponents<Component>();
            if (!comps.Any(c => c is IDragHandler)) { w?.WriteLine("nothing to drag at " + PathOf(go.transform)); return false; }
            // The press is at the object's world position as it is, and begin drag follows any
            // offset, even zero, with no initialize-potential-drag event, where Unity waits until
            // the pointer passes the drag threshold.
            var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
            data.pressPosition = data.position;
            foreach (var h in comps.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            data.position += offset;
            data.delta = offset;
            foreach (var h in comps.OfType<IBeginDragHandler>()) h.OnBeginDrag(data);
            foreach (var h in comps.OfType<IDragHandler>()) h.OnDrag(data);
            data.delta = Vector2.zero;
            foreach (var h in comps.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in comps.OfType<IEndDragHandler>()) h.OnEndDrag(data);
            return true;
        }

        // The body put onto the target as a walk there would: where both have colliders, one a trigger, the engine's physics
        // tells each one's behaviours OnTriggerEnter with the other's collider.
        static void Move(GameObject go, GameObject target)
        {
            go.transform.position = target.transform.position;
            Collider a = go.GetComponent<Collider>(), b = target.GetComponent<Collider>();
            if (a == null || b == null || !a.isTrigger && !b.isTrigger) return;
            foreach (MonoBehaviour mb in target.GetComponents<MonoBehaviour>()) EngineLoop.CallMessage(mb, "OnTriggerEnter", a);
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>()) EngineLoop.CallMessage(mb, "OnTriggerEnter", b);
        }

        /// <summary>
        /// Only this object's own components get the events, where Unity sends a click to the
        /// nearest click handler up the parent chain.
        /// </summary>
        public static bool Click(GameObject go, TextWriter w = null)
        {
            var comps = go.GetComponents<Component>();
            if (!comps.Any(c => c is IPointerClickHandler || c is IPointerDownHandler)) { w?.WriteLine("nothing to click at " + PathOf(go.transform)); return false; }
            var data = new PointerEventData(EventSystem.current);
            foreach (var h in comps.OfType<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in comps.OfType<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in comps.OfType<IPointerClickHandler>()) if (h is Component c && c) h.OnPointerClick(data);
            return true;
        }
    }
}
