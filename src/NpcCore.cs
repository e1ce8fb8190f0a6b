using UnityEngine;

public class NpcCore : MonoBehaviour {

	public DockingHubAI dockingHubAI;

	// Use this for initialization
	void Awake () {
		dockingHubAI = GetComponent<DockingHubAI> ();
	}
	
	// Update is called once per frame
	void Update () {
		// Runs every frame, so the root ship keeps its icon visible.
		transform.root.GetComponent<ShipCore> ().ShowIcon = true;
	}
}
