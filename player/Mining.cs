// Mining: the miner among the respawn ships (mining laser and planet extractor ahead, each switched by a
// module hotkey; ore and gas cargo, a cargo gate, a radar that shows asteroids, a generator fed with uranium),
// the planet layer that gas collectors see, the ring of sector arcs on the selected asteroid with the
// hovered sector's panel, and the shards of a mined-out asteroid: debris that carries ice.
using System.Linq;
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupMining()
        {
            Get<GameManager>().GasCollectorLayerMask = LayerMask.GetMask("Planet");
            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            ModuleCore Prefab(string name) => modules.First(m => m.name == name);
            Hotkey(Prefab("Mining Laser"), "Laser on/off", KeyCode.L);
            Hotkey(Prefab("Planet Extractor"), "Extractor on/off", KeyCode.K);
            Prefab("Mining Laser").GetComponent<MiningLaser>().MiningRate = 20;

            // Cargo, fuel and the engine on the middle line, so a full hold or tank does not turn the ship while it thrusts.
            ShipCore ship = ShipRoot("Miner");
            ship.AttachAllOnStart = true;
            Place(ship, Prefab("Cargo Gate"), 0, 2);
            Place(ship, Prefab("Planet Extractor"), -1, 1);
            ModuleCore command = Place(ship, Prefab("Command Module"), 0, 1);
            command.GetComponent<CommandModule>().Active = true;
            command.GetComponent<EngineController>().PreferReactionWheel = true;
            Place(ship, Prefab("Mining Laser"), 1, 1);
            Place(ship, Prefab("Radar"), -1, 0);
            Storage fuel = Place(ship, Prefab("Fuel Tank"), 0, 0).GetComponent<Storage>();
            fuel.ContentID = 11;
            fuel.ContentVolume = 10;
            Storage battery = Place(ship, Prefab("Battery"), 1, 0).GetComponent<Storage>();
            battery.ContentID = 18;
            battery.ContentVolume = 100;
            Place(ship, Prefab("Fuel Tank"), -1, -1);
            Place(ship, Prefab("Cargo Container"), 0, -1);
            Place(ship, Prefab("Reaction Wheel"), 1, -1, 90);
            Storage uranium = Place(ship, Prefab("Cargo Container"), 0, -2).GetComponent<Storage>();
            uranium.ContentID = 16;
            uranium.ContentVolume = 10;
            Place(ship, Prefab("Generator"), -1, -2).GetComponent<Connector>().AutoAttachTo = uranium.gameObject;
            Place(ship, Prefab("Engine"), 0, -3, 180).GetComponent<Connector>().AutoAttachTo = fuel.gameObject;
            PlayerRespawner respawner = Get<PlayerRespawner>();
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(ship.gameObject).ToArray();

            AsteroidUI ring = Get<AsteroidUI>();
            ring.SectorArcs = new AsteroidSectorUI[8];
            for (int i = 0; i < 8; i++)
                ring.SectorArcs[i] = Part("Arc " + i, ring.Root, typeof(MeshRenderer), typeof(AsteroidSectorUI)).GetComponent<AsteroidSectorUI>();
            ring.gameObject.AddComponent<AsteroidSectorPanel>();

            foreach (GameObject rock in Get<AsteroidSpawnerOrbital>().AsteroidPrefabs)
                for (int i = 0; i < 3; i++)
                {
                    GameObject shard = Part("Shard", rock.GetComponent<AsteroidMineral>().ShardsPrefab.transform,
                        typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer), typeof(NetworkView), typeof(Debris));
                    shard.layer = 0;
                    shard.GetComponent<Rigidbody>().useGravity = false;
                    shard.GetComponent<SphereCollider>().radius = 0.2f;
                    shard.transform.localPosition = Quaternion.Euler(0, 120 * i, 0) * Vector3.forward;
                    shard.GetComponent<Debris>().Content = new Debris.ContentResource { ID = 13, Amount = 10 };
                }
        }

        static void Hotkey(ModuleCore module, string name, KeyCode key)
        {
            module.gameObject.AddComponent<HotkeyController>().Actions = new[] { new HotkeyController.Action
                { Function = "SwitchActive", Name = name, Hotkey = new KeyCombination { keyCode = key } } };
        }
    }
}
