/*
 * Each frame places this object at Offset in Target's local space, with Target's rotation plus
 * Angle degrees of yaw, and destroys itself once Target is gone.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    public Transform Target;
    public Vector3 Offset;  //Offset to target
    public float Angle;   // Angle from target's rotation

    void Update()
    {
        if(Target == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = (Target.TransformPoint(Offset));
        transform.eulerAngles = Target.eulerAngles + new Vector3(0, Angle, 0);
    }

}
