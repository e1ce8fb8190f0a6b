// Combat: what the projectiles, lasers and shields hit, the weapons' and shield's values, the rocket's and
// explosion's parts, and the fighter among the respawn ships: turrets with a cannon and a rocket launcher
// fed from an ammunition container, an empty turret, a shield generator, a radar and a charged battery.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace HeadlessPlayer
{
    public static partial class Scene
    {
        static partial void SetupCombat()
        {
            Get<GameManager>().ProjectileLayerMask = LayerMask.GetMask("Default", "Ship", "Shield");
            ModuleCore[] modules = Get<SpawnWindow>().Objects;
            T Of<T>(string name) where T : Component => modules.First(m => m.name == name).GetComponentInChildren<T>(true);

            // Weapons: the cannon's shot and its effects, the homing rocket's parts, the laser's reach.
            Cannon cannon = Of<Cannon>("Cannon");
            cannon.Scatter = 0;
            cannon.FireEffect = Part("FireEffect", PrefabHolder.transform).transform;
            Projectile shot = cannon.Projectile.GetComponent<Projectile>();
            shot.Damage = 10;
            shot.ImpactEffect = Part("ImpactEffect", PrefabHolder.transform, typeof(Rigidbody)).GetComponent<Rigidbody>();

            Rocket rocket = Of<RocketLauncher>("Rocket Launcher").RocketPrefab;
            rocket.Damage = 10;
            rocket.ExplosionRadius = 1.5f;
            rocket.EngineStartDelay = 0.2f;
            rocket.MaxEngineTime = 5;
            rocket.DestroyTime = 10;
            rocket.engine.DontResetFactor = true;
            MovementAI homing = rocket.GetComponent<MovementAI>();
            homing.Active = homing.DirectionIsPriority = true;
            homing.DecelerateOnApproach = false;
            homing.DistanceOffset = 0;
            rocket.engine.MaxForce = 20;
            rocket.TurnRate = 180;
            rocket.Model = Part("Model", rocket.transform).transform;
            rocket.SmokeTrail = Part("SmokeTrail", rocket.transform, typeof(ParticleSystem)).transform;
            rocket.ArmIndicator = Part("ArmIndicator", rocket.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            rocket.ImpactEffect = Part("RocketImpact", PrefabHolder.transform, typeof(Rigidbody));

            Laser laser = Of<Laser>("Laser");
            laser.MaxDistance = 100;
            laser.Damage = 20;
            Hotkeys(laser, Act("SwitchActive", "Laser on/off"));

            // Turrets turn all round; their panel's buttons switch manual and automatic fire, debris and rocket targets and the
            // range shown. A weapon's collider is smaller than its turret's, so a click on a turret selects the turret.
            TurretController turret = Of<TurretController>("Turret");
            turret.turret.TurnRate = 90;
            turret.turret.FiringArcInDeg = 180;
            Hotkeys(turret, Act("SwitchManualControl", null, nameID: 574), Act("SwitchAutoMode", null, nameID: 575), Act("SwitchFireDebris", null, nameID: 576),
                Act("SwitchTargetRockets", null, nameID: 577), Act("SwitchRangeRenderer", null, nameID: 573));
            foreach (string weapon in new[] { "Cannon", "Laser", "Rocket Launcher" }) Of<BoxCollider>(weapon).size = new Vector3(0.3f, 0.3f, 0.3f);

            // The shield: a small charge that a battery keeps up, its switch, and the circle that shows its size.
            ShieldGenerator shield = Of<ShieldGenerator>("Shield Generator");
            shield.Density = 0.001f;
            shield.MaximumHP = 10;
            shield.RestoreRate = 1;
            shield.ActivationEffectPrefab.AddComponent<ParticleSystem>();
            shield.DeactivationEffectPrefab.AddComponent<ParticleSystem>();
            shield.forcefield.shield.AddComponent<MeshFilter>();
            shield.forcefield.shield.AddComponent<MeshRenderer>();
            Hotkeys(shield, Act("Switch", "Shield charge"));
            LineRenderer circle = Part("Circle", PrefabHolder.transform, typeof(LineRenderer)).GetComponent<LineRenderer>();
            circle.materials = new[] { Blank() };
            Get<IngameGizmosCore>().Circle = circle.transform;

            // The selected shield generator's panel with its size sliders.
            Transform ui = Get<GameManager>().CanvasGameUI.transform;
            ShieldCP sizes = HudPart<ShieldCP>("ShieldCP", ui, true);
            Fill(sizes, ui, ui, 1);
            foreach (Slider s in new[] { sizes.NewSizeXSlider, sizes.NewSizeYSlider }) { s.minValue = shield.MinRadius; s.maxValue = shield.MaxRadius; }

            // A destroyed module's blast (plays once, then goes) and wreck.
            Effect blast = NewEffect("Explosion", PrefabHolder.transform);
            blast.Play = true;
            ParticleSystem.MainModule fire = blast.Particles.main;
            fire.loop = false;
            fire.duration = 1;
            fire.startLifetime = 1;
            blast.gameObject.AddComponent<AutoDestroy>();
            Get<ExplosionManager>().DefaultExplosion = blast.transform;
            GameObject wreck = Body("Debris", typeof(ObjectID), typeof(NetworkView), typeof(MeshRenderer), typeof(HitPoints), typeof(ModuleCore), typeof(Debris));
            wreck.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
            Get<HitPointsCore>().DebrisPrefab = wreck.GetComponent<Debris>();

            OfferOnRespawn(Fighter());
        }

        // The cannon's turret at the nose, the rocket launcher's and the empty one at the sides of the command module;
        // they turn all round. The weapons sit on the turrets' joints, armed to their range.
        static ShipCore Fighter()
        {
            ShipCore ship = ShipRoot("Fighter");
            ship.AttachAllOnStart = true;
            Place(ship, Named("Command Module"), 0, 1).GetComponent<CommandModule>().Active = true;
            ModuleCore ammo = Place(ship, Named("Cargo Container"), 0, 0);
            Filled(ammo, 17, 20);
            Filled(Place(ship, Named("Battery"), -1, 0), 18, 100);
            Place(ship, Named("Shield Generator"), 1, 0);
            Place(ship, Named("Solar Panel"), -1, -1, 270);
            Place(ship, Named("Radar"), 0, -1);
            Armed(ship, Named("Turret"), Named("Cannon"), 0, 2, ammo);
            Armed(ship, Named("Turret"), Named("Rocket Launcher"), 1, 1, ammo);
            Place(ship, Named("Turret"), -1, 1);
            return ship;
        }

        static void Armed(ShipCore ship, ModuleCore turretPrefab, ModuleCore weaponPrefab, float x, float z, ModuleCore ammo)
        {
            TurretController turret = Place(ship, turretPrefab, x, z).GetComponentInChildren<TurretController>(true);
            ModuleCore weapon = Place(ship, weaponPrefab, x, z);
            weapon.transform.SetParent(turret.transform, false);
            weapon.transform.localPosition = Vector3.zero;
            weapon.transform.localRotation = Quaternion.identity;
            weapon.GetComponent<Connector>().AutoAttachTo = ammo.gameObject;
            turret.ConnectedWeaponJoint.AttachedWeapon = weapon.GetComponent<Weapon>();
            Cannon cannon = weapon.GetComponent<Cannon>();
            turret.MaxRange = turret.turretVisualContact.MaxRange = ((SphereCollider)turret.turretTargetFinder.collider).radius = cannon != null ? cannon.GetMaxRange() : 40;
        }
    }
}
