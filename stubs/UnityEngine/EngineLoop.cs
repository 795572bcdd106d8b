// The engine's plain stand-in: the frame loop, object registry and component lifecycle in the engine's order.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        internal class Invocation { public string Name; public float At, Rate; }
        static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly HashSet<GameObject> s_Live = new HashSet<GameObject>();
        static readonly List<KeyValuePair<Object, float>> s_DestroyQueue = new List<KeyValuePair<Object, float>>();
        internal static readonly List<AsyncOperation> s_Pending = new List<AsyncOperation>();
        static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();
        [ThreadStatic] internal static bool s_BuildingAsset;
        static bool s_Dirty;
        public static bool QuitRequested;

        internal static void Register(GameObject go) { if (s_BuildingAsset) return; s_All.Add(go); s_Live.Add(go); }
        internal static void Unregister(GameObject go) { s_All.Remove(go); s_Live.Remove(go); foreach (Transform ch in go.transform.m_Children) Unregister(ch.gameObject); }
        internal static bool IsLive(GameObject go) { return s_Live.Contains(go); }
        internal static IEnumerable<GameObject> AllObjects() { return s_All.ToArray().Where(g => !g.m_Destroyed); }
        public static IEnumerable<GameObject> Roots() { return AllObjects().Where(g => g.transform.parent == null); }

        public static Type FindType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out Type t)) return t;
                Assembly engine = typeof(Object).Assembly;
                var asms = AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == engine ? 0 : a.GetReferencedAssemblies().Any(r => r.Name == engine.GetName().Name) ? 1 : 2);
                foreach (Assembly a in asms)
                {
                    t = a.GetType(name, false);
                    if (t == null) try { t = a.GetTypes().Where(x => x.Name == name || x.FullName == name).OrderBy(x => x.IsNested).FirstOrDefault(); } catch (ReflectionTypeLoadException) { }
                    if (t != null) break;
                }
                if (t != null) s_Types[name] = t;
                return t;
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            var key = (type, name);
            lock (s_Methods)
            {
                if (s_Methods.TryGetValue(key, out MethodInfo m)) return m;
                // "Name(Type)" or "Name()" binds that overload, as the engine binds a listener to one signature; a plain name the one with fewest parameters
                int p = name.IndexOf('(');
                string method = p < 0 ? name : name.Substring(0, p), sig = p < 0 ? null : name.Substring(p + 1).TrimEnd(')');
                for (Type t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition
                            && (sig == null || sig == string.Join("", x.GetParameters().Select(y => y.ParameterType.Name))))
                        .OrderBy(x => x.GetParameters().Length).FirstOrDefault();
                s_Methods[key] = m;
                return m;
            }
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null || m.GetParameters().Length != 0) return;
            try
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
        }

        internal static bool CallMessage(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { value });
                if (r is IEnumerator e) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            return true;
        }

        internal static void WakeComponent(Component c)
        {
            if (!(c is MonoBehaviour mb) || c.m_Destroyed) return;
            if (!mb.m_Awoken) { mb.m_Awoken = true; Call(mb, "Awake"); }
            if (mb.m_Enabled && !mb.m_OnEnabled && !mb.m_Destroyed && mb.gameObject.activeInHierarchy) { mb.m_OnEnabled = true; Call(mb, "OnEnable"); }
        }
        internal static void EnableBehaviour(Behaviour b) { WakeComponent(b); }
        internal static void DisableBehaviour(Behaviour b)
        {
            if (b is MonoBehaviour mb && mb.m_OnEnabled) { mb.m_OnEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void Activate(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (Component c in go.m_Components.ToArray()) { WakeComponent(c); if (!go.activeInHierarchy) return; }
            foreach (Transform ch in go.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf) Activate(ch.gameObject);
        }

        internal static void Deactivate(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { DisableBehaviour(mb); mb.StopAllCoroutines(); }
            foreach (Transform ch in go.transform.m_Children.ToArray()) if (ch.gameObject.m_ActiveSelf) Deactivate(ch.gameObject);
        }

        internal static void ScheduleDestroy(Object obj, float t) { s_DestroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy) Deactivate(go);
                DestroyTree(go);
                go.transform.m_Parent?.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
            }
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted.");
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) { DisableBehaviour(mb); mb.StopAllCoroutines(); mb.CancelInvoke(); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
                c.gameObject?.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else obj.m_Destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); mb.CancelInvoke(); if (mb.m_Awoken) Call(mb, "OnDestroy"); }
            foreach (Transform ch in go.transform.m_Children.ToArray()) DestroyTree(ch.gameObject);
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            go.m_Destroyed = true;
            s_Live.Remove(go);
            s_Dirty = true;
        }

        static List<MonoBehaviour> ActiveBehaviours()
        {
            var res = new List<MonoBehaviour>();
            foreach (GameObject go in s_All.ToArray())
                if (!go.m_Destroyed && go.transform.m_Parent == null && go.m_ActiveSelf && s_Live.Contains(go)) Collect(go, res);
            return res;
        }
        static void Collect(GameObject go, List<MonoBehaviour> res)
        {
            foreach (Component c in go.m_Components) if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) res.Add(mb);
            foreach (Transform ch in go.transform.m_Children) if (ch.gameObject.m_ActiveSelf) Collect(ch.gameObject, res);
        }

        static bool Running(MonoBehaviour mb) { return !mb.m_Destroyed && mb.gameObject != null && mb.gameObject.activeInHierarchy; }

        public static void Tick(float deltaTime)
        {
            Time.Advance(deltaTime);
            foreach (var op in s_Pending.ToArray()) { s_Pending.Remove(op); try { op.Finish(); } catch (Exception e) { Debug.LogException(e); } }
            var list = ActiveBehaviours();
            foreach (var mb in list)
                if (!mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) { mb.m_Started = true; Call(mb, "Start"); }
            foreach (var mb in list) if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "Update");
            foreach (var mb in list)
            {
                if (mb.m_Invokes.Count > 0 && Running(mb)) foreach (var inv in mb.m_Invokes.ToArray())
                {
                    if (Time.time < inv.At || mb.m_Destroyed) continue;
                    if (inv.Rate > 0) inv.At += inv.Rate; else mb.m_Invokes.Remove(inv);
                    CallMessage(mb, inv.Name, null);
                }
                if (mb.m_Coroutines.Count > 0 && Running(mb)) foreach (var co in mb.m_Coroutines.ToArray()) if (co.Ready(false)) co.Step();
            }
            Animation.Step(deltaTime);
            foreach (var mb in list) if (mb.m_Started && mb.isActiveAndEnabled && !mb.m_Destroyed) Call(mb, "LateUpdate");
            foreach (var mb in list) if (mb.m_Coroutines.Count > 0 && Running(mb)) foreach (var co in mb.m_Coroutines.ToArray()) if (co.Ready(true)) co.Step();
            foreach (var kv in s_DestroyQueue.ToArray())
                if (kv.Value <= Time.time) { s_DestroyQueue.Remove(kv); if (kv.Key) DestroyNow(kv.Key); }
            if (s_Dirty) { s_All.RemoveAll(g => g.m_Destroyed); s_Dirty = false; }
            Input.EndFrame();
        }

        public static void Quit()
        {
            foreach (var mb in ActiveBehaviours()) Call(mb, "OnApplicationQuit");
            // This stub only sets the flag that ends the host loops. Unity, after
            // OnApplicationQuit, also disables and destroys every object, so OnDisable and
            // OnDestroy run on quit there.
            QuitRequested = true;
        }

        internal static void UnloadScene()
        {
            foreach (GameObject go in Roots().ToArray()) if (!go.m_DontDestroy) DestroyNow(go);
        }

        public static void Reset()
        {
            foreach (GameObject go in Roots().ToArray()) DestroyNow(go);
            s_All.Clear(); s_Live.Clear(); s_DestroyQueue.Clear(); s_Pending.Clear(); AssetBundle.s_Loaded.Clear();
            QuitRequested = false;
            Time.ResetClock();
            Input.Reset();
        }
    }
}
