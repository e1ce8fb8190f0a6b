// Ship blueprints: the save-name window (its input names the file, its Save button), the overwrite window
// (Overwrite, Change name), the saved-ship list in a window that a button opens, the entries' picture hidden
// until one loads, the placement circle at the cursor that finds ships, and the file the Workshop button uploads.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static void WindowButton(GameObject window, string name, string label, UnityAction action, bool close = true)
        {
            Button b = UiObject(name, window.transform, true).AddComponent<Button>();
            UiObject("Label", b.transform, true).AddComponent<Text>().text = label;
            if (close) b.onClick.AddListener(() => window.SetActive(false));
            b.onClick.AddListener(action);
        }

        static partial void SetupBlueprints()
        {
            ShipSaver saver = Get<ShipSaver>();
            InputField input = saver.NewFileNameInputField;
            input.transform.SetParent(saver.WindowChangeFileName.transform, false);
            input.textComponent = UiObject("Text", input.transform, true).AddComponent<Text>();
            input.onValueChanged.AddListener(saver.SetSaveNewShipWithName);
            WindowButton(saver.WindowChangeFileName, "SaveShipButton", "Save", () => saver.SaveSelectedShipToFile());
            saver.WindowChangeFileName.SetActive(false);
            saver.TextFileNameAlreadyExist.transform.SetParent(saver.WindowFileNameAlreadyExist.transform, false);
            WindowButton(saver.WindowFileNameAlreadyExist, "OverwriteShipButton", "Overwrite", () => saver.SaveSelectedShipToFile(true));
            WindowButton(saver.WindowFileNameAlreadyExist, "ChangeShipNameButton", "Change name", saver.BeginChangeFileNameToAvoidOverwrite);
            saver.WindowFileNameAlreadyExist.SetActive(false);
            // The starter ship's name, which the save window suggests; the Workshop button uploads that file.
            Get<PlayerRespawner>().ShipsPrefabs[0].GetComponentInChildren<CommandModule>(true).Name = saver.FileToUpload = "Shuttle";

            SaveShipTool tool = Get<SaveShipTool>();
            Transform canvas = Get<GameManager>().CanvasGameUI.transform;
            GameObject ships = UiObject("SavedShipsWindow", canvas, false);
            tool.GroupRoot.SetParent(ships.transform, false);
            WindowButton(ships, "WorkshopButton", "Upload to Workshop", saver.UploadToWorkshop, false);
            WindowButton(canvas.gameObject, "SavedShipsButton", "Ships", () => ships.SetActive(!ships.activeSelf), false);
            tool.SavedShipGUIPrefab.Screenshot.gameObject.SetActive(false);

            CursorSpaceChecker checker = Get<CursorSpaceChecker>();
            checker.layer = LayerMask.GetMask("Ship");
            Part("Circle", checker.CircleTransform, typeof(LineRenderer));
        }
    }
}
