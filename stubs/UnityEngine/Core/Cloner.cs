// Stand-in for the Unity engine (UnityEngine): Instantiate and the serializer's defaults. Game components
// copy their serialized fields (public or [SerializeField]) as Unity's serializer would; the engine's own
// components (types of this assembly) copy all their fields. References into the cloned hierarchy are
// pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        /// <summary>
        /// Past this depth values are neither filled with defaults nor copied, and in game fields
        /// they come out null. Unity's serializer only stops after 10 nested levels.
        /// </summary>
        const int MaxDepth = 7;
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();
        static readonly Dictionary<Type, bool> s_refs = new Dictionary<Type, bool>();

        internal static bool IsGame(Type t) => t.Assembly != typeof(Cloner).Assembly;
        static bool IsBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform) || t == typeof(object) || t == typeof(ValueType);
        static bool IsEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.FullName == "UnityEngine.Events.UnityEventBase") return true;
            return false;
        }
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        static Type ElementType(Type t) => t.IsArray ? t.GetElementType() : IsList(t) ? t.GetGenericArguments()[0] : null;

        // What Unity's serializer stores of a game type's field.
        static bool Serializable(Type t, bool inCollection = false)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            var et = ElementType(t);
            if (et != null) return !inCollection && (!t.IsArray || t.GetArrayRank() == 1) && Serializable(et, true);
            // Any struct passes here, with or without [Serializable], so Instantiate copies a game
            // field of a custom struct type. Unity serializes a custom struct only when it carries
            // [Serializable] and otherwise leaves such a field out of the copy.
            if (t.IsValueType || IsEvent(t)) return true;
            return !t.IsAbstract && !t.IsInterface && !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t);
        }

        // Fields declared by game types: the serialized ones. By engine types: all of them.
        static List<FieldInfo> Fields(Type type)
        {
            if (s_fields.TryGetValue(type, out var l)) return l;
            l = new List<FieldInfo>();
            for (var t = type; t != null && !IsBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(Flags))
                {
                    if (f.IsLiteral) continue;
                    if (IsGame(t) && (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))) continue;
                    l.Add(f);
                }
            return s_fields[type] = l;
        }
        static bool HasRefs(Type t)
        {
            if (s_refs.TryGetValue(t, out var r)) return r;
            s_refs[t] = false;
            r = Fields(t).Exists(f => !f.FieldType.IsPrimitive && !f.FieldType.IsEnum && (!f.FieldType.IsValueType || HasRefs(f.FieldType)));
            return s_refs[t] = r;
        }

        internal static Component Create(Type t)
        {
            try { return (Component)Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return (Component)RuntimeHelpers.GetUninitializedObject(t); }
        }
        static object New(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsAbstract || t.IsInterface) return null;
            try { return Activator.CreateInstance(t, true); }
            catch (Exception) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        // Unity never leaves a serialized string, array, List or [Serializable] class null.
        static object Default(Type t, int depth)
        {
            if (depth > MaxDepth || t.IsValueType || typeof(Object).IsAssignableFrom(t)) return null;
            var v = New(t);
            if (v != null && !t.IsArray && !IsList(t) && t != typeof(string) && !IsEvent(t)) FillDefaults(v, depth + 1);
            return v;
        }
        static void FillDefaults(object o, int depth)
        {
            foreach (var f in Fields(o.GetType()))
                if (IsGame(f.DeclaringType) && f.GetValue(o) == null) f.SetValue(o, Default(f.FieldType, depth));
        }
        internal static void ApplyDefaults(MonoBehaviour mb) => FillDefaults(mb, 0);

        static object Copy(object v, Type declared, Dictionary<Object, Object> map, bool game, int depth)
        {
            if (v == null) return game ? Default(declared, depth) : null;
            if (v is Object o) return map.TryGetValue(o, out var c) ? c : o;
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal || v is Type) return v;
            if (v is Delegate) return null;
            // A UnityEvent comes out as a new event with no listeners. Unity's Instantiate copies
            // the persistent listeners stored in the serialized event.
            if (IsEvent(t)) return New(t);
            if (depth > MaxDepth) return game ? null : v;
            if (v is Array a)
            {
                if (a.Rank != 1) return a.Clone();
                var et = t.GetElementType();
                var n = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(Copy(a.GetValue(i), et, map, game, depth + 1), i);
                return n;
            }
            if (IsList(t))
            {
                var et = t.GetGenericArguments()[0];
                var n = (IList)Activator.CreateInstance(t);
                foreach (var item in (IList)v) n.Add(Copy(item, et, map, game, depth + 1));
                return n;
            }
            if (t.IsValueType)
            {
                if (HasRefs(t)) CopyFields(v, v, map, depth + 1, true);
                return v;
            }
            if (!t.IsDefined(typeof(SerializableAttribute), false)) return v;
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1, false);
            return copy;
        }
        // Copies fields from a to b; with onlyRefs only the fields that may hold references (b is a's box).
        static void CopyFields(object a, object b, Dictionary<Object, Object> map, int depth, bool onlyRefs)
        {
            foreach (var f in Fields(a.GetType()))
            {
                var ft = f.FieldType;
                if (onlyRefs && (ft.IsPrimitive || ft.IsEnum)) continue;
                f.SetValue(b, Copy(f.GetValue(a), ft, map, IsGame(f.DeclaringType), depth));
            }
        }

        internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation, Transform parent, bool worldStays)
        {
            // Here a null original is logged and gives null, while Unity throws an
            // ArgumentException with this message.
            if (!original) { Debug.LogError("The Object you want to instantiate is null."); return null; }
            var srcGo = original as GameObject ?? (original as Component)?.m_gameObject;
            if (srcGo == null)
            {
                var o = original.ShallowClone();
                o.m_name = original.m_name + "(Clone)";
                CopyFields(original, o, new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance), 0, false);
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var src = srcGo.m_transform;
            var root = CloneTree(src, map);
            root.m_gameObject.m_name = srcGo.m_name + "(Clone)";
            foreach (var kv in map)
                if (kv.Key is Component c && !(kv.Key is Transform)) CopyComponent(c, (Component)kv.Value, map);

            if (parent == null || position == null && worldStays)
            {
                root.m_localPosition = position ?? src.position;
                root.m_localRotation = rotation ?? src.rotation;
                if (parent != null) root.SetParent(parent, true);
            }
            else
            {
                root.SetParent(parent, false);
                if (position != null) { root.position = position.Value; root.rotation = rotation.Value; }
            }
            foreach (var t in Engine.Subtree(root))
                foreach (var c in t.m_gameObject.m_components.ToArray())
                    if (c is MonoBehaviour mb) Engine.Register(mb);
            if (root.m_gameObject.activeInHierarchy) Engine.SyncHierarchy(root);
            return map[original];
        }

        static Transform CloneTree(Transform src, Dictionary<Object, Object> map)
        {
            var sg = src.m_gameObject;
            var tr = src is RectTransform ? new RectTransform() : new Transform();
            var go = new GameObject(sg.m_name, tr) { layer = sg.layer, tag = sg.tag, m_active = sg.m_active, hideFlags = sg.hideFlags };
            map[sg] = go; map[src] = tr;
            tr.m_localPosition = src.m_localPosition; tr.m_localRotation = src.m_localRotation; tr.m_localScale = src.m_localScale;
            if (src is RectTransform) CopyFields(src, tr, map, 0, false);
            foreach (var c in sg.m_components)
            {
                if (c is Transform) continue;
                var n = Create(c.GetType());
                n.m_gameObject = go;
                go.m_components.Add(n);
                map[c] = n;
            }
            foreach (var ch in src.m_children)
            {
                var nc = CloneTree(ch, map);
                nc.m_parent = tr; tr.m_children.Add(nc);
            }
            return tr;
        }

        static void CopyComponent(Component a, Component b, Dictionary<Object, Object> map)
        {
            if (a is Behaviour ba) ((Behaviour)b).m_enabled = ba.m_enabled;
            b.hideFlags = a.hideFlags;
            CopyFields(a, b, map, 0, false);
        }
    }
}
