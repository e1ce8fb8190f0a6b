/*
 * Splits the ship's JointManager parts into groups linked through AttachedObjects. Each group is
 * reparented under a new instance of RigidbodyPrefab placed at the group's mass-weighted center.
 * Start fills AllObjects. FindObjectGroup then builds one group at a time, removing its members
 * from AllObjects, and recurses until AllObjects is empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class IntergityAnalyzer : MonoBehaviour
{
	public GameObject Ship;
	public List<JointManager> AllObjects;

	public List<JointManager> ObjectGroup;

	public Transform RigidbodyPrefab;

	// Use this for initialization
	void Start ()
	{
		// AllObjects must be filled before FindObjectGroup runs, because FindObjectGroup seeds
		// each group from its first entry.
		AllObjects = GetJointManagerList (Ship);
		FindObjectGroup ();
	}

	public List<JointManager> GetJointManagerList (GameObject GetFrom)
	{
		JointManager[] ObjectsFound = Ship.GetComponentsInChildren<JointManager> ();
		List<JointManager> Releted = new List<JointManager> ();
		foreach (JointManager JM in ObjectsFound) {
			Releted.Add (JM);
		}
		return Releted;
	}

	void FindObjectGroup ()
	{
		ObjectGroup = new List<JointManager> ();
		ObjectGroup.Add (AllObjects [0]);

		// ObjectGroup grows while this loop runs, so the count is reread on each pass and newly
		// added neighbours are visited too, giving a breadth-first walk.
		for (int i = 0; i < ObjectGroup.Count; i++) {
			MoveToObjectGroup (ObjectGroup [i]);
			foreach (JointManager GotAddJoint in ObjectGroup[i].AttachedObjects) {
					MoveToObjectGroup (GotAddJoint);
			}
		}

		Transform[] DetachObjects = new Transform[ObjectGroup.Count];
		for (int i = 0; i < ObjectGroup.Count; i++) {
			DetachObjects [i] = ObjectGroup [i].transform;
		}
		DetachObjectGroup (DetachObjects);

		if (AllObjects.Count != 0) {
			FindObjectGroup ();
		}
	}

	void MoveToObjectGroup (JointManager MovedObject)
	{
		if (MovedObject != null && ObjectGroup.IndexOf (MovedObject) == -1) {
			ObjectGroup.Add (MovedObject);
		}
		AllObjects.Remove (MovedObject);
	}

	void DetachObjectGroup (Transform[] Objects)
	{
		Transform Newbie = Instantiate(RigidbodyPrefab);
		Vector3 CenterOfMass = GetCenterOfMass (Objects);
		Newbie.position = CenterOfMass;

		foreach (Transform Obj in Objects) {
			Obj.parent = Newbie;
		}
	}

	public Vector3 GetCenterOfMass (Transform[] Objects)
	{
		float Mass = 0;
		Vector3 CenterOfMass = Vector3.zero;

		foreach (Transform Obj in Objects) {
			float SubMass = Obj.GetComponent<ModuleCore> ().Mass;
			Mass += SubMass;
			CenterOfMass += SubMass * Obj.position;
		}

		return CenterOfMass / Mass;
	}
}
