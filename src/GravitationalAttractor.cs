/*
 * Sizes the trigger sphere and its visual circle to Radius, then pulls the root Rigidbody of
 * anything inside toward this object.
 */
using UnityEngine;

public class GravitationalAttractor : MonoBehaviour
{
    public float Radius;
    public float Force;
    public SphereCollider sphereCollider;
    public Transform RadiusCircle;
    
    void Start() {
        sphereCollider.radius = Radius;
        RadiusCircle.localScale = new Vector3(Radius, Radius, Radius);
    }

    void OnTriggerStay(Collider other)
    {
        Vector3 direction = transform.position - other.transform.root.position;

        // The pull fades linearly with distance: at 5 units the factor is 0.75, and at 20 units it
        // is 0.
        float factor = 1 - direction.magnitude / 20;

        Rigidbody body = other.transform.root.GetComponent<Rigidbody>();

        if (body != null)
        {
            body.AddForce(direction.normalized * factor * Force);
        }
    }
}
