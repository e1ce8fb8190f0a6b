/*
 * UpdateParts collects every ModuleJoint under this object's parent and shows this renderer only
 * when at least one of them is connected.
 */
using UnityEngine;

public class Substrate : MonoBehaviour 
{
    public ModuleJoint[] Joints;

    public void UpdateParts()
    {
        // Refreshed on each call, so joints added or removed since the last call are included.
        Joints = transform.parent.GetComponentsInChildren<ModuleJoint>();

        bool AnyConnected = false;
        foreach (ModuleJoint item in Joints)
        {
            if (item.ConnectedTo != null)
            {
                AnyConnected = true;
            }
        }

        GetComponent<Renderer>().enabled = AnyConnected;
    }
}
