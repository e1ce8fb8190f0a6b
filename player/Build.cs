// Building: the build menu at the screen's left with one category of module buttons laid out in a grid, the
// module info panel, the reputation that unlocks the larger modules, the engineering bay's task lines and its
// controller (hover a module, Ctrl + right button), the camera looking down at the ship (its cursor places
// modules), and a builder ship on the respawn panel.
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    // Unity's grid layout of a list (the build menu's): cells of 64 px, four a row, from the content's top left corner.
    public class UiGrid : MonoBehaviour
    {
        void LateUpdate()
        {
            int i = 0;
            foreach (Transform c in transform)
                if (c.gameObject.activeSelf) { c.localPosition = new Vector3(32 + 64 * (i % 4), -32 - 64 * (i / 4), 0); i++; }
        }
    }

    public static partial class Scene
    {
        static partial void SetupBuild()
        {
            SpawnWindow spawn = Get<SpawnWindow>();
            spawn.RootGUI.AddComponent<RectTransform>();
            ModuleBuildCategory category = UiObject("Modules", spawn.RootGUI.transform, true).AddComponent<ModuleBuildCategory>();
            category.Name = UiObject("Name", category.transform, true).AddComponent<Text>();
            category.Content = UiObject("Content", category.transform, true);
            category.Content.transform.localPosition = new Vector3(20, 700, 0);
            category.Content.AddComponent<UiGrid>();
            spawn.Categories = new[] { category };
            ((RectTransform)spawn.IconPrefab.IconTexture.gameObject.AddComponent<RectTransform>()).sizeDelta = new Vector2(64, 64);
            Named("Shield Generator").LevelThreshold = Named("Warp Drive").LevelThreshold = 50;

            ModuleInfoPanel info = Get<ModuleInfoPanel>();
            info.ResourceName = new[] { UiObject("ResourceName", info.Root, true).AddComponent<Text>() };
            info.ResourceAmount = new[] { UiObject("ResourceAmount", info.Root, true).AddComponent<Text>() };
            info.RequiredLevelValue.transform.SetParent(info.RequiredLevelRoot.transform, false);

            BuildTaskRenderer tasks = Named("Engineering Bay").GetComponent<EngineeringBay>().RendererPrefab;
            tasks.LinePrefab = Part("TaskLine", PrefabHolder.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
            tasks.PointPrefab = Part("TaskPoint", PrefabHolder.transform).transform;
            EditorSystem editor = Get<EditorSystem>();
            editor.MaterialRed = new Material((Shader)null) { name = "Red" };
            editor.MaterialGreen = new Material((Shader)null) { name = "Green" };
            editor.gameObject.AddComponent<EngineeringBayController>();
            // The project's layer collision matrix: the joints' icons are for the cursor only, and a placement
            // preview meets modules, not the AI's and radars' search spheres.
            for (int layer = 0; layer < 32; layer++) Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ModuleJoint"), layer);
            Physics.IgnoreLayerCollision(LayerMask.NameToLayer("ModulePreview"), LayerMask.NameToLayer("TargetFinder"));

            // The builder: the command module with a docking port ahead, an engineering bay fed from a container of
            // iron, a charged battery, food for the crew.
            ShipCore ship = ShipRoot("Builder");
            ship.AttachAllOnStart = true;
            Place(ship, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            Place(ship, Named("Docking Port"), 0, 2);
            ModuleCore iron = Place(ship, Named("Cargo Container"), 0, 0);
            Filled(iron, 5, 15);
            Place(ship, Named("Engineering Bay"), 0, -1).GetComponent<Connector>().AutoAttachTo = iron.gameObject;
            Filled(Place(ship, Named("Battery"), 1, 0, 90), 18, 100);
            Filled(Place(ship, Named("Cargo Container"), 1, 1), 19, 10);
            OfferOnRespawn(ship);
        }
    }
}
