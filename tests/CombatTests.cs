using System.Linq;
using HeadlessPlayer;
using UnityEngine;
using Xunit;

public class CombatTests : PlayerTest
{
    static HitPoints[] Enemies() => Object.FindObjectsOfType<HitPoints>().Where(h => h.GetComponent<ModuleCore>().Faction == 3).ToArray();

    // The fighter's cannon turret, switched to automatic beside the enemy ships, fires at them until a module goes.
    [Fact]
    public void AHitLowersTheTargetsHitPointsAndAKillDestroysIt()
    {
        NewWorldWith("Fighter");
        Run("call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 30");
        TurretController cannon = ShipSwitcher.Global.ActiveShipCore.TurretControllers.First(t => t.ConnectedWeaponJoint.AttachedWeapon is Cannon);
        Storage ammo = ShipSwitcher.Global.ActiveShipCore.Storages.First(s => s.ContentID == 17);
        Vector3 turret = Camera.main.WorldToScreenPoint(cannon.transform.position);
        int before = Enemies().Length;
        Run(System.FormattableString.Invariant($"mouse {turret.x} {turret.y}"), "frames 1", "click 0", "call \"Auto fire\" FunctionHotkey.CallFunction", "frames 120");

        Assert.NotNull(cannon.turret.Target);
        Assert.True(ammo.ContentVolume < 20);
        Assert.Contains(Enemies(), h => h.CurHP < h.MaxHP);

        Run("frames 120");
        Assert.True(Enemies().Length < before);
        Assert.NotEmpty(Object.FindObjectsOfType<Debris>());
    }

    // A launched rocket kept ObjectID -1: an enemy turret on auto that took it as its target threw in SetTarget.
    [Fact]
    public void AnEnemyTurretOnAutoTakesALaunchedRocketAsItsTarget()
    {
        NewWorldWith("Fighter");
        Run("call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 30");
        TurretController enemy = Object.FindObjectsOfType<TurretController>().First(t => t.moduleCore.Faction == 3);
        ShipSwitcher.Global.ActiveShipCore.transform.position = enemy.transform.position - new Vector3(120, 0, 0);
        Run("frames 2");
        Scene.Get<SelectionManager>().SelectObject(enemy.moduleCore.transform);
        Run("call \"Rocket Launcher\" RocketLauncher.Fire");
        for (int i = 0; i < 200 && enemy.turret.Target == null; i++) Run("frames 1");

        Assert.NotNull(enemy.turret.Target.GetComponent<Rocket>());
    }

    // A weapon attached at an NPC shipyard kept the prefab's neutral faction instead of the turret's.
    [Fact]
    public void AWeaponAttachedAtAShipyardJoinsTheShipAndCostsItsPrice()
    {
        NewWorldWith("Fighter");
        Object.FindObjectsOfType<NpcCore>()[0].transform.root.GetComponent<ShipCore>().shipIcon.Press();
        WeaponJoint empty = ShipSwitcher.Global.ActiveShipCore.GetComponentsInChildren<WeaponJoint>().First(j => j.AttachedWeapon == null);
        Vector3 turret = Camera.main.WorldToScreenPoint(empty.transform.position);
        float credits = GameManager.Global.Credits, price = SpawnWindow.Global.Objects.First(m => m.name == "Laser").Price;
        Run("frames 1", "call NpcDialogCore NpcDialogCore.OpenShipyard", "frames 1", "call Laser ModuleBuildButton.OnPointerClick",
            System.FormattableString.Invariant($"mouse {turret.x} {turret.y}"), "frames 1", "click 0");

        Assert.IsType<Laser>(empty.AttachedWeapon);
        Assert.Equal(GameManager.Global.MyFactionID, empty.AttachedWeapon.GetComponent<ModuleCore>().Faction);
        Assert.Equal(credits - price, GameManager.Global.Credits);
    }

    static Rocket[] Rockets() => Object.FindObjectsOfType<Rocket>().Where(r => r.name == "Rocket(Clone)").ToArray();

    // Detach kept the joint's AttachedWeapon and unhooked the turret's own part (the weapon's parent) from the ship.
    [Fact]
    public void ADetachedWeaponFreesItsJointAndLeavesTheTurretOnTheShip()
    {
        ShipCore ship = NewWorldWith("Fighter");
        WeaponJoint joint = ship.TurretControllers.First(t => t.ConnectedWeaponJoint.AttachedWeapon is Cannon).ConnectedWeaponJoint;
        Weapon cannon = joint.AttachedWeapon;
        joint.Detach();
        Run("frames 2");

        Assert.Null(joint.AttachedWeapon);
        Assert.Same(ship.transform, joint.transform.root);
        Assert.Same(cannon.transform, cannon.transform.root);
    }

    // TryFire (the AI's shot) ignored the failed ammunition draw and launched from an empty container.
    [Fact]
    public void TheRocketLauncherLaunchesNothingFromAnEmptyContainer()
    {
        RocketLauncher launcher = NewWorldWith("Fighter").GetComponentInChildren<RocketLauncher>();
        launcher.storageConnector.ConnectedTo.SetContent(17, 0);
        launcher.TryFire(null);
        Run("frames 5");
        Assert.Empty(Rockets());
    }

    // A rocket that touched a module and an asteroid shard in one step burst twice; the shard (no module) in the blast
    // put a null among the modules in radius, so the damage loop threw and the rocket stayed.
    [Fact]
    public void ARocketBurstingAgainstAShipAndAShardDamagesOnceAndGoes()
    {
        NewWorldWith("Fighter");
        Run("call EnemySpawner EnemySpawner.TestSpawnEnemyShips", "frames 30", "call \"Rocket Launcher\" RocketLauncher.TryFire null", "frames 1");
        Rocket rocket = Rockets().Single();
        for (int i = 0; i < 100 && !rocket.Armed; i++) Run("frames 1");
        HitPoints target = Enemies()[0];
        Vector3 velocity = target.transform.root.GetComponent<Rigidbody>().velocity;
        rocket.transform.position = target.transform.position + new Vector3(0.3f, 0, 0);
        GameObject shards = Object.Instantiate(AsteroidSpawnerOrbital.Global.AsteroidPrefabs[0].GetComponent<AsteroidMineral>().ShardsPrefab,
            rocket.transform.position + new Vector3(0.3f, 0, -1), Quaternion.identity);
        foreach (Rigidbody body in shards.GetComponentsInChildren<Rigidbody>().Append(rocket.GetComponent<Rigidbody>())) body.velocity = velocity;
        Run("frames 2");

        Assert.Equal(target.MaxHP - rocket.Damage / target.Quality, target.CurHP, 3);
        Assert.Empty(Rockets());
    }
}
