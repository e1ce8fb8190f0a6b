// Stand-in for the Unity engine (UnityEngine): GameObject, a named, tagged, layered holder of components
// with active state, component lookup and messages.
using System;
using System.Collections.Generic;
namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_active = true, m_keep;
        /// <summary>
        /// Plain fields here, so layer takes any int and tag any string. Unity reports a layer
        /// outside 0 to 31 and throws for a tag that is not defined in the project's tag list.
        /// </summary>
        public int layer;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Type.EmptyTypes) { }
        public GameObject(string name, params Type[] components)
        {
            m_name = name;
            bool rect = components != null && Array.IndexOf(components, typeof(RectTransform)) >= 0;
            m_transform = rect ? new RectTransform() : new Transform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            Engine.objects.Add(this);
            if (components != null) foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        // A bare GameObject for Instantiate: the Transform is made by the cloner.
        internal GameObject(string name, Transform tr)
        {
            m_name = name; m_transform = tr; tr.m_gameObject = this; m_components.Add(tr); Engine.objects.Add(this);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;
        public bool activeSelf => m_active;
        public bool activeInHierarchy
        {
            get { for (var t = m_transform; t != null; t = t.m_parent) if (!t.m_gameObject.m_active) return false; return true; }
        }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool before = activeInHierarchy;
            m_active = value;
            if (before != activeInHierarchy) Engine.SyncHierarchy(m_transform);
        }
        /// <summary>
        /// CompareTag is a plain string comparison in this stub. Unity reports a tag that is not
        /// defined instead of just returning false.
        /// </summary>
        public bool CompareTag(string t) => tag == t;

        // Components
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(m_transform is RectTransform)) ReplaceTransform(new RectTransform());
                return m_transform;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var rt in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (rt != null && GetComponent(rt) == null) AddComponent(rt);
            // No DisallowMultipleComponent check is made, so a second component of such a type is
            // added here, while Unity refuses it and returns null.
            var c = Cloner.Create(type);
            c.m_gameObject = this;
            m_components.Add(c);
            if (c is MonoBehaviour mb)
            {
                if (Cloner.IsGame(type)) Cloner.ApplyDefaults(mb);
                Engine.Register(mb);
                Engine.Sync(mb);
            }
            return c;
        }
        void ReplaceTransform(Transform n)
        {
            var o = m_transform;
            n.m_gameObject = this;
            n.m_localPosition = o.m_localPosition; n.m_localRotation = o.m_localRotation; n.m_localScale = o.m_localScale;
            n.m_parent = o.m_parent; n.m_children = o.m_children;
            foreach (var ch in n.m_children) ch.m_parent = n;
            if (o.m_parent != null) o.m_parent.m_children[o.m_parent.m_children.IndexOf(o)] = n;
            m_components[0] = n; m_transform = n; o.m_destroyed = true;
        }

        public T GetComponent<T>() { foreach (var c in m_components) if (c is T t) return t; return default; }
        public Component GetComponent(Type type) { foreach (var c in m_components) if (type.IsInstanceOfType(c)) return c; return null; }
        public Component GetComponent(string type) { foreach (var c in m_components) if (c.GetType().Name == type) return c; return null; }
        public T[] GetComponents<T>() { var r = new List<T>(); foreach (var c in m_components) if (c is T t) r.Add(t); return r.ToArray(); }
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => Collect(type, false, true).ToArray();

        // Depth-first self and children; only active objects unless includeInactive.
        internal List<Component> Collect(Type type, bool children, bool includeInactive, bool first = false)
        {
            var r = new List<Component>();
            if (!children || includeInactive || activeInHierarchy) Walk(m_transform, type, children, includeInactive, first, r);
            return r;
        }
        static bool Walk(Transform t, Type type, bool children, bool inactive, bool first, List<Component> r)
        {
            var go = t.m_gameObject;
            if (!inactive && !go.m_active) return false;
            foreach (var c in go.m_components) if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return true; }
            if (children) foreach (var ch in t.m_children.ToArray()) if (Walk(ch, type, true, inactive, first, r)) return true;
            return false;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) { var l = Collect(typeof(T), true, includeInactive, true); return l.Count > 0 ? (T)(object)l[0] : default; }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) { var l = Collect(type, true, includeInactive, true); return l.Count > 0 ? l[0] : null; }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect(typeof(T), true, includeInactive).ConvertAll(c => (T)(object)c).ToArray();
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> result) { result.Clear(); result.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public void GetComponentsInChildren<T>(List<T> result) => GetComponentsInChildren(false, result);
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Collect(type, true, includeInactive).ToArray();

        internal List<Component> CollectUp(Type type, bool includeInactive, bool first)
        {
            var r = new List<Component>();
            for (var t = m_transform; t != null; t = t.m_parent)
            {
                if (!includeInactive && !t.m_gameObject.activeInHierarchy) continue;
                foreach (var c in t.m_gameObject.m_components) if (type.IsInstanceOfType(c)) { r.Add(c); if (first) return r; }
            }
            return r;
        }
        public T GetComponentInParent<T>() { var l = CollectUp(typeof(T), false, true); return l.Count > 0 ? (T)(object)l[0] : default; }
        public Component GetComponentInParent(Type type) { var l = CollectUp(type, false, true); return l.Count > 0 ? l[0] : null; }
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => CollectUp(typeof(T), includeInactive, false).ConvertAll(c => (T)(object)c).ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => CollectUp(type, includeInactive, false).ToArray();

        // Messages
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool got = activeInHierarchy && Engine.Send(this, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            bool got = false;
            foreach (var t in Engine.Subtree(m_transform)) if (t.m_gameObject.activeInHierarchy) got |= Engine.Send(t.m_gameObject, methodName, parameter);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName) => SendMessageUpwards(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, object value) => SendMessageUpwards(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
        {
            bool got = false;
            for (var t = m_transform; t != null; t = t.m_parent) if (t.m_gameObject.activeInHierarchy) got |= Engine.Send(t.m_gameObject, methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver!");
        }

        // Static finds (active objects only)
        public static GameObject Find(string name)
        {
            if (name.Contains('/'))
            {
                var parts = name.Trim('/').Split('/', 2);
                foreach (var go in Engine.objects.ToArray())
                    if (!go.m_destroyed && go.m_transform.m_parent == null && go.m_name == parts[0])
                    { var t = go.m_transform.Find(parts[1]); if (t != null && t.gameObject.activeInHierarchy) return t.gameObject; }
                return null;
            }
            foreach (var go in Engine.objects.ToArray()) if (!go.m_destroyed && go.m_name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) { var a = FindGameObjectsWithTag(tag); return a.Length > 0 ? a[0] : null; }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and so null from
        /// FindGameObjectWithTag, while Unity throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.FindAll(go => !go.m_destroyed && go.tag == tag && go.activeInHierarchy).ToArray();
    }
}
