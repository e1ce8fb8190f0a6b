/*
 * Holds a reference to a FixedJoint for this object.
 */
using UnityEngine;

public class FixedJointTarget : MonoBehaviour
{
    public FixedJoint ConnectedFixedJoint;
}
