// Mining: the miner among the respawn ships (mining laser and planet extractor ahead, each switched by a
// module hotkey; ore and gas cargo, a cargo gate, a radar that shows asteroids, a generator fed with uranium),
// the planet layer that gas collectors see, the ring of sector arcs on the selected asteroid with the
// hovered sector's panel, and the shards of a mined-out asteroid: debris that carries ice.
using UnityEngine;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupMining()
        {
            Get<GameManager>().GasCollectorLayerMask = LayerMask.GetMask("Planet");
            Hotkeys(Named("Mining Laser"), Act("SwitchActive", "Laser on/off", KeyCode.L));
            Hotkeys(Named("Planet Extractor"), Act("SwitchActive", "Extractor on/off", KeyCode.K));
            Named("Mining Laser").GetComponent<MiningLaser>().MiningRate = 20;

            // Cargo, fuel and the engine on the middle line, so a full hold or tank does not turn the ship while it thrusts.
            ShipCore ship = ShipRoot("Miner");
            ship.AttachAllOnStart = true;
            Place(ship, Named("Cargo Gate"), 0, 2);
            Place(ship, Named("Planet Extractor"), -1, 1);
            ModuleCore command = Place(ship, Named("Command Module"), 0, 1);
            command.GetComponent<CommandModule>().Active = true;
            command.GetComponent<EngineController>().PreferReactionWheel = true;
            Place(ship, Named("Mining Laser"), 1, 1);
            Place(ship, Named("Radar"), -1, 0);
            Storage fuel = Filled(Place(ship, Named("Fuel Tank"), 0, 0), 11, 10);
            Filled(Place(ship, Named("Battery"), 1, 0), 18, 100);
            Place(ship, Named("Fuel Tank"), -1, -1);
            Place(ship, Named("Cargo Container"), 0, -1);
            Place(ship, Named("Reaction Wheel"), 1, -1, 90);
            Storage uranium = Filled(Place(ship, Named("Cargo Container"), 0, -2), 16, 10);
            Place(ship, Named("Generator"), -1, -2).GetComponent<Connector>().AutoAttachTo = uranium.gameObject;
            Place(ship, Named("Engine"), 0, -3, 180).GetComponent<Connector>().AutoAttachTo = fuel.gameObject;
            OfferOnRespawn(ship);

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
    }
}
