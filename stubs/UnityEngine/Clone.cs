// Stand-in for the Unity engine (UnityEngine): what Object.Instantiate copies, as Unity's
// serialization would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Clones a tree: new components of the same types; a script's public and [SerializeField]
    /// fields (all fields of a stand-in's own component) copied; references into the tree, in
    /// lists and arrays too, pointing at the clones; UnityEvents keep their persistent calls only.
    /// </summary>
    internal static class Cloner
    {
        internal static Dictionary<object, object> Clone(GameObject src)
        {
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            Build(src, null, map);
            foreach (var pair in new List<KeyValuePair<object, object>>(map))
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
            return map;
        }

        static void Build(GameObject s, Transform parent, Dictionary<object, object> map)
        {
            var g = new GameObject(s.name);
            g.SetActiveSilently(s.activeSelf);
            map[s] = g;
            var st = (RectTransform)s.transform;
            var gt = (RectTransform)g.transform;
            // Only these four transform values are copied, because this stub's RectTransform has
            // no anchors or pivot to carry over.
            gt.localPosition = st.localPosition; gt.localScale = st.localScale; gt.localRotation = st.localRotation; gt.sizeDelta = st.sizeDelta;
            map[st] = gt;
            if (parent != null) gt.SetParentSilently(parent);
            foreach (var comp in s.components)
            {
                if (comp is Transform) continue;
                var c = (Component)Activator.CreateInstance(comp.GetType(), true);
                g.Attach(c);
                if (comp is Behaviour b) ((Behaviour)c).SetEnabledSilently(b.enabled);
                map[comp] = c;
            }
            foreach (var child in s.transform.children.ToArray()) Build(child.gameObject, gt, map);
        }

        static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool own = t.Assembly == typeof(Cloner).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!own && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsNotSerialized || (!own && !Serialized(f.FieldType))) continue;
                    f.SetValue(to, Copy(f.GetValue(from), map));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (t.IsArray) return Serialized(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
            // A field of a plain class type is skipped in this stub, even when the class is marked
            // Serializable, so it stays at its default in the clone, whereas Unity serializes such
            // a class and gives the clone its own copy.
            return t.IsValueType;
        }

        static object Copy(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            if (v is UnityEventBase e) return e.CloneWith(x => x != null && map.TryGetValue(x, out var m) ? (Object)m : x);
            if (v is Array a)
            {
                var na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map), i);
                return na;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) nl.Add(Copy(item, map));
                return nl;
            }
            return v;
        }
    }
}
