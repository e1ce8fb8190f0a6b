using UnityEngine;

public class PhysJointLink : MonoBehaviour
{

    public PhysJointLink ConnectedTo;//In other PhysJointLink
    public bool GoingToBeDeleted;

    //Only 1 must be != null
    public DockingPort CausedByDockingPort = null;
    public Piston CausedByPiston = null;
    public Hinge CausedByHinge = null;
}
