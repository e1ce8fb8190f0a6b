/*
 * On Awake, replaces this placeholder with a ModuleJoint from the editor's prefab at the same pose
 * and parent. It copies the substrate flags, registers the joint on the parent ModuleCore, then
 * destroys itself.
 */
using UnityEngine;

public class ModuleJointCreator : MonoBehaviour 
{
    public bool NoNeedSubstrate;
    public bool SmallSubstrate;

	void Awake ()
	{
		ModuleJoint NewJoint = Instantiate(EditorSystem.Global.ModuleJointPrefab, transform.position, transform.rotation);
		NewJoint.transform.parent = transform.parent;

        NewJoint.NoNeedSubstrate = NoNeedSubstrate;
        NewJoint.SmallSubstrate = SmallSubstrate;

        // A ModuleCore must exist on this object or one of its parents.
        ModuleCore ModuleCore = GetComponentInParent<ModuleCore>();
        // The index equals the list slot the joint is added at, for example 0 for a module's first
        // joint.
        NewJoint.Index = ModuleCore.Joints.Count;
        ModuleCore.Joints.Add(NewJoint);
        NewJoint.moduleCore = ModuleCore;

		Destroy(gameObject);
	}

    void OnDrawGizmos() 
    {
        Gizmos.DrawWireCube(transform.position, Vector3.one * 0.02f);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward * 0.1f);
    }
}
