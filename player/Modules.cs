// The ships' prefabs: the ship root, one module prefab for each module class that a job uses (the build
// menu's SpawnWindow.Objects), and the starter ship of PlayerRespawner.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        /// <summary>
        /// Module prefabs in creation order; a module's index here becomes its PrefabID. The list
        /// is cleared at the start of BuildModules.
        /// </summary>
        static readonly List<ModuleCore> ModulePrefabs = new List<ModuleCore>();
        static readonly Texture2D BlankIcon = new Texture2D(256, 256); // the build menu's icon (ModuleBuildButton)
        const int FirstModuleNameID = 236; // the modules' names in the localization texts, in build-menu order

        /// <summary>
        /// Creates an object under parent, keeping its local transform, puts it on the "Ship" layer
        /// and adds the components in the order given.
        /// </summary>
        static GameObject Part(string name, Transform parent, params System.Type[] components)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent, false);
            go.layer = LayerMask.NameToLayer("Ship");
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        static T Child<T>(Component parent, string name) where T : Component
        {
            GameObject go = Part(name, parent.transform);
            // Transform is special-cased because every GameObject already has one and AddComponent
            // can't add a second.
            return typeof(T) == typeof(Transform) ? (T)(Component)go.transform : go.AddComponent<T>();
        }

        static void FreeBody(GameObject go)
        {
            Rigidbody body = go.AddComponent<Rigidbody>();
            body.useGravity = false;
            // With no gravity, turning only about Y and no movement along Y, the body stays in the
            // XZ plane; the game's Gravity component is added to it.
            body.constraints = RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionY;
            go.AddComponent<Gravity>();
        }

        // A module of one cell (1 unit): its box collider small enough that its joints (one a side, facing
        // out) lie outside the bounds of both neighbours at any turn, so a joint's ray finds the neighbour.
        // Its own components follow, each fed the module's ModuleCore and PowerConsumer where it has them.
        static ModuleCore Module(string name, params System.Type[] components)
        {
            GameObject go = Part(name, PrefabHolder.transform);
            FreeBody(go);
            go.AddComponent<ObjectID>();
            go.AddComponent<NetworkView>();
            // The box is 0.4 units across, while the joints sit 0.5 from the centre.
            go.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            HitPoints hp = go.AddComponent<HitPoints>();
            go.AddComponent<ModuleInterface>();
            ModuleCore m = go.AddComponent<ModuleCore>();
            m.hitPoints = hp;
            m.Mass = m.DryMass = 1;
            m.MaxBuildPoints = m.CurBuildPoints = 10;
            m.RequiredResources = new[] { new Debris.ContentResource { ID = 5, Amount = 10 } };
            m.Price = 10;
            m.IconTexture = BlankIcon;
            // Four joints are set at 0, 90, 180 and 270 degrees, each placed by rotating
            // (0,0,0.5): 90 gives (0.5,0,0) and 180 gives (0,0,-0.5).
            for (int a = 0; a < 360; a += 90)
            {
                Transform j = Part("Joint", go.transform, typeof(ModuleJointCreator)).transform;
                j.localRotation = Quaternion.Euler(0, a, 0);
                j.localPosition = j.localRotation * new Vector3(0, 0, 0.5f);
            }
            foreach (System.Type t in components)
            {
                Component c = go.AddComponent(t);
                // Every power consumer a module carries draws 1.
                if (c is PowerConsumer p) p.Consumption = 1;
                // A public field of type ModuleCore named moduleCore gets this module.
                // PowerConsumer and PowerSource fields get the module's component of that type as
                // it stands now, so a PowerConsumer or PowerSource must be listed before the
                // components that refer to it, or their field stays null.
                foreach (var f in t.GetFields())
                    if (f.FieldType == typeof(ModuleCore) && f.Name == "moduleCore") f.SetValue(c, m);
                    else if (f.FieldType == typeof(PowerConsumer) || f.FieldType == typeof(PowerSource)) f.SetValue(c, go.GetComponent(f.FieldType));
            }
            // The ID is the list index, and the name text ID counts up from FirstModuleNameID: the
            // third module created (index 2) gets 236 + 2 = 238.
            m.PrefabID = ModulePrefabs.Count;
            m.NameTextID = FirstModuleNameID + m.PrefabID;
            ModulePrefabs.Add(m);
            return m;
        }

        // Missing art is blank: the sound, renderers, lights and effects that a module's components drive.
        static void Art(Component c)
        {
            foreach (var f in c.GetType().GetFields())
            {
                System.Type t = f.FieldType;
                // Fields that already hold a Unity object are left alone, so wiring done by hand
                // survives; non-serialized fields are skipped too.
                if (!(f.GetValue(c) as Object == null) || f.IsNotSerialized) continue;
                // Fields whose name contains "Prefab" get their new object under the prefab holder
                // rather than on the component's own object.
                bool prefab = f.Name.Contains("Prefab");
                if (t == typeof(AudioSource) || t == typeof(ParticleSystem) || t == typeof(Light) || t == typeof(LineRenderer))
                    f.SetValue(c, Part(f.Name, c.transform, t).GetComponent(t));
                else if (typeof(Renderer).IsAssignableFrom(t))
                    f.SetValue(c, Part(f.Name, c.transform, typeof(MeshRenderer)).GetComponent<Renderer>());
                else if (t == typeof(GameObject) && !f.Name.StartsWith("Connected"))
                    f.SetValue(c, Part(f.Name, prefab ? PrefabHolder.transform : c.transform));
                else if (t == typeof(Effect))
                    f.SetValue(c, NewEffect(f.Name, PrefabHolder.transform));
                else if (t == typeof(Transform) && prefab)
                    f.SetValue(c, Part(f.Name, PrefabHolder.transform).transform);
            }
        }

        static Effect NewEffect(string name, Transform parent)
        {
            // One object carries the particle system, audio source and light, and the Effect is
            // pointed at all three.
            Effect e = Part(name, parent, typeof(ParticleSystem), typeof(AudioSource), typeof(Light), typeof(Effect)).GetComponent<Effect>();
            e.Particles = e.GetComponent<ParticleSystem>();
            e.Audio = e.GetComponent<AudioSource>();
            e.LightSource = e.GetComponent<Light>();
            return e;
        }

        static Material Blank() => new Material((Shader)null);

        /// <summary>
        /// Shorthand for a module's own component of type T.
        /// </summary>
        static T Get<T>(ModuleCore m) where T : Component => m.GetComponent<T>();

        // A connector of the module that takes resource `element` from a storage (-1: none in particular).
        static Connector Pipe(ModuleCore m, int element, float direction = 1)
        {
            Connector c = m.gameObject.AddComponent<Connector>();
            c.DesiredElement = element;
            // The -1 direction is passed for connectors that put a resource out: the factory's
            // product and the electrolyzer's two gas outputs.
            c.LineDirectionFactor = direction;
            return c;
        }

        static Storage Tank(string name, int contentType, float volume)
        {
            // Component order matters here: the Connector exists before the Storage, and the two
            // are then linked explicitly.
            ModuleCore m = Module(name, typeof(Connector), typeof(Storage));
            Storage s = Get<Storage>(m);
            s.moduleCore = m;
            s.connector = Get<Connector>(m);
            s.ForContentType = contentType;
            s.MaxVolume = volume;
            // The tank prefab starts with content ID -1; Filled gives placed copies a content ID
            // and volume.
            s.ContentID = -1;
            return s;
        }

        static ShipCore ShipRoot(string name)
        {
            // The ship root gets the same planar free body as a module, plus an ObjectID, a
            // NetworkView and a ShipCore.
            GameObject go = Part(name, PrefabHolder.transform);
            FreeBody(go);
            go.AddComponent<ObjectID>();
            go.AddComponent<NetworkView>();
            return go.AddComponent<ShipCore>();
        }

        // A copy of a module prefab placed in a ship prefab, without a body of its own.
        static ModuleCore Place(ShipCore ship, ModuleCore prefab, float x, float z, float angle = 0)
        {
            ModuleCore m = Object.Instantiate(prefab, ship.transform);
            m.name = prefab.name;
            m.transform.localPosition = new Vector3(x, 0, z);
            m.transform.localEulerAngles = new Vector3(0, angle, 0);
            // The copy keeps its prefab's ID. DestroyImmediate takes its Gravity and Rigidbody
            // away at once, so the module moves with the ship's single body.
            m.PrefabID = prefab.PrefabID;
            Object.DestroyImmediate(m.GetComponent<Gravity>());
            Object.DestroyImmediate(m.GetComponent<Rigidbody>());
            return m;
        }

        // A module prefab of the build list by name.
        static ModuleCore Named(string name) => Get<SpawnWindow>().Objects.First(m => m.name == name);

        // A placed storage filled with its content.
        static Storage Filled(ModuleCore m, int contentID, float volume)
        {
            Storage s = m.GetComponent<Storage>();
            s.ContentID = contentID;
            s.ContentVolume = volume;
            return s;
        }

        // A ship prefab offered on the respawn panel after the others.
        static void OfferOnRespawn(ShipCore ship)
        {
            PlayerRespawner respawner = Get<PlayerRespawner>();
            // Append builds a new array, with the ship added last.
            respawner.ShipsPrefabs = respawner.ShipsPrefabs.Append(ship.gameObject).ToArray();
        }

        // Module hotkeys as a prefab holds them: the function each calls, its name (or text ID) and its key, none for a
        // panel button only.
        static void Hotkeys(Component on, params HotkeyController.Action[] actions) => on.gameObject.AddComponent<HotkeyController>().Actions = actions;

        /// <summary>
        /// nameID defaults to -1, and repeating is off unless asked for.
        /// </summary>
        static HotkeyController.Action Act(string function, string name, KeyCode key = KeyCode.None, int nameID = -1, bool repeating = false) =>
            new HotkeyController.Action { Function = function, Name = name, NameID = nameID, Hotkey = new KeyCombination { keyCode = key }, Repeating = repeating };

        // A part that comes with its own Rigidbody (projectiles, rockets, hooks).
        static GameObject Body(string name, params System.Type[] components)
        {
            GameObject go = Part(name, PrefabHolder.transform);
            FreeBody(go);
            // Unlike a module, it gets no joints, collider or ModuleCore unless they are listed.
            foreach (System.Type t in components) go.AddComponent(t);
            return go;
        }

        static partial void BuildModules(List<GameObject> roots)
        {
            // Clearing the list makes a repeated build start the PrefabIDs at 0 again.
            ModulePrefabs.Clear();
            ShipSaver saver = Get<ShipSaver>();
            EditorSystem editor = Get<EditorSystem>();
            saver.ShipRootPrefab = ShipRoot("Ship").gameObject;
            // The editor's empty ship is the Rigidbody of the same ship root the saver uses.
            editor.EmptyShipRootPrefab = saver.ShipRootPrefab.GetComponent<Rigidbody>();
            editor.ModuleJointPrefab = Part("ModuleJoint", PrefabHolder.transform, typeof(ModuleJoint)).GetComponent<ModuleJoint>();
            editor.ModuleJointPrefab.Direction = Vector3.forward;
            // The joint icon has a 0.1 sphere collider on the "ModuleJoint" layer, with its
            // renderer fields pointed at its own components, and serves as the joint controller's
            // child prefab.
            GameObject icon = Part("JointIcon", PrefabHolder.transform, typeof(SphereCollider), typeof(MeshRenderer), typeof(LineRenderer), typeof(ModuleJointRenderer));
            icon.layer = LayerMask.NameToLayer("ModuleJoint");
            icon.GetComponent<SphereCollider>().radius = 0.1f;
            icon.GetComponent<ModuleJointRenderer>().Icon = icon.GetComponent<MeshRenderer>();
            icon.GetComponent<ModuleJointRenderer>().lindeRenderer = icon.GetComponent<LineRenderer>();
            Get<ModuleJointController>().ChildPrefab = icon.transform;

            // The modules in build-menu order; the ships in game/NPS name them by this index (PrefabID), so
            // new ones go at the end. The command module first, with two crew slots.
            ModuleCore command = Module("Command Module", typeof(CrewModule), typeof(EngineController), typeof(PowerManager),
                typeof(FuelManager), typeof(WeaponManager), typeof(CargoManager), typeof(CommandModule));
            // Two crew slots, with a SlotType entry for each.
            Get<CrewModule>(command).Slots = new CrewMember[2];
            Get<CrewModule>(command).SlotType = new int[2];
            // NPC ships and stations are built round a command module in control that carries CoreAI (WorldCreator.TurnInNPC).
            ModuleCore core = Module("AI Core", typeof(CrewModule), typeof(EngineController), typeof(PowerManager),
                typeof(FuelManager), typeof(WeaponManager), typeof(CargoManager), typeof(CoreAI), typeof(CommandModule));
            // The AI core is hidden from the build menu but is still in ModulePrefabs, so it keeps
            // its own PrefabID.
            core.HideInBuildList = true;
            Get<CommandModule>(core).Active = true;

            ModuleCore engine = Module("Engine", typeof(PowerConsumer), typeof(Engine));
            Engine e = Get<Engine>(engine);
            e.AutoMode = true;
            e.FuelConsumption1 = 0.1f;
            // The fuel connector asks for the same ID 11 as RequiredFuel1, which is the content
            // the starter ship's tank is filled with.
            e.RequiredFuel1 = 11;
            e.RequiredFuel2 = -1;
            e.FuelConnector1 = Pipe(engine, 11);

            Storage fuel = Tank("Fuel Tank", ContentTypes.PressurisedLiquid, 100);
            Tank("Cargo Container", ContentTypes.Solid, 100);
            Storage battery = Tank("Battery", ContentTypes.Power, 100);
            // A plain module: it has only the four joints and the common parts.
            Module("Connector");

            ModuleCore generator = Module("Generator", typeof(PowerSource), typeof(PowerGenerator));
            Get<PowerGenerator>(generator).MaxPower = 10;
            Get<PowerGenerator>(generator).FuelConsumption = 0.01f;
            // The generator's input connector asks for ID 16.
            Get<PowerGenerator>(generator).storageConnector = Pipe(generator, 16);

            ModuleCore solar = Module("Solar Panel", typeof(PowerSource), typeof(SolarPanel));
            Get<SolarPanel>(solar).Fixed = true;
            Get<SolarPanel>(solar).Efficiency = 0.2f;
            Get<SolarPanel>(solar).AreaSize = 1;

            ModuleCore wheel = Module("Reaction Wheel", typeof(PowerConsumer), typeof(ReactionWheel));

            // Weapons go on a turret's weapon joint.
            ModuleCore cannon = Module("Cannon", typeof(AudioSource), typeof(Cannon));
            // The cannon's connector isn't stored in a field. It asks for ID 17, the same as the
            // rocket launcher's connector and the production facility's output.
            Pipe(cannon, 17);
            Cannon gun = Get<Cannon>(cannon);
            gun.cannon = gun;
            // The projectile is a free body of its own under the prefab holder.
            gun.Projectile = Body("Projectile", typeof(ObjectID), typeof(NetworkView), typeof(Projectile)).GetComponent<Rigidbody>();
            gun.BarrelPoints = new[] { new Vector3(0, 0, 0.5f) };
            gun.BurstInterval = 1;
            ModuleCore laser = Module("Laser", typeof(PowerConsumer), typeof(Laser));
            Laser beam = Get<Laser>(laser);
            beam.laser = beam;
            beam.MaxDistance = 20;
            beam.Damage = 10;
            beam.ChargingTime = 1;
            beam.PowerConsumption = 1;
            ModuleCore launcher = Module("Rocket Launcher", typeof(AudioSource), typeof(RocketLauncher));
            RocketLauncher rockets = Get<RocketLauncher>(launcher);
            rockets.storageConnector = Pipe(launcher, 17);
            // The rocket is built with Part rather than Module, so it is left out of ModulePrefabs
            // and gets no PrefabID and no joints. It gets its own free body and a 0.2 sphere
            // collider.
            ModuleCore rocket = Part("Rocket", PrefabHolder.transform, typeof(ObjectID), typeof(NetworkView), typeof(HitPoints), typeof(AudioSource), typeof(MovementAI), typeof(ModuleCore)).GetComponent<ModuleCore>();
            FreeBody(rocket.gameObject);
            rocket.gameObject.AddComponent<SphereCollider>().radius = 0.2f;
            rocket.hitPoints = rocket.GetComponent<HitPoints>();
            rockets.RocketPrefab = rocket.gameObject.AddComponent<Rocket>();
            rockets.RocketPrefab.engine = Part("Engine", rocket.transform, typeof(ModuleInterface), typeof(Engine)).GetComponent<Engine>();
            // Its engine points backwards and needs no fuel.
            rockets.RocketPrefab.engine.transform.localEulerAngles = new Vector3(0, 180, 0);
            rockets.RocketPrefab.engine.moduleCore = rocket;
            rockets.RocketPrefab.engine.RequiresFuel = false;
            foreach (ModuleCore w in new[] { cannon, laser, launcher })
            {
                w.IsWeapon = true;
                // Every side joint is destroyed, so the weapons have no joints of their own.
                foreach (ModuleJointCreator j in w.GetComponentsInChildren<ModuleJointCreator>(true)) Object.DestroyImmediate(j.gameObject);
            }

            ModuleCore turretModule = Module("Turret", typeof(PowerConsumer));
            // The turret itself is a child object with its own consumer and weapon joint; the
            // module around it is only a power consumer. The controller's references are wired to
            // the child's components below.
            GameObject turret = Part("Turret", turretModule.transform, typeof(ObjectID), typeof(NetworkView), typeof(ModuleInterface), typeof(PowerConsumer),
                typeof(Turret), typeof(WeaponJoint), typeof(TurretVisualContact), typeof(TurretController));
            TurretController controller = turret.GetComponent<TurretController>();
            controller.turret = turret.GetComponent<Turret>();
            controller.turret.powerConsumer = turret.GetComponent<PowerConsumer>();
            controller.ConnectedWeaponJoint = turret.GetComponent<WeaponJoint>();
            controller.turretVisualContact = turret.GetComponent<TurretVisualContact>();
            controller.moduleCore = turretModule;
            // The target finder is a trigger sphere on the "TargetFinder" layer, under the turret.
            GameObject finder = Part("TargetFinder", turret.transform, typeof(SphereCollider), typeof(TurretTargetFinder));
            finder.layer = LayerMask.NameToLayer("TargetFinder");
            finder.GetComponent<SphereCollider>().isTrigger = true;
            controller.turretTargetFinder = finder.GetComponent<TurretTargetFinder>();
            controller.turretTargetFinder.collider = finder.GetComponent<SphereCollider>();

            // The mining laser and the extractor reuse the Laser component next to their own
            // behaviour.
            ModuleCore mining = Module("Mining Laser", typeof(PowerConsumer), typeof(Laser), typeof(MiningLaser));
            Get<Laser>(mining).MaxDistance = 20;
            Get<Laser>(mining).PowerConsumption = 1;
            Get<MiningLaser>(mining).MiningRate = 1;
            Get<MiningLaser>(mining).VisualEffect = Body("MiningEffect", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
            ModuleCore extractor = Module("Planet Extractor", typeof(PowerConsumer), typeof(Laser), typeof(PlanetExtractor));
            Get<Laser>(extractor).MaxDistance = 20;
            Get<PlanetExtractor>(extractor).ExtractionRate = 1;
            Get<PlanetExtractor>(extractor).MovablePart = Child<Transform>(extractor, "MovablePart");
            Get<PlanetExtractor>(extractor).effect = NewEffect("Effect", extractor.transform);

            ModuleCore shield = Module("Shield Generator", typeof(PowerConsumer), typeof(ShieldGenerator));
            GameObject field = Part("Shield", shield.transform, typeof(SphereCollider), typeof(Forcefield_Mobile));
            field.layer = LayerMask.NameToLayer("Shield");
            // The shield object is on the "Shield" layer and starts inactive.
            field.SetActive(false);
            Get<ShieldGenerator>(shield).ShieldCollider = field.GetComponent<SphereCollider>();
            Get<ShieldGenerator>(shield).forcefield = field.GetComponent<Forcefield_Mobile>();

            ModuleCore port = Module("Docking Port", typeof(AudioSource), typeof(DockingPort));

            ModuleCore bay = Module("Engineering Bay", typeof(PowerConsumer), typeof(EngineeringBay));
            EngineeringBay eb = Get<EngineeringBay>(bay);
            eb.BuildRate = 1;
            eb.ResourceConnectors = new Connector[6]; // by resource ID (EngineeringBay.ExtractResources): iron
            // Only index 5 gets a connector; the other slots stay null.
            eb.ResourceConnectors[5] = Pipe(bay, 5);
            // The arm base, IK target and welding holder are all the bay's own transform.
            eb.ArmBase = eb.IKTarget = eb.WeldingEffectHolder = bay.transform;
            eb.RendererPrefab = Part("BuildTaskRenderer", PrefabHolder.transform, typeof(LineRenderer), typeof(BuildTaskRenderer)).GetComponent<BuildTaskRenderer>();

            ModuleCore crew = Module("Crew Module", typeof(CrewModule));
            Get<CrewModule>(crew).Slots = new CrewMember[2];
            Get<CrewModule>(crew).SlotType = new int[2];

            ModuleCore radarModule = Module("Radar", typeof(PowerConsumer));
            // The radar dish is a trigger on the "TargetFinder" layer with a tracking radius of
            // 100, and draws from the module's consumer rather than one of its own.
            GameObject radarPart = Part("RadarDish", radarModule.transform, typeof(SphereCollider), typeof(Radar), typeof(NetworkView));
            radarPart.layer = LayerMask.NameToLayer("TargetFinder");
            radarPart.GetComponent<SphereCollider>().isTrigger = true;
            Radar radar = radarPart.GetComponent<Radar>();
            radar.TrackingRadius = 100;
            radar.ThisCollider = radarPart.GetComponent<SphereCollider>();
            radar.powerConsumer = Get<PowerConsumer>(radarModule);
            radar.RadiusCircle = Child<Transform>(radarPart.transform, "RadiusCircle");
            radar.TurnablePart = Child<Transform>(radarPart.transform, "TurnablePart");

            ModuleCore warp = Module("Warp Drive", typeof(PowerConsumer), typeof(MeshRenderer), typeof(WarpDrive));
            // The warp drive's renderer gets five blank materials.
            Get<MeshRenderer>(warp).materials = new[] { Blank(), Blank(), Blank(), Blank(), Blank() };
            Get<WarpDrive>(warp).PowerPerKilometer = 1;

            ModuleCore grabber = Module("Grabber", typeof(Grabber));
            // The grabber hits only the Default and Ship layers.
            Get<Grabber>(grabber).layerMask = LayerMask.GetMask("Default", "Ship");
            Get<Grabber>(grabber).ExtendRange = 0.5f;
            ModuleCore tractor = Module("Tractor Beam", typeof(PowerConsumer), typeof(TractorBeam));
            Get<TractorBeam>(tractor).RayEffect = Child<Transform>(tractor, "RayEffect");
            Get<TractorBeam>(tractor).GlowEffect = Child<Transform>(tractor, "GlowEffect");
            ModuleCore hook = Module("Grappling Hook", typeof(GrapplingHook));
            Get<GrapplingHook>(hook).MaxLength = 10;
            Get<GrapplingHook>(hook).EjectionVelocity = 5;
            GameObject hookBody = Body("Hook", typeof(ConfigurableJoint), typeof(LineRenderer), typeof(Hook));
            Get<GrapplingHook>(hook).HookPrefab = hookBody.GetComponent<Hook>();
            hookBody.GetComponent<Hook>().configurableJoint = hookBody.GetComponent<ConfigurableJoint>();
            hookBody.GetComponent<Hook>().lineRenderer = hookBody.GetComponent<LineRenderer>();

            ModuleCore hinge = Module("Hinge", typeof(PowerConsumer), typeof(Hinge));
            // The rotor is its own module, hidden from the build menu and made right after the
            // hinge, so it takes the next PrefabID; the piston tip follows the same pattern.
            ModuleCore hingeTip = Module("Hinge Rotor", typeof(HingeTip));
            hingeTip.HideInBuildList = true;
            Get<Hinge>(hinge).SecondPartPrefab = hingeTip;
            Get<Hinge>(hinge).BaseAxisOffsetZ = Get<Hinge>(hinge).AxisOffsetZ = 0.5f;
            ModuleCore piston = Module("Piston", typeof(PowerConsumer), typeof(Piston));
            ModuleCore pistonTip = Module("Piston Tip", typeof(PistonTip));
            pistonTip.HideInBuildList = true;
            Get<Piston>(piston).SecondPartPrefab = pistonTip;
            Get<Piston>(piston).MaxLenght = 1;
            Get<Piston>(piston).MaxVelocity = 1;
            Get<Piston>(piston).AxisOffsetZ = 0.5f;
            Get<Piston>(piston).pistonAnimator = Child<PistonAnimator>(piston, "Animator");

            ModuleCore factory = Module("Production Facility", typeof(PowerConsumer), typeof(ProductionFacility));
            ProductionFacility pf = Get<ProductionFacility>(factory);
            // The factory takes in ID 5, the resource every module needs to be built, and puts out
            // ID 17, which the cannon and the launcher draw. One unit of each per cycle, every 1
            // time unit.
            pf.Consumes = new[] { Pipe(factory, 5) };
            pf.ConsumesAmount = new[] { 1f };
            pf.Produce = new[] { Pipe(factory, 17, -1) };
            pf.ProduceAmount = new[] { 1f };
            pf.TimeNeeded = 1;
            ModuleCore electrolyzer = Module("Electrolyzer", typeof(Electrolyzer));
            Electrolyzer el = Get<Electrolyzer>(electrolyzer);
            el.PowerConsumption = el.ProductionSpeed = 1;
            // The electrolyzer takes ID 13 in and draws power as ID 18, the battery's content. It
            // puts out ID 11, the engine's fuel, and ID 10.
            el.IceConnector = Pipe(electrolyzer, 13);
            el.powerConnector = Pipe(electrolyzer, 18);
            el.HydrogenConnector = Pipe(electrolyzer, 11, -1);
            el.OxygenConnector = Pipe(electrolyzer, 10, -1);
            Part("Storage", Module("Parts Storage").transform, typeof(PartsStorage)); // its panel takes the module from the parent
            // The cargo gate takes in debris through a trigger in front of it.
            ModuleCore cargoGate = Module("Cargo Gate");
            GameObject gate = Part("Gate", cargoGate.transform, typeof(BoxCollider), typeof(CargoGate));
            // The gate sits one unit in front of the module's centre.
            gate.transform.localPosition = new Vector3(0, 0, 1);
            gate.GetComponent<BoxCollider>().isTrigger = true;
            gate.GetComponent<CargoGate>().moduleCore = cargoGate;

            // Art runs after every module exists and covers child components, inactive ones
            // included, so the turret and shield parts get their missing art too. It fills only
            // fields that are still empty.
            foreach (ModuleCore m in ModulePrefabs)
                foreach (MonoBehaviour c in m.GetComponentsInChildren<MonoBehaviour>(true)) Art(c);
            // Only from here on does Named find modules, since the build list is set now.
            Get<SpawnWindow>().Objects = ModulePrefabs.ToArray();
            // The hotkey controllers are added after Art has run, so Art never touched them.
            Hotkeys(Get<ReactionWheel>(wheel), Act("Switch", "Reaction wheel on/off"));
            Hotkeys(Get<DockingPort>(port), Act("SwitchAutoDocking", "Auto connect"));

            // The starter ship: its command module ahead and in control, the fuel tank with fuel, the engine
            // behind it pushing forward and fed from the tank, a solar panel and a reaction wheel at the sides,
            // a charged battery ahead of the command module; joined on start.
            ShipCore starter = ShipRoot("Shuttle");
            starter.AttachAllOnStart = true;
            Place(starter, command, 0, 1).GetComponent<CommandModule>().Active = true;
            // The copies are filled, not the prefabs: Place clones the prefab, and Filled sets the
            // placed copy's content. The tank at (0,0) gets ID 11 and the battery at (0,2) gets ID
            // 18.
            ModuleCore tank = Place(starter, fuel.moduleCore, 0, 0);
            Filled(tank, 11, 100);
            // The engine's connector is told to attach to the placed tank itself, not to the tank
            // prefab.
            Place(starter, engine, 0, -1, 180).GetComponent<Connector>().AutoAttachTo = tank.gameObject;
            Place(starter, solar, 1, 0, 90);
            Place(starter, wheel, -1, 0, 270);
            Filled(Place(starter, battery.moduleCore, 0, 2), 18, 100);
            // This resets the respawn list to the starter ship alone; OfferOnRespawn appends any
            // other ships after it.
            Get<PlayerRespawner>().ShipsPrefabs = new[] { starter.gameObject };
        }

        static partial void SetupModules()
        {
            // Joint raycasts hit only the Default and Ship layers, the same layers modules are
            // built on.
            Get<ModuleJointController>().RaycastLayerMask = LayerMask.GetMask("Default", "Ship");
            GameObject crewMember = Get<CrewCore>().CrewMemberPrefab.gameObject;
            crewMember.AddComponent<ObjectID>();
            crewMember.AddComponent<NetworkView>();
            // The NPC ships in game/NPS that EnemySpawner picks by difficulty.
            EnemySpawner spawner = Get<EnemySpawner>();
            // Each entry pairs a ship's path with a difficulty: 100 for Raider and 250 for
            // Gunship.
            spawner.Ships = new List<EnemySpawner.ShipPrefab> { new EnemySpawner.ShipPrefab { Path = "Raider", Difficulty = 100 },
                new EnemySpawner.ShipPrefab { Path = "Gunship", Difficulty = 250 } };
            // The respawn panel's buttons carry the ship's name.
            Part("Label", Get<PlayerRespawner>().RespawnLabel.ButtonPrefab.transform, typeof(Text));
        }
    }
}
