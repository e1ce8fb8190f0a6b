/*
 * Fire, which aims at the player's selection, and TryFire, which aims at a given transform, share
 * the FireDelayTimer cooldown. Each takes one unit of ammo unless DontRequiresAmmo is set, stores
 * the target in BufferedTarget, and starts a coroutine that waits FireDelay and then calls
 * CallFireRequest. FireAnswer builds the rocket on each peer. The rocket takes on the ship's
 * motion at the launcher's position, gets a forward push, and ignores collisions with the
 * launcher, its turret and the ship's enabled shields.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// Missile weapon. The shot is decided locally, the server assigns a network view ID
/// and an object ID, and every peer spawns the rocket.
/// </summary>
public class RocketLauncher : Weapon
{
    public float FireRate = 1;
    public float LaunchForce = 100;
    public Rocket RocketPrefab;
    public Transform Target;
    public AudioClip LaunchSound;
    private AudioSource audioSource;
    private float FireDelayTimer = 0;

    public bool DontRequiresAmmo;

    public bool FixedTorpedoLauncher;
    public float FireDelay;
    public TurretController AttachedOnTurret;

    public Connector storageConnector;

    private ModuleInterface moduleInterface;

	void Awake ()
    {
        audioSource = GetComponent<AudioSource>();
        moduleInterface = GetComponent<ModuleInterface>();
    }

    void Start()
    {
        // Set in Start rather than Awake, and looked up on this object and its parents.
        AttachedOnTurret = GetComponentInParent<TurretController>();
        
        moduleInterface.InitializeArray(3);
        moduleInterface.Values[0].Name = LocalizationCore.GetTextByID(585);
        // The prefab's base Damage is shown here, while FireAnswer scales each spawned rocket's
        // Damage by Quality.
        moduleInterface.Values[0].OutputValue = RocketPrefab.Damage.ToString();
        moduleInterface.Values[1].Name = LocalizationCore.GetTextByID(586);
        moduleInterface.Values[1].OutputValue = RocketPrefab.ExplosionRadius.ToString();
        moduleInterface.Values[2].Name = LocalizationCore.GetTextByID(587);
        moduleInterface.Values[2].OutputValue = FireRate.ToString() + " " + LocalizationCore.GetTextByID(592);
    }

    private void Update()
    {
        if (FireDelayTimer > 0)
        {
            FireDelayTimer -= Time.deltaTime;
        }
    }

    public override void Fire()
    {
        if (FireDelayTimer > 0)
        {
            return;
        }
        // The cooldown starts before the ammo checks, so a shot refused for missing ammo still
        // uses up FireRate seconds.
        FireDelayTimer = FireRate;

        if (DontRequiresAmmo == false)
        {
            if (storageConnector.ConnectedTo == null)
            {
                storageConnector.ShowWarningNotConnected();
                return;
            }

            // One unit is taken through the connector's DesiredElement. If the call fails, a
            // warning is shown and nothing is launched.
            bool ModifyResult = storageConnector.ConnectedTo.Modify(storageConnector.DesiredElement, -1, true);
            if (ModifyResult == false)
            {
                storageConnector.ShowWarningNotEnoughResource();
                return;
            }
        }

        Transform NewTargetTransform = SelectionManager.Selected;
        // If one of the player's own modules is selected, the rocket flies with no target instead
        // of at it.
        if (SelectionManager.SelectedModuleCore != null && SelectionManager.SelectedModuleCore.isMine == true)
        {
            NewTargetTransform = null;
        }

        // The coroutine reads BufferedTarget only when its wait ends. A Fire or TryFire during
        // that wait therefore changes the target of the shot that is still pending.
        BufferedTarget = NewTargetTransform;

        StartCoroutine(StartDelayedFire());
    }

    public void TryFire(Transform Target)
    {
        if (FireDelayTimer > 0)
        {
            return;
        }
        FireDelayTimer = FireRate;

        if (DontRequiresAmmo == false)
        {
            if (storageConnector.ConnectedTo == null)
            {
                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(207), LocalizationCore.GetTextByID(208), 4.0f, gameObject);
                return;
            }

            // The connected storage must report ContentID 17. Any other content shows a
            // notification and cancels the shot after the cooldown has already started.
            if (storageConnector.ConnectedTo.ContentID != 17)
            {
                NotificationManager.Global.MakeNotification(LocalizationCore.GetTextByID(209), LocalizationCore.GetTextByID(210), 4.0f, gameObject);
                return;
            }

            // Unlike Fire, a failed withdrawal here ends the shot without any notification.
            if (storageConnector.ConnectedTo.Modify(-1, true) == false)
            {
                return;
            }
        }

        BufferedTarget = Target;

        StartCoroutine(StartDelayedFire());
    }

    private Transform BufferedTarget;
    private IEnumerator StartDelayedFire()
    {
        yield return new WaitForSeconds(FireDelay);
        CallFireRequest(BufferedTarget);
    }

    public void CallFireRequest(Transform Target)
    {
        // -1 stands for no target. A target must carry an ObjectID component.
        int TargetID = -1;
        if (Target != null)
        {
            TargetID = Target.GetComponent<ObjectID>().ID;
        }

        // The server allocates the view ID and the object ID and sends FireAnswer to all peers,
        // itself included. Each peer spawns its own rocket under that shared NetworkViewID.
        if (Network.isServer == true)
        {
            FireRequest(TargetID);
        }
        else
        {
            GetComponent<NetworkView>().RPC("FireRequest", RPCMode.Server, TargetID);
        }        
    }

    /// <summary>
    /// This runs only on the server, either called directly or reached through the RPC sent to
    /// RPCMode.Server.
    /// </summary>
    [RPC]
    public void FireRequest(int TargetID)
    {
        NetworkViewID NewNetworkViewID = Network.AllocateViewID();
        GetComponent<NetworkView>().RPC("FireAnswer", RPCMode.All, TargetID, NewNetworkViewID, IdAllocator.Global.Allocate());        
    }

    [RPC]
    public void FireAnswer(int TargetID, NetworkViewID NewRocketID, int NewRocketObjectID)
    {
        //Target
        if (TargetID != -1)
        {
            // Each peer finds the target through the shared object ID, so all peers steer at the
            // same object.
            Target = NetworkUtility.FindObjectWithID(TargetID).transform;
        }
        else
        {
            Target = null;
        }

        //Creating rocket
        Vector3 RocketPosition = transform.position;
        Rocket NewRocket = Instantiate(RocketPrefab, RocketPosition, transform.rotation);
        // Only this instance is scaled: Damage 100 with Quality 1.2 gives 120.
        NewRocket.Damage *= Quality;
        NewRocket.GetComponent<ModuleCore>().SetFaction(GetComponent<ModuleCore>().Faction);
        Rigidbody NewRocketRigidbody = NewRocket.GetComponent<Rigidbody>();

        // Uses the velocity of the ship's body at the launch point, including spin, so the rocket
        // starts out moving with the ship.
        Vector3 Point = transform.root.InverseTransformPoint(NewRocketRigidbody.transform.position);
        NewRocketRigidbody.velocity = transform.root.GetComponent<Rigidbody>().GetRelativePointVelocity(Point);
        NewRocketRigidbody.angularVelocity = transform.root.GetComponent<Rigidbody>().angularVelocity;

        NewRocket.Target = Target;

        // Uses the default force mode, so the push is spread over one physics step and depends on
        // the rocket's mass.
        NewRocketRigidbody.AddForce(transform.forward * LaunchForce);

        Collider NewRocketCollider = NewRocket.GetComponentInChildren<Collider>();
        Collider PreventChildCollider = transform.GetComponent<Collider>();
        Physics.IgnoreCollision(PreventChildCollider, NewRocketCollider);

        if (AttachedOnTurret != null)
        {
            Physics.IgnoreCollision(NewRocketCollider, AttachedOnTurret.GetComponentInParent<Collider>());
        }

        var Shields = transform.root.GetComponent<ShipCore>().Shields;
        foreach (ShieldGenerator Shield in Shields)
        {
            if (Shield.ShieldCollider.enabled == true)
            {
                // Only shields that are on at launch are ignored. A shield switched on later can
                // still be hit by this rocket.
                Physics.IgnoreCollision(NewRocketCollider, Shield.ShieldCollider, true);
            }
        }

        audioSource.Play();

        // The view ID and object ID are set last, to the server's values, so every peer's copy
        // shares the same identity.
        NewRocket.GetComponent<NetworkView>().viewID = NewRocketID;
        NewRocket.GetComponent<ObjectID>().ID = NewRocketObjectID;
    }
}
