/*
 * The instance registers itself as Global in Awake. Each frame Update detects a right-click,
 * meaning a press and release that are close together on screen. When a controller is assigned,
 * Update also builds InputVector from rebindable keys. FixedUpdate sends that vector to the
 * controller every physics step during a network session. The stabilizer toggle mirrors the
 * controller's state on Assign and is pushed back to it by SwitchStabilizer.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Handles UI inputs
/// </summary>
public class UserInputs : MonoBehaviour {
	public static UserInputs Global;

	public EngineController ConnectedTo;

	public Toggle StabilizerButton;

	Vector2 MouseDownPos;
	public float ClickPosThreshold = 4f;
	public bool RightMouseButtonClick;

	public Vector3 InputVector;

	void Awake() {
		Global = this;
	}

	void Update() {
		// Reset every frame, so the flag is true only in the frame the button is released.
		RightMouseButtonClick = false;
		if (Input.GetMouseButtonDown(1))
			MouseDownPos = Input.mousePosition;
		// For example, pressing at (100, 100) and releasing at (102, 103) is about 3.6 pixels
		// apart, under 4, so it counts as a click; a longer drag does not.
		if (Input.GetMouseButtonUp(1) && Vector2.Distance(Input.mousePosition, MouseDownPos) < ClickPosThreshold)
			RightMouseButtonClick = true;

		
		// Keys
		if (ConnectedTo != null)
		{
			// Rebuilt from zero each frame, so when opposite keys are both held, the later check
			// wins, such as Down over Up.
			InputVector = Vector3.zero;
			if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Up")))
				InputVector.z = 1f;
			if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Down")))
				InputVector.z = -1f;
			if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Left Shift")))
				InputVector.x = 1f;
			if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Right Shift")))
				InputVector.x = -1f;
			// Yaw keys are ignored while the editor has a preview object.
			if (EditorSystem.Global.PreviewObject == null) {
				if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Left")))
					InputVector.y = 1f;
				if (Input.GetKey(InputEditor.Global.GetKeyCodeByName("Right")))
					InputVector.y = -1f;
			}
		}

		// This runs even with no controller assigned.
		if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Lock RCS")))
			StabilizerButton.isOn = !StabilizerButton.isOn;
	}

	void FixedUpdate() {
		// Runs only while hosting or connected.
		if (ConnectedTo != null && Network.peerType != NetworkPeerType.Disconnected)
			ConnectedTo.SetMovementVectorRPC(InputVector);
	}

	public void Assign(EngineController To) {
		ConnectedTo = To;
		// Syncs the toggle with the newly assigned controller.
		StabilizerButton.isOn = To.StabilizerEnabled;
	}

	public void SwitchStabilizer() {
		ConnectedTo.SwitchStabilizerRPC(StabilizerButton.isOn);
	}

	public static bool GetShifts() {
		if (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			return true;
		return false;
	}

    public void StabilizeOrbit() {
        // Does nothing when no command module is active.
        if (ShipSwitcher.Global.ActiveComModule != null) {
            CoreAI CAI = ShipSwitcher.Global.ActiveComModule.coreAI;
            Vector3 CMPos = ShipSwitcher.Global.ActiveComModule.transform.position;
            Vector3 CMDir = ShipSwitcher.Global.ActiveComModule.transform.forward;

            // Create a waypoint inside the commandmodule facing in the direction we are facing so vectors can be calculated right
            CAI.waypointsSystem.ClearWaypoints();
            // The waypoint runs from the module's position to one unit ahead along its forward
            // axis.
            CAI.waypointsSystem.CreateWaypoint(CMPos, CMPos + CMDir);
        }
    }
}
