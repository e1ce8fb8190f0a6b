/*
 * Fire starts a burst that Update drains through TryToFire, one volley per FireDelay, with each
 * volley firing from every barrel point. Each shot is routed through the server. A client calls
 * FireRequest on the server by RPC, and the server allocates an object ID and a network view ID.
 * The server then broadcasts FireWithBarrel to all peers, and each peer spends resources and
 * spawns the projectile locally. Energy cannons keep an internal charge that a PowerConsumer
 * refills. Start fills the module interface with readouts for damage, fire rate, range, recoil and
 * DPS.
 */
using UnityEngine;

public class Cannon : Weapon {

    [Header("Prefabs")]
    public Rigidbody Projectile;
    public Transform FireEffect;

    [Header("For energy cannons")]
    public PowerConsumer powerConsumer;
    /// <summary>
    /// Kept between 0 and 1 by the clamp in Update, and each barrel shot spends ResourcePerShot
    /// from it.
    /// </summary>
    public float InternalPowerCharge;
    public float InternalPowerChargeRate;
    public float ResourcePerShot = 1f;

    [Header("Timer")]
    public bool DelayElapsed = true;
    /// <summary>
    /// Counts down every frame, and a volley fires only once it is below zero, after which it is
    /// reset to FireDelay.
    /// </summary>
    float Timer;
    public float FireDelay = 0.1f;

    [Header("Characteristics")]
    public float DamageMultiplier = 1f;
    public float Scatter = 5f;
    public float ProjectileVelocity = 20f;
    public float RecoilForce = 2f;
    public float ProjectileLifetime = 2f;
    public float MaxRange;
    /// <summary>
    /// Muzzle points in the cannon's local space. Index i also selects Barrels[i] for the recoil
    /// animation.
    /// </summary>
    public Vector3[] BarrelPoints;
    public float RecoilRange;

    public int ShotsPerBurst = 1;
    bool FiringBurstNow;
    int ShotsRemainsInBurst;
    public float BurstInterval;
    /// <summary>
    /// Keeps counting down while idle, so it goes negative and the next Fire starts a burst at
    /// once.
    /// </summary>
    float TimeToNextBurst;
    public Barrel[] Barrels;

    ModuleCore moduleCore;
    ModuleInterface moduleInterface;
    Connector connector;

    void Awake()
    {
        moduleInterface = GetComponent<ModuleInterface>();
        moduleCore = GetComponentInParent<ModuleCore>();
        connector = GetComponentInParent<Connector>();
    }

    void Start()
    {
        // Must run before the range readout below reads MaxRange.
        GetMaxRange();
        moduleInterface.InitializeArray(5);
        moduleInterface.Values[0].Name = LocalizationCore.GetTextByID(585);
        moduleInterface.Values[0].OutputValue = (Projectile.GetComponent<Projectile>().Damage * DamageMultiplier * Quality).ToString();
        moduleInterface.Values[1].Name = LocalizationCore.GetTextByID(587);
        // Shots per minute from the delay between volleys, so FireDelay 0.1 gives 600.
        moduleInterface.Values[1].OutputValue = Mathf.Round(1f/FireDelay * 60f).ToString() + "/" + LocalizationCore.GetTextByID(593);
        moduleInterface.Values[2].Name = LocalizationCore.GetTextByID(591);
        moduleInterface.Values[2].OutputValue = MaxRange.ToString();
        moduleInterface.Values[3].Name = LocalizationCore.GetTextByID(588);
        moduleInterface.Values[3].OutputValue = RecoilForce + " " + LocalizationCore.GetTextByID(589);

        // The DPS readout counts one barrel per shot. For example, damage 2, multiplier and
        // quality 1, 3 shots and BurstInterval 1.5 give 4.
        DPS = Projectile.GetComponent<Projectile>().Damage * DamageMultiplier * Quality * ShotsPerBurst / BurstInterval;
        DPS = (float)System.Math.Round(DPS, 1);
        moduleInterface.Values[4].Name = LocalizationCore.GetTextByID(590);
        moduleInterface.Values[4].OutputValue = DPS.ToString();
    }

    public override void Fire()
    {
        // Calls during a running interval are ignored. Because Update calls this every frame while
        // Firing, holding the trigger gives one burst per BurstInterval.
        if (TimeToNextBurst <= 0)
        {
            TimeToNextBurst = BurstInterval;
            FiringBurstNow = true;
            ShotsRemainsInBurst = ShotsPerBurst;
        }
    }

    void Update()
    {
        if (powerConsumer != null)
        {
            // The consumer draws power only while the internal charge is below full.
            powerConsumer.PowerLevel = 0f;
            if (InternalPowerCharge < 1f)
            {
                powerConsumer.PowerLevel = 1f;
            }
            // The refill scales with how well the demand is met: rate 0.5 at satisfaction 1 fills
            // the charge from 0 in two seconds.
            InternalPowerCharge += InternalPowerChargeRate * powerConsumer.Satisfaction * Time.deltaTime;
            InternalPowerCharge = Mathf.Clamp01(InternalPowerCharge);
        }

        if (Firing == true) Fire();
        // A started burst keeps firing after Firing goes false, until ShotsRemainsInBurst reaches
        // zero.
        if (FiringBurstNow == true) TryToFire();
        TimeToNextBurst -= Time.deltaTime;
        Timer -= Time.deltaTime;
    }

    public void TryToFire()
    {
            if (Timer < 0)
            {
                Timer = FireDelay;
                
                for (int i = 0; i < BarrelPoints.Length; i++)
                {
                    // The server handles its own request directly, and clients send theirs to the
                    // server, so the IDs below are always allocated on the server.
                    if (Network.isServer) FireRequest(i); else GetComponent<NetworkView>().RPC("FireRequest", RPCMode.Server, i);
                    
                }

                // One burst shot is a whole volley across all barrel points.
                ShotsRemainsInBurst--;
                if (ShotsRemainsInBurst == 0) FiringBurstNow = false;
            }
    }

    [RPC]
    public void FireRequest(int BarrelIndex)
    {
        // The index arrives by remote call, so it is range-checked before BarrelPoints is read.
        if (BarrelIndex < 0 || BarrelIndex >= BarrelPoints.Length)
        {
            return;
        }
        int ObjectID = IdAllocator.Global.Allocate();
        NetworkViewID networkViewID = Network.AllocateViewID();

        // Every peer, the server included, gets the same object ID and view ID for the projectile
        // it spawns.
        GetComponent<NetworkView>().RPC("FireWithBarrel", RPCMode.All, BarrelIndex, ObjectID, networkViewID);
    }

    [RPC]
    void FireWithBarrel(int BarrelIndex, int ObjectID, NetworkViewID networkViewID)
    {
        if (BarrelIndex < 0 || BarrelIndex >= BarrelPoints.Length)
        {
            return;
        }
        // A resource-fed cannon takes ResourcePerShot from the connected store for each barrel.
        // With no link, or with too little resource, the shot is dropped and a warning is shown.
        if (connector != null)
        {
            if (connector.ConnectedTo == null)
            {
                connector.ShowWarningNotConnected();
                return;
            }
            bool ConnectorWorked = connector.ConnectedTo.Modify(connector.DesiredElement, -ResourcePerShot, true);
            if (ConnectorWorked == false)
            {
                connector.ShowWarningNotEnoughResource();
                return;
            }
        }

        if (powerConsumer != null)
        {

            // With charge 1 and cost 0.4, two barrels fire (leaving 0.2) and the third is skipped.
            if (InternalPowerCharge - ResourcePerShot < 0f)
            {
                return;
            }
            InternalPowerCharge -= ResourcePerShot;
        }

        Vector3 CurrentPoint = transform.TransformPoint(BarrelPoints[BarrelIndex]);        
        Rigidbody ProjectileInstance = Instantiate(Projectile, CurrentPoint, transform.rotation);
        Projectile projectile = ProjectileInstance.GetComponent<Projectile>();
        projectile.LaunchedFrom = transform.root;
        projectile.Lifetime = ProjectileLifetime;
        projectile.LaunchedByFaction = moduleCore.Faction;
        projectile.RecoilForce = RecoilForce;

        if (Scatter != 0)
        {
            // Only yaw is scattered, by a random turn of up to Scatter degrees either way about
            // the local up axis.
            Vector3 ScatterVector = new Vector3(0f, Random.Range(-Scatter, Scatter), 0f);

            ProjectileInstance.transform.Rotate(ScatterVector);
        }
        // The projectile inherits the ship's velocity and then gains ProjectileVelocity along its
        // own, possibly scattered, forward direction.
        ProjectileInstance.velocity = transform.root.GetComponent<Rigidbody>().velocity;
        ProjectileInstance.AddRelativeForce(Vector3.forward * ProjectileVelocity, ForceMode.VelocityChange);
        Projectile Proj = ProjectileInstance.GetComponent<Projectile>();    
        // Damage is scaled on the spawned copy, so the prefab keeps the base value that Start's
        // readouts use.
        Proj.Damage *= DamageMultiplier;
        Proj.Damage *= Quality;

        // The opposite push goes to the ship's root body at the cannon's position.
        transform.root.GetComponent<Rigidbody>().AddForceAtPosition(-transform.forward * RecoilForce, transform.position);
        Transform FireEffectInstance = Instantiate(FireEffect, CurrentPoint, transform.rotation);
        FireEffectInstance.parent = transform;
        GetComponent<AudioSource>().PlayOneShot(GetComponent<AudioSource>().clip);
        ProjectileInstance.GetComponent<ObjectID>().ID = ObjectID;
        ProjectileInstance.GetComponent<NetworkView>().viewID = networkViewID;


        // Barrels may be shorter than BarrelPoints, and points without a Barrel fire without the
        // recoil animation.
        if (BarrelIndex < Barrels.Length) Barrels[BarrelIndex].Recoil();
    }

    public float GetMaxRange()
    {
        // Straight-line reach that ignores inherited ship velocity, so velocity 20 and lifetime 2
        // give 40.
        MaxRange = ProjectileVelocity * ProjectileLifetime;
        return MaxRange;
    }

    void OnDrawGizmos()
    {
        foreach (Vector3 BarrelPoint in BarrelPoints)
        {
            Gizmos.DrawWireSphere(transform.TransformPoint(BarrelPoint), 0.05f);
        }
    }
}
