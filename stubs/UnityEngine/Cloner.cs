// The engine's plain stand-in: Object.Instantiate's copy of an object tree, pointing inner references at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Assembly Engine = typeof(Object).Assembly;

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Tuple<Vector3, Quaternion> at)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) { Object o = original.ShallowCopy(); o.name = original.name + "(Clone)"; return o; }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            bool wasBuilding = EngineLoop.s_BuildingAsset;
            EngineLoop.s_BuildingAsset = false;
            GameObject root = CloneTree(src, map, pairs);
            EngineLoop.s_BuildingAsset = wasBuilding;
            root.name = src.name + "(Clone)";
            root.m_ActiveSelf = false;
            foreach (var kv in pairs) CopyFields(kv.Key, kv.Value, map, 0);
            Transform rt = root.transform;
            if (parent != null) { rt.m_Parent = parent; parent.m_Children.Add(rt); }
            if (at != null) { rt.position = at.Item1; rt.rotation = at.Item2; }
            else if (parent != null && worldPositionStays) { rt.position = src.transform.position; rt.rotation = src.transform.rotation; }
            root.SetActive(src.m_ActiveSelf);
            return original is GameObject ? root : (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform, new Type[0]) { tag = src.tag, layer = src.layer };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (c.m_Destroyed) continue;
                Component n = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
                if (!(c is Transform)) { n.m_GameObject = go; go.m_Components.Add(n); }
                map[c] = n;
                pairs.Add(new KeyValuePair<Component, Component>(c, n));
            }
            foreach (Transform ch in src.transform.m_Children)
            {
                GameObject cc = CloneTree(ch.gameObject, map, pairs);
                cc.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cc.transform);
            }
            return go;
        }

        static bool IsFramework(Assembly a) { string n = a.GetName().Name; return n.StartsWith("System") || n.StartsWith("Microsoft") || n == "mscorlib" || n == "netstandard"; }

        internal static bool Serialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (f.DeclaringType.Assembly == Engine) return true;
            return (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && f.FieldType != typeof(object) && !f.FieldType.IsInterface;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f)) continue;
                    object v = CopyValue(f.GetValue(src), f.DeclaringType.Assembly == Engine, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
        }

        static object CopyValue(object v, bool engine, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the clone here. Unity's serializer instead turns a null
            // serialized array or List into an empty one, and a null field of a [Serializable]
            // class into a new instance.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Delegate || depth > 10) return Skip;
            // Reusing an earlier copy means two fields that shared one instance still share one
            // copy, and cycles stay cycles. Unity's serializer writes plain [Serializable] class
            // instances inline, so shared instances come back as separate copies.
            if (map.TryGetValue(v, out object seen)) return seen;
            if (v is Array a)
            {
                Type et = t.GetElementType();
                if (typeof(Delegate).IsAssignableFrom(et)) return Skip;
                Array n = Array.CreateInstance(et, a.Length);
                map[v] = n;
                for (int i = 0; i < a.Length; i++) { object e = CopyValue(a.GetValue(i), engine, map, depth + 1); n.SetValue(e == Skip ? null : e, i); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                if (typeof(Delegate).IsAssignableFrom(t.GetGenericArguments()[0])) return Skip;
                var n = (IList)Activator.CreateInstance(t);
                map[v] = n;
                foreach (object e in (IList)v) { object c = CopyValue(e, engine, map, depth + 1); n.Add(c == Skip ? null : c); }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                if (!engine) return Skip;
                var n = (IDictionary)Activator.CreateInstance(t);
                map[v] = n;
                foreach (DictionaryEntry e in (IDictionary)v) { object c = CopyValue(e.Value, engine, map, depth + 1); n[e.Key] = c == Skip ? null : c; }
                return n;
            }
            if (t.Assembly != Engine && !(t.IsSerializable && !IsFramework(t.Assembly))) return engine ? v : Skip;
            object copy;
            // The copy takes the value's runtime type, so a subclass instance held in a base-typed
            // field stays a subclass. Unity's serializer writes such a field by its declared type,
            // so its clone would hold the base type.
            try { copy = Activator.CreateInstance(t, true); } catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(t); }
            map[v] = copy;
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
