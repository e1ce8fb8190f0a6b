// The scene's real structure: what the jobs need beyond blank placeholders.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        // Objects whose Awake others' Awake relies on, as the scene's script order had them.
        static readonly string[] AwakeFirst = { "GameGUI", "PartsList", "SkillsList", "EventSystem" };

        /// <summary>
        /// Builds the object inactive before adding its components, so their Awake waits until the
        /// object is activated instead of running inside AddComponent.
        /// </summary>
        static GameObject SceneObject(string name, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        // Each area of the game adds its part of the scene in its own file.
        static partial void BuildWorld(List<GameObject> roots);
        static partial void BuildModules(List<GameObject> roots);
        /// <summary>
        /// A partial method with no body in any file compiles away, so an area without its own file
        /// leaves its call in Setup as nothing.
        /// </summary>
        static partial void SetupWorld();
        static partial void SetupModules();
        static partial void SetupSettings();
        static partial void SetupMultiplayer();
        static partial void SetupSaveLoad();
        static partial void SetupHud();
        static partial void SetupFlight();
        static partial void SetupBuild();
        static partial void SetupBlueprints();
        static partial void SetupResources();
        static partial void SetupMining();
        static partial void SetupTrade();
        static partial void SetupCombat();
        static partial void SetupAI();
        static partial void SetupDocking();
        static partial void SetupStation();
        static partial void SetupOrbits();
        static partial void SetupJoints();

        // The main menu's windows, each opened by GUIMenu.OpenMenu; the options serve both menus.
        static readonly System.Type[] MenuScreens = { typeof(CreateWorldGUI), typeof(SelectWorldWindow), typeof(ServerListGUI), typeof(Bookmarks), typeof(SteamGlobal) };
        /// <summary>
        /// Components of these types get their placeholders under MainMenu.Options rather than a
        /// screen of their own (see UiParent).
        /// </summary>
        static readonly System.Type[] OptionsParts = { typeof(GameSettings), typeof(InputEditor), typeof(LocalizationCore) };
        /// <summary>
        /// Maps a menu type to its screen object. BuildStructure fills it and UiParent reads it, so
        /// UiParent finds screens only after that build has run.
        /// </summary>
        static readonly Dictionary<System.Type, GameObject> Screens = new Dictionary<System.Type, GameObject>();

        /// <summary>
        /// Creates a UI object with a RectTransform. SetParent with false keeps its local position,
        /// rotation and scale rather than its world pose.
        /// </summary>
        static GameObject UiObject(string name, Transform parent, bool active)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        // Where a singleton's UI placeholders go: its menu screen, the options, the main menu, or the game's HUD.
        static Transform UiParent(Component c)
        {
            // The checks run in order: a registered menu screen wins, then the options parts, then
            // GameManager, MainMenu and GUIMenu on the main screen, and everything else goes on
            // the in-game canvas. For example, GameSettings goes to Options and CreateWorldGUI to
            // its own screen. BuildStructure must have set MainScreen, Options and CanvasGameUI
            // first.
            GameManager gm = Get<GameManager>();
            if (Screens.TryGetValue(c.GetType(), out GameObject screen)) return screen.transform;
            if (System.Array.IndexOf(OptionsParts, c.GetType()) >= 0) return Get<MainMenu>().Options.transform;
            if (c is GameManager || c is MainMenu || c is GUIMenu) return Get<MainMenu>().MainScreen.transform;
            return gm.CanvasGameUI.transform;
        }

        // Non-singleton scene objects, created before the placeholders are filled.
        static IEnumerable<GameObject> BuildStructure()
        {
            // An iterator: none of this runs until the caller enumerates it, and the first step
            // runs all the UI and camera setup before handing out PartsList.
            GameManager gm = Get<GameManager>();
            gm.networkView = gm.GetComponent<NetworkView>();
            gm.ShieldLayerID = LayerMask.NameToLayer("Shield");
            gm.Version = 0.8f;
            gm.CanvasMenu = UiObject("CanvasMenu", gm.transform, true);
            // The in-game canvas starts inactive and the menu canvas starts active.
            gm.CanvasGameUI = UiObject("CanvasGameUI", gm.transform, false);
            MainMenu menu = Get<MainMenu>();
            menu.RootMainMenu = UiObject("RootMainMenu", gm.CanvasMenu.transform, true);
            menu.RootIngameMenu = UiObject("RootIngameMenu", gm.CanvasMenu.transform, false);
            menu.MainScreen = UiObject("MainScreen", menu.RootMainMenu.transform, true);
            menu.Options = UiObject("Options", gm.CanvasMenu.transform, false);
            // The menu list starts with the main screen, followed by one screen per MenuScreens
            // entry in that order.
            Get<GUIMenu>().Menu = new List<GameObject> { menu.MainScreen };
            // Emptied first so a repeated build does not keep screens from an earlier one.
            Screens.Clear();
            foreach (string label in new[] { "New Game", "Load Game", "Multiplayer", "Options", "Exit" })
                UiObject(label + " Label", menu.MainScreen.transform, true).AddComponent<Text>().text = label;
            foreach (System.Type t in MenuScreens)
                Get<GUIMenu>().Menu.Add(Screens[t] = UiObject(t.Name + "Screen", menu.RootMainMenu.transform, false));
            GameObject cam = Get<CameraController>().gameObject;
            // The MainCamera tag is what Camera.main looks up.
            cam.AddComponent<Camera>();
            cam.tag = "MainCamera";
            // These three are created here, under the names listed in AwakeFirst.
            yield return SceneObject("PartsList", typeof(PartsList));
            yield return SceneObject("SkillsList", typeof(SkillsList));
            yield return SceneObject("EventSystem", typeof(EventSystem));
            // Partial methods cannot yield, so the world and module roots are collected into a
            // list first and handed out after the three above.
            var more = new List<GameObject>();
            BuildWorld(more);
            BuildModules(more);
            foreach (GameObject go in more) yield return go;
        }

        // A blank prefab gets the game's component that its clones are used through, with placeholders.
        static void Prefab(Component prefab, params System.Type[] components)
        {
            // Each added component is passed to Fill, with the prefab's own transform given for
            // both transform arguments.
            foreach (System.Type t in components) Fill(prefab.gameObject.AddComponent(t), prefab.transform, prefab.transform, 1);
        }

        // Values the scene's objects hold, after the placeholders exist.
        static void Setup()
        {
            GameSettings settings = Get<GameSettings>();
            CursorManager cursors = Get<CursorManager>();
            // Eight blank 32×32 cursor textures. Offsets matches their count and stays at zero
            // vectors.
            cursors.Cursors = new Texture2D[8];
            for (int i = 0; i < cursors.Cursors.Length; i++) cursors.Cursors[i] = new Texture2D(32, 32);
            cursors.Offsets = new Vector2[cursors.Cursors.Length];
            Prefab(Get<InputEditor>().ButtonsPrefab, typeof(InputEditorButtons));
            // Every public GameSettings field whose name starts with InputField is paired with the
            // field named by the rest of its name after those ten characters. A field InputFieldX
            // shows the value of field X as its text. The partner field must exist, or GetField
            // returns null and the lookup throws.
            foreach (FieldInfo f in typeof(GameSettings).GetFields().Where(f => f.Name.StartsWith("InputField")))
                ((InputField)f.GetValue(settings)).text = typeof(GameSettings).GetField(f.Name.Substring(10)).GetValue(settings).ToString();
            settings.Vsync.Options = new[] { "Off", "On" };
            settings.AA.Options = new[] { "Off", "2x", "4x", "8x" };
            settings.TextureQuality.Options = new[] { "Full", "Half", "Quarter" };
            // The audio and music scrollbars share a maximum of 10. The auto-save slider runs to
            // 30 in whole steps and reports changes to SetAutoSaveInterval.
            settings.controlElements.AudioScrollbar.maxValue = settings.controlElements.MusicScrollbar.maxValue = 10;
            settings.controlElements.SliderAutoSaveInterval.maxValue = 30;
            settings.controlElements.SliderAutoSaveInterval.wholeNumbers = true;
            settings.controlElements.SliderAutoSaveInterval.onValueChanged.AddListener(settings.SetAutoSaveInterval);
            // Global is set before the language loads, because LoadLocalization writes its texts
            // into LocalizationCore.Global.
            LocalizationCore localization = LocalizationCore.Global = Get<LocalizationCore>();
            FileBrowser.LoadLocalization("English");
            // FindObjectsOfTypeAll also reaches inactive buttons, and every one without an event
            // name loses its event target. The language button is wired afterwards, so this sweep
            // cannot clear it.
            foreach (DropDownButton d in Resources.FindObjectsOfTypeAll<DropDownButton>()) if (string.IsNullOrEmpty(d.EventName)) d.EventObject = null;
            localization.LanguageDropDownButton.EventObject = localization.gameObject;
            localization.LanguageDropDownButton.EventName = "SetLanguage";
            // The true flag includes inactive children, which is needed because CanvasGameUI
            // starts inactive. Activators that already have a target keep it.
            foreach (GameObjectActivator a in Get<GameManager>().CanvasGameUI.GetComponentsInChildren<GameObjectActivator>(true))
                a.Target = a.Target ?? new GameObject(a.name + " Target");
            // Each area's setup runs after the shared values above, in this fixed order.
            SetupWorld();
            SetupModules();
            SetupSettings();
            SetupMultiplayer();
            SetupSaveLoad();
            SetupHud();
            SetupFlight();
            SetupBuild();
            SetupBlueprints();
            SetupResources();
            SetupMining();
            SetupTrade();
            SetupCombat();
            SetupAI();
            SetupDocking();
            SetupStation();
            SetupOrbits();
            SetupJoints();
        }
    }
}
