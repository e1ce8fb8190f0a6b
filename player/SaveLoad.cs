// The save/load window as the scene had it: one window under the menu canvas that both menus open (GameGUI's
// Open...Menu), the in-game menu at GUIMenu.Menu[12] with its Save and Load, list entries with their toggle,
// the overwrite window with its label and button, and the green of the notifications.
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupSaveLoad()
        {
            GameManager gm = Get<GameManager>();
            GUIMenu guiMenu = Get<GUIMenu>();
            SelectWorldWindow window = Get<SelectWorldWindow>();
            GameObject screen = Screens[typeof(SelectWorldWindow)];
            window.transform.SetParent(gm.CanvasMenu.transform, false);
            screen.transform.SetParent(window.transform, false);
            screen.SetActive(true);
            guiMenu.Menu[guiMenu.Menu.IndexOf(screen)] = window.gameObject;
            while (guiMenu.Menu.Count <= 12) guiMenu.Menu.Add(Get<MainMenu>().RootIngameMenu);
            foreach (string label in new[] { "Save", "Load" })
                UiObject(label + " Label", Get<MainMenu>().RootIngameMenu.transform, true).AddComponent<Text>().text = label;
            window.SelectedFile = "";
            window.IconPrefab.gameObject.AddComponent<Toggle>();
            window.OverwriteFileNameLabel.transform.SetParent(window.OverwriteFileWindow.transform, false);
            window.OverwriteFileWindow.SetActive(false);
            Button overwrite = UiObject("Overwrite", window.OverwriteFileWindow.transform, true).AddComponent<Button>();
            UiObject("Label", overwrite.transform, true).AddComponent<Text>().text = "Overwrite";
            overwrite.onClick.AddListener(() => window.OverwriteFileWindow.SetActive(false));
            overwrite.onClick.AddListener(window.SaveWithOverride);
            window.InputFieldSaveFileName.transform.SetParent(window.SaveBlock.transform, false);
            window.WorldNameWindow.transform.SetParent(window.LoadSettingWindow.transform, false);
            Get<GameGUI>().ColorGreen = Color.green;
            // Set by a loaded world only; no base station in the scene.
            WorldCreator world = Get<WorldCreator>();
            Object.DestroyImmediate(world.BaseStation.gameObject);
            world.BaseStation = null;
        }
    }
}
