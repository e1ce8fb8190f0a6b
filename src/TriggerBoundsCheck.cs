/*
 * Reports whether this trigger overlaps anything. Intersect is cleared every physics step and set
 * again by OnTriggerStay, and SetColliderType switches between the box and mesh colliders.
 */
using UnityEngine;

public class TriggerBoundsCheck : MonoBehaviour 
{
    public bool Intersect;

    public Transform BoxRenderer;
    public Material MaterialGreen;
    public Material MaterialRed;

    public BoxCollider boxCollider;
    public MeshCollider meshCollider;

    /// <summary>
    /// FixedUpdate runs before the same step's trigger callbacks, so Intersect ends up true only
    /// for steps with an overlap.
    /// </summary>
    void FixedUpdate ()
    {
        Intersect = false;
    }

    void OnTriggerStay(Collider Other)
    {
        Intersect = true;
    }

    /// <summary>
    /// Any other ID leaves both colliders unchanged.
    /// </summary>
    public void SetColliderType(int ID) // 0 - box, 1 - mesh
    {
        if (ID == 0)
        {
            boxCollider.enabled = true;
            meshCollider.enabled = false;
        }
        if (ID == 1)
        {
            boxCollider.enabled = false;
            meshCollider.enabled = true;
        }
    }
}
