/*
 * Steers a drone through MovementController. It first heads to a point half a unit behind
 * ObjectForGrab, facing its forward direction, and after grabbing it heads to PlacePoint. A grab
 * happens within 0.2 units of that point: the root snaps to it and a FixedJoint attaches the
 * target's Rigidbody.
 */
using UnityEngine;

public class DroneAI : MonoBehaviour {

    public Rigidbody GrabedObject;
    public Transform ObjectForGrab;
    public MovementController MovementControllerClass;

    public FixedJoint CargoJoint;

    public Transform PlacePoint;

    private Vector3 GrabPoint;
    private Vector3 GrabRotation;

    private bool TaskCompleted;

    void Update() {
        GrabPoint = ObjectForGrab.position - ObjectForGrab.forward / 2;
        GrabRotation = ObjectForGrab.forward;
        
        float distance = Vector3.Distance(transform.position, GrabPoint);

        if (distance < 0.2f && GrabedObject == null)
        {
            Grab();
        }

        if (GrabedObject == null)
        {
            MovementControllerClass.TargetPosition = GrabPoint;
            MovementControllerClass.TargetDirection = GrabRotation;
        }
        else {
            MovementControllerClass.TargetPosition = PlacePoint.position;
            MovementControllerClass.TargetDirection = PlacePoint.forward;
        }
    }

    void Grab() {
        GrabedObject = ObjectForGrab.GetComponent<Rigidbody>();

        // Snapping the root to GrabPoint before the joint is added fixes the cargo at exactly that
        // offset.
        transform.root.position = GrabPoint;

        CargoJoint = transform.root.gameObject.AddComponent<FixedJoint>();
        CargoJoint.connectedBody = GrabedObject;
    }
}
