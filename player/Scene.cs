// The scene, built in code (no scene file): one GameObject for each of the game's scene singletons (the
// classes with a `public static X Global`), blank placeholders for the UI objects and prefabs that their
// fields name, and the prefabs with real structure that the jobs need (Prefabs.cs). Prefabs live under an
// inactive holder, as assets do: they get no life cycle, and their clones are active scene objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        public static GameObject PrefabHolder;
        static readonly Dictionary<Type, Component> Singletons = new Dictionary<Type, Component>();
        const BindingFlags Fields = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        // game/ beside player/ in the source tree, as the build recorded it.
        public static string GameFolder() => Path.GetFullPath(typeof(Scene).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "GameFolder").Value);

        public static T Get<T>() where T : Component => (T)Singletons[typeof(T)];

        public static void Build()
        {
            EngineHost.SceneLoader = _ => Build();
            Singletons.Clear();
            PrefabHolder = new GameObject("Prefabs");
            PrefabHolder.SetActive(false);
            var roots = new List<GameObject>();
            foreach (Type t in typeof(GameManager).Assembly.GetTypes().OrderBy(x => x.Name))
            {
                FieldInfo g = t.GetField("Global", BindingFlags.Public | BindingFlags.Static);
                if (g == null || g.FieldType != t || !t.IsSubclassOf(typeof(MonoBehaviour)) || t.IsAbstract) continue;
                Component kept = (Component)UnityEngine.Object.FindObjectOfType(t);
                if (kept != null) { Singletons[t] = kept; continue; }
                var go = new GameObject(t.Name);
                go.SetActive(false);
                Singletons[t] = go.AddComponent(t);
                go.AddComponent<NetworkView>();
                roots.Add(go);
            }
            roots.AddRange(BuildStructure());
            foreach (Component c in Singletons.Values.ToList()) Fill(c, c.transform, UiParent(c), 0);
            Setup();
            foreach (GameObject go in roots.Where(r => r.transform.parent == null).OrderBy(r => Array.IndexOf(AwakeFirst, r.name) is int i && i >= 0 ? i : AwakeFirst.Length)) go.SetActive(true);
        }

        // A null field that names a GameObject or a component gets a blank placeholder named after it, as a
        // child (UI ones under the canvas or menu screen that shows them, UiParent, or under the component's Root that shows and hides them); one that names a prefab gets it
        // under the holder; one that names a singleton's type gets the singleton. Fields that the game sets while it runs (the selection, the active ship...) stay empty.
        static readonly System.Text.RegularExpressions.Regex Runtime = new System.Text.RegularExpressions.Regex(
            "^(Selected|Hovered|Grabbed|Dragged|DragFrom|Active|Connected|Preview|ChangeFor|ChangeKeyFor|From$|To$|ShipToSave|engineeringBay|RepairBy|SellBy|ConstructionBy|DebugDetected|Target|crewMember$)|Instance$");
        static void Fill(object holder, Transform at, Transform uiAt, int depth)
        {
            foreach (FieldInfo f in holder.GetType().GetFields(Fields).OrderBy(x => x.Name != "Root"))
            {
                if (f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null)) continue;
                object value = f.GetValue(holder);
                Type t = f.FieldType;
                if (value != null && !(value is UnityEngine.Object) && !t.IsArray && !t.IsGenericType && t.IsSerializable && t.Assembly == typeof(GameManager).Assembly && depth < 2) { Fill(value, at, uiAt, depth + 1); continue; }
                if (value is UnityEngine.Object o && o != null) continue;
                if (t != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(t) || t.IsAbstract)) continue;
                if (Singletons.TryGetValue(t, out Component single)) { f.SetValue(holder, single); continue; }
                bool prefab = f.Name.IndexOf("Prefab", StringComparison.OrdinalIgnoreCase) >= 0;
                bool game = t.Assembly == typeof(GameManager).Assembly;
                if (depth > 2 || (!prefab && Runtime.IsMatch(f.Name)) || (game && depth > 0 && !prefab) || typeof(Collider).IsAssignableFrom(t) || t == typeof(Rigidbody)) continue;
                var go = new GameObject(f.Name);
                bool ui = t == typeof(GameObject) || t == typeof(RectTransform) || t.Namespace == "UnityEngine.UI" || game;
                go.transform.SetParent(prefab ? PrefabHolder.transform : ui ? uiAt : at, false);
                if (f.Name == "Root") uiAt = go.transform;
                if (t == typeof(GameObject)) { f.SetValue(holder, go); continue; }
                if (t == typeof(PointLineRenderer)) go.AddComponent<LineRenderer>();
                Component made = t == typeof(Transform) ? go.transform : go.GetComponent(t) ?? go.AddComponent(t);
                f.SetValue(holder, made);
                if (made is MonoBehaviour) Fill(made, go.transform, go.transform, depth + 1);
            }
        }
    }
}
