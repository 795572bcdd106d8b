// The engine's plain stand-in: reads a view (a prefab or scene the game loads by name) from its small text file and makes its objects.
// A view is lines "key: value" ('#' starts a comment):
//   object: Name            starts a root object (lines before the first one describe a root named after the file)
//   tag: X / layer: 5       tag and layer of the current root
//   component: TypeName     a component on the current root (engine or game type, by name or full name)
//   array: field N          length of every array or list field of that name (else 0; an asset array: N empty slots)
//   add: path TypeName      one more component on the object at path below the root (made if missing)
//   set: path member value  sets a field or property (or active/name/tag) on the object at path ("." is the root) or on the asset named path
//   asset: Name TypeName    a plain asset (ScriptableObject, Texture2D, Sprite, ...) the view hands back; "set:" can name it as a value
//                           (an AnimationClip's events: "set: Clip events 1.5 Function arg, 3 Other", each "time Function [string]")
//   on: path target Method [arg]  the Button/Toggle/InputField/ScrollRect at path calls Method of the object at target (a persistent call);
//                           Method(ParamType) or Method() names the overload (else the one with fewest parameters)
//   prefab: path            the object at path is a prefab asset the fields point at: out of the scene, never awoken itself
// Every public or [SerializeField] field of a GameObject or component type on a game component is filled with a new child
// object named after the field carrying that component, recursively (to MaxDepth, not repeating a type on its own branch);
// a filled child whose field "set:" points elsewhere is no part of the prefab and is dropped. A field of a plain
// serializable class left null gets a new one, as the engine gives it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public class View
    {
        public readonly List<GameObject> Roots = new List<GameObject>();
        public readonly List<Object> Assets = new List<Object>();
        public Object Main => Roots.Count > 0 ? Roots[0] : Assets.FirstOrDefault();
        public IEnumerable<Object> All => Roots.Cast<Object>().Concat(Assets);
    }

    public static class ViewLoader
    {
        public static int MaxDepth = 6, MaxObjects = 20000;
        [ThreadStatic] static int s_Made;
        [ThreadStatic] static HashSet<GameObject> s_Filled;
        public static readonly List<string> SceneDirs = new List<string>();
        static readonly string[] Keys = { "object", "tag", "layer", "component", "array", "add", "set", "asset", "on", "prefab" };
        public static string AppRoot => Path.GetFullPath(Path.Combine(Application.dataPath, ".."));

        class Spec { public string Name, Tag = "Untagged"; public int Layer; public List<string> Comps = new List<string>(), Prefabs = new List<string>(); public List<string[]> Adds = new List<string[]>(), Sets = new List<string[]>(), Ons = new List<string[]>(); }

        public static bool IsView(string text)
        {
            foreach (string raw in text.Split('\n'))
            {
                string l = raw.Trim();
                if (l.Length == 0 || l.StartsWith("#")) continue;
                int i = l.IndexOf(':');
                return i > 0 && Keys.Contains(l.Substring(0, i).Trim());
            }
            return false;
        }

        public static View Build(string text, string defaultName, bool asset)
        {
            var specs = new List<Spec>();
            var arrays = new Dictionary<string, int>();
            var assets = new List<string[]>();
            var globalSets = new List<string[]>();
            Spec cur = null;
            foreach (string raw in text.Split('\n'))
            {
                string l = raw.Trim();
                if (l.Length == 0 || l.StartsWith("#")) continue;
                int i = l.IndexOf(':');
                if (i <= 0) continue;
                string key = l.Substring(0, i).Trim(), val = l.Substring(i + 1).Trim();
                string[] w = val.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (key == "object") { cur = new Spec { Name = val }; specs.Add(cur); continue; }
                if (key == "array") { if (w.Length == 2) arrays[w[0]] = int.Parse(w[1], CultureInfo.InvariantCulture); continue; }
                if (key == "asset") { assets.Add(w); continue; }
                if (cur == null && key != "set") { cur = new Spec { Name = defaultName }; specs.Add(cur); }
                switch (key)
                {
                    case "tag": cur.Tag = val; break;
                    case "layer": cur.Layer = int.Parse(val, CultureInfo.InvariantCulture); break;
                    case "component": cur.Comps.Add(val); break;
                    case "add": cur.Adds.Add(w); break;
                    case "on": cur.Ons.Add(w); break;
                    case "prefab": cur.Prefabs.Add(val); break;
                    case "set": (cur == null ? globalSets : cur.Sets).Add(SplitSet(val)); break;
                }
            }
            var view = new View();
            s_Made = 0;
            s_Filled = new HashSet<GameObject>();
            bool was = EngineLoop.s_BuildingAsset;
            EngineLoop.s_BuildingAsset = asset;
            try
            {
                foreach (string[] a in assets)
                {
                    Type t = a.Length > 1 ? EngineLoop.FindType(a[1]) : typeof(TextAsset);
                    if (t == null) { Debug.LogError("view " + defaultName + ": unknown asset type " + a[1]); continue; }
                    var o = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
                    o.name = a[0];
                    view.Assets.Add(o);
                }
                foreach (Spec s in specs) view.Roots.Add(MakeRoot(s, arrays, view));
                foreach (string[] s in globalSets) SetOn(view, null, s);
            }
            finally { EngineLoop.s_BuildingAsset = was; }
            return view;
        }

        static string[] SplitSet(string val)
        {
            string[] w = val.Split(new[] { ' ', '\t' }, 3, StringSplitOptions.RemoveEmptyEntries);
            return w.Length == 3 ? w : new[] { w.ElementAtOrDefault(0), w.ElementAtOrDefault(1), "" };
        }

        static GameObject MakeRoot(Spec s, Dictionary<string, int> arrays, View view)
        {
            var go = new GameObject(s.Name, true, new Type[0]) { tag = s.Tag, layer = s.Layer };
            bool live = !EngineLoop.s_BuildingAsset;
            if (live) go.m_ActiveSelf = false;
            foreach (string n in s.Comps)
            {
                Type t = EngineLoop.FindType(n);
                if (t == null || !typeof(Component).IsAssignableFrom(t)) { Debug.LogError("view " + s.Name + ": unknown component " + n); continue; }
                go.AddComponent(t);
            }
            foreach (Component c in go.m_Components.ToArray()) Fill(c, go, 0, new List<Type> { c.GetType() }, arrays);
            foreach (string[] a in s.Adds)
            {
                Type t = a.Length > 1 ? EngineLoop.FindType(a[1]) : null;
                if (t == null) { Debug.LogError("view " + s.Name + ": unknown component in add: " + string.Join(" ", a)); continue; }
                GameObject target = At(go, a[0], true);
                Component c = target.GetComponent(t) ?? target.AddComponent(t);
                Fill(c, target, 1, new List<Type> { t }, arrays);
            }
            foreach (string[] on in s.Ons)
            {
                GameObject src = At(go, on[0], true), dst = on.Length > 2 ? At(go, on[1], false) : null;
                Component target = dst == null ? null : dst.m_Components.FirstOrDefault(c => EngineLoop.FindMethod(c.GetType(), on[2]) != null);
                if (target == null) { Debug.LogError("view " + s.Name + ": no method for on: " + string.Join(" ", on)); continue; }
                var l = src.AddComponent<ViewListener>();
                l.m_Target = target; l.m_Method = on[2]; l.m_Arg = on.Length > 3 ? string.Join(" ", on.Skip(3)) : "";
                ParameterInfo[] ps = EngineLoop.FindMethod(target.GetType(), on[2]).GetParameters();
                if (ps.Length == 1 && typeof(Object).IsAssignableFrom(ps[0].ParameterType) && l.m_Arg.Length > 0) l.m_ObjectArg = (Object)Convert(l.m_Arg, ps[0].ParameterType, view, go);
            }
            bool active = true;
            foreach (string[] st in s.Sets)
                if ((st[0] == "." || st[0] == "") && st[1] == "active") active = bool.Parse(st[2]); else SetOn(view, go, st);
            GameObject[] prefabs = s.Prefabs.Select(x => At(go, x, false)).ToArray();
            for (int i = 0; i < prefabs.Length; i++)
                if (prefabs[i] == null) Debug.LogError("view " + s.Name + ": nothing at prefab: " + s.Prefabs[i]);
                else { EngineLoop.Unregister(prefabs[i]); prefabs[i].transform.SetParent(null, false); }
            if (live) go.SetActive(active); else go.m_ActiveSelf = active;
            return go;
        }

        static GameObject At(GameObject root, string path, bool create)
        {
            if (path == "." || string.IsNullOrEmpty(path)) return root;
            Transform t = root.transform;
            foreach (string part in path.Split('/'))
            {
                Transform n = t.Find(part);
                if (n == null)
                {
                    if (!create) return null;
                    var child = new GameObject(part, true, new Type[0]);
                    child.transform.SetParent(t, false);
                    n = child.transform;
                }
                t = n;
            }
            return t.gameObject;
        }

        static bool Fillable(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); }
        static bool Plain(Type t) { return t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null; }
        /// <summary>
        /// A [HideInInspector] field is skipped here, so Fill leaves a null string, array, list or
        /// plain class in it as null, while Unity still serializes such a field and gives it an
        /// empty or new value.
        /// </summary>
        static bool Inspectable(FieldInfo f)
        {
            return !f.IsStatic && !f.IsNotSerialized && !f.IsInitOnly && !typeof(Delegate).IsAssignableFrom(f.FieldType)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsDefined(typeof(HideInInspector), true);
        }

        static void Fill(object c, GameObject host, int depth, List<Type> chain, Dictionary<string, int> arrays)
        {
            for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Inspectable(f)) continue;
                    Type ft = f.FieldType;
                    object cur = f.GetValue(c);
                    Type et = ft.IsArray && ft.GetArrayRank() == 1 ? ft.GetElementType() : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) ? ft.GetGenericArguments()[0] : null;
                    if (et != null)
                    {
                        if (cur != null && ((ICollection)cur).Count > 0) continue;
                        arrays.TryGetValue(f.Name, out int n);
                        bool fill = (Fillable(et) || Plain(et)) && depth < MaxDepth && !chain.Contains(et);
                        IList list = ft.IsArray ? Array.CreateInstance(et, fill || typeof(Object).IsAssignableFrom(et) ? n : 0) : (IList)Activator.CreateInstance(ft);
                        for (int i = 0; fill && i < n; i++)
                        {
                            object e = Make(et, host, f.Name + "[" + i + "]", depth, chain, arrays);
                            if (ft.IsArray) list[i] = e; else list.Add(e);
                        }
                        f.SetValue(c, list);
                    }
                    else if (Fillable(ft))
                    {
                        if (cur is Object o && o != null) continue;
                        if (depth >= MaxDepth || chain.Contains(ft)) continue;
                        f.SetValue(c, Make(ft, host, f.Name, depth, chain, arrays));
                    }
                    else if (Plain(ft) && cur == null && depth < MaxDepth && !chain.Contains(ft))
                    {
                        // Only a null plain field whose type is not already on this branch, and
                        // only below MaxDepth, gets an instance here, while Unity's serializer
                        // nests self-typed classes down to its own depth limit.
                        object p = Activator.CreateInstance(ft);
                        Fill(p, host, depth + 1, new List<Type>(chain) { ft }, arrays);
                        f.SetValue(c, p);
                    }
                    else if (ft == typeof(string) && cur == null) f.SetValue(c, "");
                }
        }

        static object Make(Type t, GameObject host, string name, int depth, List<Type> chain, Dictionary<string, int> arrays)
        {
            if (++s_Made == MaxObjects) Debug.LogWarning("view of " + host.transform.root.name + ": more than " + MaxObjects + " filled objects; filling stops");
            if (s_Made >= MaxObjects) return null;
            var child = new GameObject(name, true, new Type[0]);
            child.transform.SetParent(host.transform, false);
            s_Filled.Add(child);
            if (t == typeof(GameObject)) return child;
            if (Plain(t)) { object p = Activator.CreateInstance(t); Fill(p, child, depth + 1, new List<Type>(chain) { t }, arrays); return p; }
            if (typeof(Transform).IsAssignableFrom(t)) return child.transform;
            Component comp = child.AddComponent(t);
            Fill(comp, child, depth + 1, new List<Type>(chain) { t }, arrays);
            return comp;
        }

        static void SetOn(View view, GameObject root, string[] s)
        {
            object target = view.Assets.FirstOrDefault(a => a.name == s[0]);
            if (target == null && root != null) target = At(root, s[0], false);
            if (target == null) { Debug.LogError("view: nothing at " + s[0]); return; }
            if (target is GameObject go)
            {
                if (s[1] == "active") { go.SetActive(bool.Parse(s[2])); return; }
                if (s[1] == "name" || s[1] == "tag") { if (s[1] == "name") go.name = s[2]; else go.tag = s[2]; return; }
                // the game's components first: an engine component's own fields (Transform.m_Parent) may share a name with theirs
                foreach (Component c in go.m_Components.OrderBy(c => c.GetType().Assembly == typeof(Object).Assembly)) if (SetMember(c, s[1], s[2], view, root)) return;
                Debug.LogError("view: no member " + s[1] + " at " + s[0]);
            }
            else if (!SetMember(target, s[1], s[2], view, root)) Debug.LogError("view: no member " + s[1] + " on " + s[0]);
        }

        static bool SetMember(object target, string member, string value, View view, GameObject root)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags bf = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                FieldInfo f = t.GetField(member, bf);
                if (f != null) { object v = Convert(value, f.FieldType, view, root); Unfill(f.GetValue(target), v); f.SetValue(target, v); return true; }
                PropertyInfo p = t.GetProperty(member, bf);
                if (p != null && p.CanWrite) { p.SetValue(target, Convert(value, p.PropertyType, view, root)); return true; }
            }
            return false;
        }

        static void Unfill(object old, object now)
        {
            GameObject g = old as GameObject ?? (old as Component)?.gameObject;
            if (g == null || !s_Filled.Contains(g)) return;
            for (Transform t = (now as GameObject ?? (now as Component)?.gameObject)?.transform; t != null; t = t.parent) if (t.gameObject == g) return;
            EngineLoop.DestroyNow(g);
        }

        public static object ConvertValue(string v, Type t) { return Convert(v, t, null, null); }
        static object Convert(string v, Type t, View view, GameObject root)
        {
            if (typeof(Object).IsAssignableFrom(t))
            {
                Object a = view?.Assets.FirstOrDefault(x => x.name == v && t.IsInstanceOfType(x));
                if (a != null) return a;
                GameObject g = root == null ? null : At(root, v, false);
                if (g == null) return null;
                return t == typeof(GameObject) ? g : g.GetComponent(t);
            }
            if (t == typeof(string)) return v.Replace("\\n", "\n");
            if (t.IsEnum) return Enum.Parse(t, v, true);
            if (t.IsArray)
            {
                string[] parts = v.Length == 0 ? new string[0] : v.Split(',');
                Array a = Array.CreateInstance(t.GetElementType(), parts.Length);
                for (int i = 0; i < parts.Length; i++) a.SetValue(Convert(parts[i].Trim(), t.GetElementType(), view, root), i);
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return Activator.CreateInstance(t, Convert(v, t.GetGenericArguments()[0].MakeArrayType(), view, root));
            }
            if (t == typeof(AnimationEvent))
            {
                string[] w = v.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                return new AnimationEvent { time = float.Parse(w[0], CultureInfo.InvariantCulture), functionName = w[1], stringParameter = w.Length > 2 ? w[2] : "" };
            }
            if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color))
            {
                float[] f = v.Split(',').Select(x => float.Parse(x, CultureInfo.InvariantCulture)).ToArray();
                if (t == typeof(Vector2)) return new Vector2(f[0], f[1]);
                if (t == typeof(Vector3)) return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0);
                return new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1);
            }
            return System.Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }

        public static View LoadFile(string path, bool asset)
        {
            string name = Path.GetFileNameWithoutExtension(path);
            return Build(File.ReadAllText(path, Encoding.UTF8), name, asset);
        }

        public static string FindScene(string name)
        {
            foreach (AssetBundle b in AssetBundle.s_Loaded)
            {
                if (b.m_Path == null) continue;
                if (string.Equals(Path.GetFileNameWithoutExtension(b.m_Path), name, StringComparison.OrdinalIgnoreCase)) return b.m_Path;
                string p = Path.Combine(Path.GetDirectoryName(b.m_Path), name + ".unity");
                if (File.Exists(p)) return p;
            }
            foreach (string d in SceneDirs.Concat(new[] { Path.Combine(AppRoot, "Res", "Scene"), Path.Combine(AppRoot, "Res", "UI") }))
            {
                string p = Path.Combine(d, name + ".unity");
                if (File.Exists(p)) return p;
            }
            return null;
        }

        public static View LoadScene(string name)
        {
            string path = FindScene(name);
            if (path == null) { Debug.LogWarning("Scene view '" + name + "' not found; nothing loaded"); return new View(); }
            return LoadFile(path, false);
        }
    }
}
