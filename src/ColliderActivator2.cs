/*
 * Once per Interval seconds, counts the colliders that overlap a sphere around the object,
 * ignoring the layers named in Awake. When the count equals MaxColliders exactly, it makes this
 * object's collider solid and removes itself so the check stops.
 */
using UnityEngine;

public class ColliderActivator2 : MonoBehaviour
{
    float Timer;
    public float Interval=1;
    public float CheckRadius;
    public float MaxColliders;
    public LayerMask layerMask;
    // Use this for initialization
    void Awake()
    {
        layerMask = LayerMask.GetMask("TargetFinder", "ConstructionTrigger","Connector","ModuleJoint","UI","Planet");
    }

    void Update()
    {
        Timer += Time.deltaTime;
        if (Timer >= Interval)
        {
            Timer = 0;
            TryToActivate();
        }
    }
    void TryToActivate()
    {
        // The inverted mask selects every layer except the listed ones.
        Collider[] Cols = Physics.OverlapSphere(transform.position, CheckRadius,~layerMask.value);
        if (Cols.Length == MaxColliders)
        {
            GetComponent<Collider>().isTrigger = false;
            Destroy(this);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.DrawWireSphere(transform.position, CheckRadius);
    }

}
