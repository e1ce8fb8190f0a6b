/*
 * Holds a hinge and joint reference with no behaviour of its own.
 */
using UnityEngine;

public class HingeTarget : MonoBehaviour
{
    public Hinge ConnectedHinge;
    public ConfigurableJoint ConnectedConfigurableJoint;
}
