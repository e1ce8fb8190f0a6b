// Resources: the connector icons and the drag line of cables, the storage icons that resources are dragged
// between, the control panels of storages, generators and production facilities, the parts storages' panels,
// a deployable solar array in the build menu, and a workshop ship on the respawn panel: a generator beside
// a uranium container (not yet cabled), a battery, the solar array, a production facility from iron to ammo,
// an electrolyzer fed with ice and power, hydrogen, food in two containers, and two parts storages.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static T ResUi<T>(string name, Transform parent, float size, bool target = true) where T : Graphic
        {
            T g = UiObject(name, parent, true).AddComponent<T>();
            g.raycastTarget = target;
            ((RectTransform)g.transform).sizeDelta = new Vector2(size, size);
            return g;
        }

        static T Panel<T>(string name) where T : MonoBehaviour
        {
            T p = UiObject(name, Get<GameManager>().CanvasGameUI.GetComponentInChildren<ControlPanelController>(true).Root.transform, true).AddComponent<T>();
            Fill(p, p.transform, p.transform, 1);
            return p;
        }

        static partial void SetupResources()
        {
            GameManager gm = Get<GameManager>();

            // Cables: a connector's icon is hit on the Connector layer and draws its cable as a Bezier curve.
            ConnectorCore cables = Get<ConnectorCore>();
            cables.MaterialConnectorIconInput = Blank();
            cables.MaterialConnectorIconOutput = Blank();
            ConnectorRenderer icon = cables.ConnectorRendererPrefab;
            icon.gameObject.layer = LayerMask.NameToLayer("Connector");
            icon.gameObject.AddComponent<SphereCollider>().radius = 0.3f;
            icon.bezierQubic = icon.gameObject.AddComponent<BezierQubic>();
            icon.bezierQubic.FirstPoint = icon.PointObjectA;
            icon.bezierQubic.OtherPoint = icon.PointObjectB;
            icon.ConnectorLine.enabled = false;
            cables.pointLineRenderer.ConnectedLineRenderer = cables.pointLineRenderer.GetComponent<LineRenderer>();
            cables.pointLineRenderer.gameObject.SetActive(false);

            // Storage icons: the content's icon is grabbed, the storage's own icon takes the drop.
            StorageIcon storageIcon = Get<StorageIconCore>().StorageIconPrefab;
            storageIcon.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(80, 80);
            storageIcon.gameObject.AddComponent<Image>();
            ResourceIcon content = ResUi<Image>("ResourceIcon", storageIcon.ContentIconPrefab.transform, 80).gameObject.AddComponent<ResourceIcon>();
            storageIcon.ContentIconPrefab.Icon = content;
            content.Symbol = ResUi<Text>("Symbol", content.transform, 20, false);
            content.Count = ResUi<Text>("Count", content.transform, 20, false);
            content.TextureA = ResUi<Image>("TextureA", content.transform, 20, false);
            content.TextureB = ResUi<Image>("TextureB", content.transform, 20, false);
            Get<StorageIconCore>().CanvasUI = gm.CanvasGameUI.transform;
            Get<ResourceTransferPanel>().Root.SetActive(false); // closed until a drop or a trade opens it

            // The control panels of the selected module; one lists its hotkeys.
            Panel<HotkeyControllerCP>("HotkeysPanel");
            Panel<StoragePanel>("StoragePanel");
            PowerGeneratorCP generator = Panel<PowerGeneratorCP>("PowerGeneratorCP");
            generator.ActiveToggle = UiObject("GeneratorToggle", generator.Root.transform, true).AddComponent<Toggle>();
            generator.ActiveToggle.onValueChanged.AddListener(generator.SetActive);
            ProductionFacilityCP factory = Panel<ProductionFacilityCP>("ProductionFacilityCP");
            factory.ActiveToggle = UiObject("FactoryToggle", factory.Root.transform, true).AddComponent<Toggle>();
            factory.ActiveToggle.onValueChanged.AddListener(factory.SetActive);

            // Parts storages: a panel per opened storage with one icon per part.
            ControlPanelRenderer parts = UiObject("ControlPanelRenderer", gm.CanvasGameUI.transform, true).AddComponent<ControlPanelRenderer>();
            parts.CanvasGameUI = gm.CanvasGameUI.transform;
            PartsStorageCP partsPanel = ResUi<Image>("PartsStorageCP", PrefabHolder.transform, 120).gameObject.AddComponent<PartsStorageCP>();
            partsPanel.Highlight = partsPanel.GetComponent<Image>();
            partsPanel.gameObject.AddComponent<UiGrid>();
            partsPanel.PartIconPrefab = ResUi<Image>("PartIcon", PrefabHolder.transform, 40).gameObject.AddComponent<PartIcon>();
            partsPanel.PartIconPrefab.Icon = partsPanel.PartIconPrefab.GetComponent<Image>();
            partsPanel.PartIconPrefab.CountLabel = ResUi<Text>("Count", partsPanel.PartIconPrefab.transform, 40, false);
            parts.PartsStorageCpPrefab = partsPanel;

            // A deployable solar array that turns its panels to one side or the other (SwitchDirection).
            ModuleCore array = Module("Solar Array", typeof(PowerSource), typeof(SolarPanel));
            SolarPanel solar = Get<SolarPanel>(array);
            solar.Efficiency = 0.2f;
            solar.AreaSize = 10;
            solar.Deploy = true;
            solar.Cover1 = Child<Transform>(array, "Cover1");
            solar.Cover2 = Child<Transform>(array, "Cover2");
            solar.Panels = Child<Transform>(array, "Panels");
            solar.boxCollider = Child<BoxCollider>(array, "PanelsCollider");
            solar.SpaceChecker = Child<TriggerBoundsCheck>(array, "SpaceChecker");
            solar.SegmentPrefab = Part("Segment", PrefabHolder.transform).transform;
            solar.NumberOfSegments = 2;
            solar.SegmentWidth = 0.5f;
            solar.RotationAxis = Vector3.right;
            solar.AngleSmoothFactor = 0.3f;
            foreach (MonoBehaviour c in array.GetComponentsInChildren<MonoBehaviour>(true)) Art(c);
            Hotkeys(solar, Act("SwitchDirection", "Switch direction"));
            Get<SpawnWindow>().Objects = ModulePrefabs.ToArray();

            // The facility draws more than the generator gives; the electrolyzer is on (nothing switches it).
            Named("Production Facility").GetComponent<PowerConsumer>().Consumption = 20;
            Named("Electrolyzer").GetComponent<Electrolyzer>().Active = true;

            // The workshop, its storages named by content: three rows of five modules round the command module, one below.
            ShipCore ship = ShipRoot("Workshop");
            ship.AttachAllOnStart = true;
            ModuleCore Add(string prefab, string name, float x, float z, float angle = 0)
            {
                ModuleCore m = Place(ship, Named(prefab), x, z, angle);
                m.name = name;
                return m;
            }
            Storage Stock(string prefab, string name, float x, float z, int id, float amount) => Filled(Add(prefab, name, x, z), id, amount);
            PartsStorage stock = Add("Parts Storage", "Parts A", -2, 1).GetComponentInChildren<PartsStorage>(true);
            stock.PartIDs.Add(0);
            stock.PartCounts.Add(150);
            Add("Generator", "Generator", -1, 1);
            Stock("Cargo Container", "Uranium", 0, 1, 16, 50);
            Storage battery = Stock("Battery", "Battery", 1, 1, 18, 50);
            Add("Parts Storage", "Parts B", 2, 1);
            Stock("Cargo Container", "Food", -2, 0, 19, 20);
            Storage hydrogen = Stock("Fuel Tank", "Hydrogen", -1, 0, 11, 50);
            Add("Command Module", "Command Module", 0, 0).GetComponent<CommandModule>().Active = true;
            Add("Solar Array", "Solar Array", 1, 0, 90);
            Storage oxygen = Add("Fuel Tank", "Oxygen", 2, 0).GetComponent<Storage>();
            ProductionFacility facility = Add("Production Facility", "Production Facility", -1, -1).GetComponent<ProductionFacility>();
            facility.Consumes[0].AutoAttachTo = Stock("Cargo Container", "Iron", -2, -1, 5, 20).gameObject;
            facility.Produce[0].AutoAttachTo = Add("Cargo Container", "Ammo", 0, -1).gameObject;
            Electrolyzer electrolyzer = Add("Electrolyzer", "Electrolyzer", 1, -1).GetComponent<Electrolyzer>();
            electrolyzer.IceConnector.AutoAttachTo = Stock("Cargo Container", "Ice", 2, -1, 13, 20).gameObject;
            electrolyzer.powerConnector.AutoAttachTo = battery.gameObject;
            electrolyzer.HydrogenConnector.AutoAttachTo = hydrogen.gameObject;
            electrolyzer.OxygenConnector.AutoAttachTo = oxygen.gameObject;
            Stock("Cargo Container", "Food Store", 0, -2, 19, 90);
            OfferOnRespawn(ship);
        }
    }
}
