// Resources: the connector icons and the drag line of cables, the storage icons that resources are dragged
// between, the control panels of storages, generators and production facilities, the parts storages' panels,
// a deployable solar array in the build menu, and a workshop ship on the respawn panel: a generator beside
// a uranium container (not yet cabled), a battery, the solar array, a production facility from iron to ammo,
// an electrolyzer fed with ice and power, fuel and food, and two parts storages.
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
            T p = UiObject(name, Get<GameManager>().CanvasGameUI.transform, true).AddComponent<T>();
            Fill(p, p.transform, p.transform, 1);
            return p;
        }

        static partial void SetupResources()
        {
            GameManager gm = Get<GameManager>();
            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            ModuleCore Named(string name) => modules.First(m => m.name == name);

            // Cables: a connector's icon is hit on the Connector layer and draws its cable as a Bezier curve.
            ConnectorCore cables = Get<ConnectorCore>();
            cables.MaterialConnectorIconInput = Blank();
            cables.MaterialConnectorIconOutput = Blank();
            ConnectorRenderer icon = cables.ConnectorRendererPrefab;
            icon.gameObject.layer = LayerMask.NameToLayer("Connector");
            icon.gameObject.AddComponent<SphereCollider>().radius = 0.15f;
            icon.bezierQubic = icon.gameObject.AddComponent<BezierQubic>();
            icon.bezierQubic.FirstPoint = icon.PointObjectA;
            icon.bezierQubic.OtherPoint = icon.PointObjectB;
            icon.ConnectorLine.enabled = false;
            cables.pointLineRenderer.gameObject.SetActive(false);

            // Storage icons: the content's icon is grabbed, the storage's own icon takes the drop.
            StorageIcon storageIcon = Get<StorageIconCore>().StorageIconPrefab;
            storageIcon.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(24, 24);
            storageIcon.gameObject.AddComponent<Image>();
            storageIcon.BuyOrSell.raycastTarget = false;
            ResourceIcon content = ResUi<Image>("ResourceIcon", storageIcon.ContentIconPrefab.transform, 20).gameObject.AddComponent<ResourceIcon>();
            storageIcon.ContentIconPrefab.Icon = content;
            content.Symbol = ResUi<Text>("Symbol", content.transform, 20, false);
            content.Count = ResUi<Text>("Count", content.transform, 20, false);
            content.TextureA = ResUi<Image>("TextureA", content.transform, 20, false);
            content.TextureB = ResUi<Image>("TextureB", content.transform, 20, false);
            Get<StorageIconCore>().CanvasUI = gm.CanvasGameUI.transform;

            // The control panels of the selected module.
            Panel<StoragePanel>("StoragePanel");
            Panel<PowerGeneratorCP>("PowerGeneratorCP");
            Panel<ProductionFacilityCP>("ProductionFacilityCP");

            // Parts storages: a panel per opened storage with one icon per part.
            ControlPanelRenderer parts = UiObject("ControlPanelRenderer", gm.CanvasGameUI.transform, true).AddComponent<ControlPanelRenderer>();
            parts.CanvasGameUI = gm.CanvasGameUI.transform;
            PartsStorageCP partsPanel = ResUi<Image>("PartsStorageCP", PrefabHolder.transform, 120).gameObject.AddComponent<PartsStorageCP>();
            partsPanel.Highlight = partsPanel.GetComponent<Image>();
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
            Get<SpawnWindow>().Objects = ModulePrefabs.ToArray();

            Named("Production Facility").GetComponent<PowerConsumer>().Consumption = 20;
            Named("Electrolyzer").GetComponent<Electrolyzer>().Active = true;

            ShipCore ship = ShipRoot("Workshop");
            ship.AttachAllOnStart = true;
            Storage Stock(ModuleCore prefab, float x, float z, int id, float amount)
            {
                Storage s = Place(ship, prefab, x, z).GetComponent<Storage>();
                s.ContentID = id;
                s.ContentVolume = amount;
                return s;
            }
            PartsStorage stock = Place(ship, Named("Parts Storage"), -2, 1).GetComponentInChildren<PartsStorage>(true);
            stock.PartIDs.Add(0);
            stock.PartCounts.Add(150);
            Place(ship, Named("Generator"), -1, 1);
            Stock(Named("Cargo Container"), 0, 1, 16, 50);
            Storage battery = Stock(Named("Battery"), 1, 1, 18, 50);
            Place(ship, Named("Parts Storage"), 2, 1);
            Stock(Named("Cargo Container"), -2, 0, 19, 20);
            Storage hydrogen = Stock(Named("Fuel Tank"), -1, 0, 11, 50);
            Place(ship, Named("Command Module"), 0, 0).GetComponent<CommandModule>().Active = true;
            Place(ship, array, 1, 0, 90);
            Storage oxygen = Place(ship, Named("Fuel Tank"), 2, 0).GetComponent<Storage>();
            Storage iron = Stock(Named("Cargo Container"), -2, -1, 5, 20);
            ProductionFacility factory = Place(ship, Named("Production Facility"), -1, -1).GetComponent<ProductionFacility>();
            factory.Consumes[0].AutoAttachTo = iron.gameObject;
            factory.Produce[0].AutoAttachTo = Place(ship, Named("Cargo Container"), 0, -1).gameObject;
            Electrolyzer electrolyzer = Place(ship, Named("Electrolyzer"), 1, -1).GetComponent<Electrolyzer>();
            electrolyzer.IceConnector.AutoAttachTo = Stock(Named("Cargo Container"), 2, -1, 13, 20).gameObject;
            electrolyzer.powerConnector.AutoAttachTo = battery.gameObject;
            electrolyzer.HydrogenConnector.AutoAttachTo = hydrogen.gameObject;
            electrolyzer.OxygenConnector.AutoAttachTo = oxygen.gameObject;
            Stock(Named("Cargo Container"), 0, -2, 19, 90);
            PlayerRespawner respawner = Get<PlayerRespawner>();
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(ship.gameObject).ToArray();
        }
    }
}
