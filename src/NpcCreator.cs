/*
 * Checks its children each frame until a CommandModule appears, then gives it DockingHubAI and
 * NpcCore and removes itself.
 */
using UnityEngine;

public class NpcCreator : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {

		CommandModule ComModule = GetComponentInChildren<CommandModule> ();
		if (ComModule != null) {
			ComModule.gameObject.AddComponent<DockingHubAI> ();
			ComModule.gameObject.AddComponent<NpcCore> ();
			// Removing this component stops the components from being added again on later frames.
			Destroy (this);
		}

	}
}
