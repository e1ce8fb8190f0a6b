/*
 * Holds at most one weapon on this joint. Attach parents a module here with zero offset, Detach
 * frees the whole module with the carrier's velocity, and Fire and GetMaxRange pass through to the
 * weapon. Attach relies on the TurretController cached in Awake, and Update snaps a drifted weapon
 * back to the joint's origin.
 */
using UnityEngine;

public class WeaponJoint : MonoBehaviour
{
    public Weapon AttachedWeapon;
    public TurretController turretController;

    void Awake()
    {
        turretController = GetComponent<TurretController>();
    }

    public void Fire(bool NewState = true)
    {
        if (AttachedWeapon != null && NewState)
            AttachedWeapon.Fire();
    }

    void Update()
    {
        if (AttachedWeapon != null && AttachedWeapon.transform.localPosition != Vector3.zero)
        {
            Debug.LogWarning("For some reason local pos not zero - fixed");
            AttachedWeapon.transform.localPosition = Vector3.zero;
        }
    }

    /// <summary>
    /// Gives 1 when nothing is attached or when no Cannon or Laser is found under this joint; a
    /// Cannon is checked before a Laser.
    /// </summary>
    public float GetMaxRange()
    {
        if (AttachedWeapon == null) return 1.0f;

        Cannon Cannon = GetComponentInChildren<Cannon>();
        if (Cannon != null)
            return Cannon.GetMaxRange();

        Laser Laser = GetComponentInChildren<Laser>();
        if (Laser != null)
            return Laser.MaxDistance;

        return 1.0f;
    }

    public void Attach(Transform WeaponForAttach)
    {
        if (AttachedWeapon == null)
        {
            WeaponForAttach.parent = transform;
            WeaponForAttach.localPosition = Vector3.zero;
            WeaponForAttach.localEulerAngles = Vector3.zero;
            AttachedWeapon = WeaponForAttach.GetComponentInChildren<Weapon>();

            transform.root.BroadcastMessage("UpdateParts");

            turretController.SetRangeFromWeapon();
        }
    }

    public void Detach()
    {
        if (AttachedWeapon != null)
        {
            Transform WeaponTrans = AttachedWeapon.GetComponentInParent<ModuleCore>().transform;
            AttachedWeapon = null;
            WeaponTrans.parent = null;
            WeaponTrans.GetComponent<ModuleCore>().AddBasicComponents();
            // The freed module starts with the velocity the root body has at the module's
            // position, so it flies on rather than stopping dead.
            WeaponTrans.GetComponent<Rigidbody>().velocity = transform.root.GetComponent<Rigidbody>().GetPointVelocity(WeaponTrans.position);
        }
    }
}
