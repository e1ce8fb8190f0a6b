/*
 * Casts the turret's aim ray. Update resets ImpactPos to the full-range point straight ahead each
 * frame. Check, called by TurretController before fire decisions, replaces it with the hit point
 * and records what was hit and whether it belongs to the turret's own faction.
 */
using UnityEngine;

public class TurretVisualContact : MonoBehaviour
{
    public float MaxRange;
    public bool Impact;
    public float DistanceToImpact;
    public Vector3 ImpactPos;
    public GameObject PointedAt;

    public int ThisFaction;
    public int OtherFaction;

    public bool DirectedToFriendly;

    LayerMask layerMask;

    TurretController turretController;

    void Awake()
    {
        turretController = GetComponent<TurretController>();
    }

    void Start()
    {
        // Check ignores exactly these layers, because the raycast uses the inverted mask.
        layerMask  = LayerMask.GetMask
        ("TargetFinder", "ConstructionTrigger", "Connector", "ModuleJoint", "Projectile");
    }

	// Update is called once per frame
	void Update ()
    {
        ImpactPos = transform.position + transform.forward * MaxRange; 
	}

    public void Check()
    {
        // A zero range is replaced by one unit so the ray has length.
        if (MaxRange == 0.0f) MaxRange = 1.0f;

        RaycastHit Hit;
        Ray ray = new Ray(transform.position, transform.forward);

        // This local hides the Impact field, which is why the field is set through this.
        bool Impact = Physics.Raycast(ray, out Hit, MaxRange, ~layerMask.value);

        if (Impact)
        {
            this.Impact = true;
            this.ImpactPos = Hit.point;
            DistanceToImpact = Vector3.Distance(transform.position, ImpactPos);
            PointedAt = Hit.collider.gameObject;

            ThisFaction = GetComponentInParent<ModuleCore>().Faction;
            // Hits without a ModuleCore keep −1, so they count as friendly only if the turret's
            // own faction is −1.
            OtherFaction = -1;

            ModuleCore OtherCore = Hit.collider.GetComponentInParent<ModuleCore>();

            if (OtherCore != null)
                OtherFaction = OtherCore.Faction;

            DirectedToFriendly = ThisFaction == OtherFaction;
        }
        else
        {
            PointedAt = null;
            DirectedToFriendly = false;
            this.Impact = false;
            DistanceToImpact = MaxRange;
            ImpactPos = ray.GetPoint(MaxRange);
        }
    }
}
