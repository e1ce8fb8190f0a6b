/*
 * Pressing S adds a trigger sphere of radius 60 to this object and pressing A destroys it. Any
 * collider that enters the trigger then has physical collision with this sphere ignored.
 */
using UnityEngine;

public class TestTriggerPerformance : MonoBehaviour
{
    private SphereCollider ThisCollider;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.S))
        {
            ThisCollider = gameObject.AddComponent<SphereCollider>();
            ThisCollider.isTrigger = true;
            ThisCollider.radius = 60.0f;
        }

        if (Input.GetKeyDown(KeyCode.A))
        {
            GameObject.Destroy(ThisCollider);
        }
    }
    private void Awake()
    {
        ThisCollider = GetComponent<SphereCollider>();
    }
    private void OnTriggerEnter(Collider OtherCollider)
    {
        Physics.IgnoreCollision(ThisCollider, OtherCollider);
    }
}
