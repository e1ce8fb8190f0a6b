// The HUD's scene parts: the in-game menu's labels, the selection markers, the selected module's control
// panel, the overlay toggles, the help window's tips, and the tutorial: its button in the main menu, its stages and triggers.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        /// <summary>
        /// Creates a named UI object under parent with UiObject, at the given active state, and
        /// adds a T to it.
        /// </summary>
        static T HudPart<T>(string name, Transform parent, bool active) where T : Component => UiObject(name, parent, active).AddComponent<T>();

        /// <summary>
        /// Builds the HUD pieces the game expects in the scene and wires them together. It runs
        /// over objects that Get already finds.
        /// </summary>
        static partial void SetupHud()
        {
            GameManager gm = Get<GameManager>();
            MainMenu menu = Get<MainMenu>();
            // Each in-game menu entry gets a Text child carrying its label.
            foreach (string label in new[] { "Continue", "Options", "Save & Exit", "Exit without save" })
                UiObject(label + " Label", menu.RootIngameMenu.transform, true).AddComponent<Text>().text = label;
            CameraController cam = Get<CameraController>();
            // The camera holders are re-chained base, B, A, then the game's camera holder. Each
            // one is nested inside the one before, so turning an outer holder carries all the
            // inner ones with it.
            cam.CameraHolderBase.SetParent(null, false);
            cam.CameraHolderB.SetParent(cam.CameraHolderBase, false);
            cam.CameraHolderA.SetParent(cam.CameraHolderB, false);
            gm.CameraHolder.SetParent(cam.CameraHolderA, false);
            // The rig starts as ResetPan leaves it: the camera, turned 180 on its holder (GameManager.ActivateGameGUI),
            // looks down with +z up on the screen.
            cam.TargetRotation = cam.CurrentRotation = new Vector3(-90, 180, 0);
            SelectionManager sel = Get<SelectionManager>();
            sel.ActivatorHoverGUI.Target.AddComponent<ScreenFollow>();
            sel.ActivatorSelectedGUI.Target.AddComponent<ScreenFollow>();
            // Distinct stops a model listed for several planets from getting more than one
            // collider.
            foreach (GameObject model in Get<WorldCreator>().Planets.Distinct()) model.AddComponent<SphereCollider>();
            ControlPanelController panel = HudPart<ControlPanelController>("ControlPanel", gm.CanvasGameUI.transform, true);
            Fill(panel, panel.transform, panel.transform, 0);

            GameGUI gui = Get<GameGUI>();
            // The GUI's status colours are set to Unity's built-in colours.
            gui.ColorBlue = Color.blue; gui.ColorGreen = Color.green; gui.ColorYellow = Color.yellow; gui.ColorRed = Color.red; gui.ColorGrey = Color.grey;
            gui.CanvasRoot = gm.CanvasGameUI.transform;
            gui.ShipIconsRoot.SetParent(gui.CanvasRoot, false);
            // Each overlay toggle calls its setter with the new state, so switching it shows or
            // hides that overlay.
            gui.Inventory.onValueChanged.AddListener(gui.SetShowStorages);
            gui.Crew.onValueChanged.AddListener(gui.SetShowCrew);
            gui.Connectors.onValueChanged.AddListener(gui.SetShowConnectors);
            gui.Joints.onValueChanged.AddListener(gui.SetShowJoints);
            // The help window starts hidden; the tips window is built inside it.
            gui.HelpWindow.SetActive(false);
            TipsWindow tips = HudPart<TipsWindow>("TipsWindow", gui.HelpWindow.transform, true);
            tips.Tips = new GameObject[3];
            // Three tips, named Tip 1 to Tip 3, are created inactive.
            for (int i = 0; i < tips.Tips.Length; i++) tips.Tips[i] = UiObject("Tip " + (i + 1), tips.transform, false);
            Fill(tips, tips.transform, tips.transform, 1);

            // The tutorial world: the same scene with WorldCreator.TutorialWorld set, entered from its menu button.
            Button start = UiObject("Tutorial", menu.MainScreen.transform, true).AddComponent<Button>();
            UiObject("Tutorial Label", start.transform, true).AddComponent<Text>().text = "Tutorial";
            CreateNewWorldWindow create = Get<SelectWorldWindow>().createNewWorldWindow;
            // The global tutorial flag is set before CreateNewWorld runs, so the world it creates
            // is the tutorial one.
            start.onClick.AddListener(() => { WorldCreator.Global.TutorialWorld = true; create.CreateNewWorld(); });
            TutorialManager tutorial = Get<TutorialManager>();
            tutorial.TutorialWindow.SetActive(false);
            // The fitter lets the description object size itself to its text.
            tutorial.DescriptionText.gameObject.AddComponent<ContentSizeFitter>();
            TutorialTrigger camera = cam.tutorialTriggerCameraReset;
            TutorialStage first = HudPart<TutorialStage>("Stage Camera", tutorial.transform, false);
            first.Description = "Reset the camera view";
            // The camera controller's own reset trigger is moved under the first stage and becomes
            // its only trigger.
            camera.transform.SetParent(first.transform, false);
            first.Triggers = new[] { camera };
            TutorialStage second = HudPart<TutorialStage>("Stage Trade", tutorial.transform, false);
            second.Description = "Open the trade panel";
            TutorialTrigger trade = second.gameObject.AddComponent<TutorialTrigger>();
            // The second stage's trigger waits for the event named "TradePanelOpen".
            trade.WaitForEvent = "TradePanelOpen";
            second.Triggers = new[] { trade };
            // The stages are listed camera first, then trade.
            tutorial.Stages = new[] { first, second };
        }
    }
}
