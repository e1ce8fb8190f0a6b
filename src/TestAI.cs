/*
 * A scene-wide helper that toggles a CoreAI autopilot on a ship's engine controller object, either
 * for a given ship and target or for the active ship and the current selection.
 */
using UnityEngine;

public class TestAI : MonoBehaviour {
	public static TestAI Global;

	void Awake() {
		Global = this;
	}

	public void SetMovementTargetForShip(Transform Target, Transform Ship) {
		EngineController controller = Ship.root.GetComponentInChildren<EngineController>();

		// This acts as a toggle: when a CoreAI is already present, the call removes it and Target
		// is ignored.
		CoreAI coreAI = controller.gameObject.GetComponent<CoreAI>();
		if (coreAI == null) {
			coreAI = controller.gameObject.AddComponent<CoreAI>();
			// The autopilot targets the root rigidbody of the transform that was passed in.
			coreAI.Target = Target.root.GetComponent<Rigidbody>();
		}else{
			coreAI.Remove();
		}
	}

	public void CleatMovementTargetForShip(Transform Ship) {
		// Looks on the engine controller of the ship, where SetMovementTargetForShip puts the autopilot.
		CoreAI coreAI = Ship.root.GetComponentInChildren<EngineController>().gameObject.GetComponent<CoreAI>();
		if (coreAI != null) {
			coreAI.Remove();
		}
	}

	public void AutoApproachToSelectedObject() {
		Debug.Log("Auto Approach To Selected Object");

		EngineController controller = ShipSwitcher.Global.ActiveComModule.engineController;

		// Uses the command module's stored reference, which this method keeps in step with the
		// component it adds.
		CoreAI coreAI = ShipSwitcher.Global.ActiveComModule.coreAI;
		if (coreAI == null) {
			// Nothing is added when no object is selected.
			if (SelectionManager.Selected == null) {return;}
			coreAI = controller.gameObject.AddComponent<CoreAI>();
			ShipSwitcher.Global.ActiveComModule.coreAI = coreAI;
			coreAI.Target = SelectionManager.Selected.root.GetComponent<Rigidbody>();

			// Shows a localized notice for 4 seconds; the removal branch uses a different text ID.
			NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(211),4f ,null);
		}else{
			coreAI.Remove();
			NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(212),4f ,null);
		}
	}

	[RPC]
	void SetTarget(int OnObjectID, int TargetID) {
		EngineController engineController = NetworkUtility.FindObjectWithID(OnObjectID).GetComponent<EngineController>();
	}
}
