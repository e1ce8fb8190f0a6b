/*
 * Drives an orbiting camera rig from mouse, keyboard and touch input each frame, then has
 * SelectionManager raycast from the updated view. Pan, rotation and zoom each keep a target value
 * that input changes and a current value that SmoothDamp eases toward it on unscaled time, so the
 * rig keeps moving while the game's time scale is zero. The base holder follows the target's
 * smoothed centre of mass, a second holder takes the rotation and a third the pan offset. The
 * camera sits on its local z axis, and its orthographic size is set equal to that distance. Awake
 * sets the static Global, which is how other code reaches the instance.
 */
using UnityEngine;

public class CameraController : MonoBehaviour {

	public static CameraController Global;

	public bool ControlEnabled;

	[Header("Pan")]
	public float PanSensitivity = 4;
	public float PanSensitivityTouch = 0.5f;
	public float MaxPanRange = 30;
	public float PanSmoothFactor = 8;

	[Header("Rotation")]
	public float RotationSensitivity = 8;
	public float RotationSensitivityTouch = 3;
	public float RotationSmoothTime = 0.1f;
	public float RotationSmoothFactor = 6;
	
	public float MinZoom = 2;
	public float MaxZoom = 8000;
	[Header("Zoom")]
	public bool SlowZoomOut;
	public float ScrollWheelInput;
	/// <summary>
	/// Zoom position in 0..1, mapped linearly onto a camera distance of 1 to 12000; for example 0.5
	/// gives 1 + 11999 × 0.5 = 6000.5.
	/// </summary>
	public float ZoomPhase = 0;
	private float ZoomChangeVelocity;
	public float ZoomSmoothFactor = 6;
	
	public float CoMSmoothFactor = 0.2f;
	[Header("Misc")]
	public Transform CameraHolderBase;
	public Transform CameraHolderA;
	public Transform CameraHolderB;

	[Header("Target")]
	public Transform Target;
	[HideInInspector]public Rigidbody TempTarget;
	public Rigidbody TempTargetPrefab;

	[Header("Behaviour")]
	public bool CursorOverScrollRect;
	public bool AverageWithCursor;
	public Vector3 TargetPanOffset;
	public Vector3 PanOffsetCurrent;
	private Vector3 PanOffsetRef;

	public bool RotateAsTarget;
	public Vector3 TargetRotation;
	public Vector3 CurrentRotation;
	private Vector3 RotationCurrentVelocity;
	private float CurrentAlignFactor;
	private float TargetAlignFactor;
	private float AlignFactorVelocity;
	
	public float DistanceToFocus;
	public float NewPosZ;
	public float TargetPosZ;
	private Vector3 CenterOfMassVelocity;
	private Vector3 CurrentCenterOfMass;
	private Vector3 NewCenterOfMass;
	private Vector3 TargetPosition;
	private Vector3 TargetVelocity;
	public Vector3 TargetPos;
	public TutorialTriggerCameraReset tutorialTriggerCameraReset;

	/// <summary>
	/// Clears both the current and target pan offsets, so the view snaps onto the new target
	/// instead of easing back from the old offset.
	/// </summary>
	public void SetTarget(Transform NewTarget)
	{
		Target = NewTarget;
		PanOffsetCurrent = Vector3.zero;
		TargetPanOffset = Vector3.zero;
	}

	void Awake()
	{
		Global = this;
	}

	void Update()
	{
		KeyCode PanKey = InputEditor.Global.GetKeyCodeByName("Camera Pan");
		KeyCode RotKey = InputEditor.Global.GetKeyCodeByName("Camera Rotate");

		// Unity mouse button 1 is the right button and 2 the middle one; the setting swaps which
		// of them pans and which rotates.
		int RotateMButton = 1;
		int PanMButton = 2;
		if(GameSettings.Global.SwapMouseButtons)
		{
			RotateMButton = 2;
			PanMButton = 1;
		}

		// Holding left Alt shows a hint and lets a left click retarget the camera onto whatever is
		// hovered; a hovered planet wins because it is assigned second.
		if (Input.GetKey(KeyCode.LeftAlt))
		{
			OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(562) + " - " + LocalizationCore.GetTextByID(667));

			if (Input.GetMouseButtonDown(0))
			{
				if (SelectionManager.HoverOn != null)
				{
					Target = SelectionManager.HoverOn;
				}

				if (SelectionManager.HoveredPlanet != null)
				{
					Target = SelectionManager.HoveredPlanet.transform;
				}
			}
		}

		if (ControlEnabled && !MainMenu.Global.ShowMenu)
		{
			Vector3 ReceivedPanInput = Vector3.zero;

			if (Input.GetMouseButton(PanMButton) || Input.GetKey(PanKey))
			{
				// The input is negated here and subtracted again below, so the pan offset moves in
				// the same direction as the mouse.
				ReceivedPanInput = -new Vector3(Input.GetAxis("Mouse X"), 0, Input.GetAxis("Mouse Y")) * PanSensitivity / 100;
			}

			// With two fingers down, their averaged delta replaces any mouse pan input for this
			// frame.
			if (Input.touchCount == 2)
			{
				Vector2 TouchInput = (Input.touches[0].deltaPosition + Input.touches[1].deltaPosition) / 2;
				ReceivedPanInput = -new Vector3(TouchInput.x, 0, TouchInput.y) * PanSensitivityTouch / 100;
			}

			// Orthographic size equals the zoom distance, so pan speed scales with zoom: at size
			// 100 a unit of input moves ten times as far as at size 10.
			ReceivedPanInput *= GetComponent<Camera>().orthographicSize;

			// Rotating the x/z input by the current yaw makes screen directions map onto world
			// axes whichever way the rig faces.
			Vector2 RotatedInput = Utility.RotateVector(new Vector2(ReceivedPanInput.x, ReceivedPanInput.z), CurrentRotation.y);

			ReceivedPanInput = new Vector3(RotatedInput.x, 0, RotatedInput.y);
			
			TargetPanOffset -= ReceivedPanInput;
		}

		// A max speed of 1000000 leaves speed practically unlimited; PanSmoothFactor is the smooth
		// time in seconds, so larger values ease more slowly.
		PanOffsetCurrent = Vector3.SmoothDamp(PanOffsetCurrent, TargetPanOffset, ref PanOffsetRef, PanSmoothFactor, 1000000f, Time.unscaledDeltaTime);
		
		if(Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Reset pan")))
		{
			ResetPan();
		}
		
		if(Target != null)
		{
			// centerOfMass is in the root body's local space, so it is smoothed there and then
			// turned into a world point, which keeps the focus steady while the body moves and
			// turns.
			NewCenterOfMass = Target.root.GetComponent<Rigidbody>().centerOfMass;
			// This smoothing uses Unity's default scaled delta time, unlike the pan, rotation and
			// zoom smoothing.
			CurrentCenterOfMass = Vector3.SmoothDamp(CurrentCenterOfMass, NewCenterOfMass, ref CenterOfMassVelocity, CoMSmoothFactor);
			TargetPos = Target.root.TransformPoint(CurrentCenterOfMass);
		}

		// During play, the target root body's position and velocity are recorded each frame. If
		// the target goes away, one TempTargetPrefab copy is spawned at the last position with the
		// last velocity. That copy is destroyed as soon as a target exists again.
		if (GameManager.Global.GameStarted)
		{
			if (Target != null)
			{
				Rigidbody TargetRigidbody = Target.root.GetComponent<Rigidbody>();

				if (TargetRigidbody != null)
				{
					TargetVelocity = TargetRigidbody.velocity;
					TargetPosition = Target.position;
				}

				if (TempTarget != null)
				{
					Destroy(TempTarget.gameObject);
					TempTarget = null;
				}
			}
			else if(TempTarget == null)
			{
				TempTarget = Instantiate(TempTargetPrefab, TargetPosition, Quaternion.identity);
				TempTarget.velocity = TargetVelocity;
			}
		}
		
		if (ControlEnabled && !MainMenu.Global.ShowMenu)
		{
			if (Input.GetMouseButton(RotateMButton) || Input.GetKey(RotKey))
			{
				float HorInvert = 1;
				float VerInvert = 1;

				if(GameSettings.Global.InvertMouseXAxis)
				{
					HorInvert = -1;
				}
				if(GameSettings.Global.InvertMouseYAxis)
				{
					VerInvert = -1;
				}

				TargetRotation.x += Input.GetAxis("Mouse Y") * RotationSensitivity * VerInvert / 100;
				TargetRotation.y += Input.GetAxis("Mouse X") * RotationSensitivity * HorInvert / 100;
			}

			if (Input.touchCount == 1)
			{
				TargetRotation.x += Input.touches[0].deltaPosition.y * RotationSensitivityTouch;
				TargetRotation.y += Input.touches[0].deltaPosition.x * RotationSensitivityTouch;
			}
		}

		// Pitch is limited to -90..90 degrees; yaw is left unbounded.
		TargetRotation.x = Mathf.Clamp(TargetRotation.x, -90, 90);
		
		// Euler values are eased as raw numbers, so yaw keeps accumulating rather than wrapping at
		// 360.
		CurrentRotation = Vector3.SmoothDamp(CurrentRotation, TargetRotation, ref RotationCurrentVelocity, RotationSmoothTime, 1000000f, Time.unscaledDeltaTime);
		
		CameraHolderBase.position = TargetPos;
		CameraHolderB.localEulerAngles = CurrentRotation;
		CameraHolderA.localPosition = PanOffsetCurrent;

		if(RotateAsTarget)
		{
			TargetAlignFactor = 1;
		}
		else
		{
			TargetAlignFactor = 0;
		}

		// The factor eases between 0 and 1 over about 0.3 seconds, and the base's rotation is
		// blended by it from none to the target's Euler angles, so toggling RotateAsTarget turns
		// the rig gradually.
		CurrentAlignFactor = Mathf.SmoothDamp(CurrentAlignFactor, TargetAlignFactor, ref AlignFactorVelocity, 0.3f);

		if(Target != null)
		{
			CameraHolderBase.eulerAngles = Vector3.Lerp(Vector3.zero, Target.eulerAngles, CurrentAlignFactor);
		}

		ScrollWheelInput = -InputEditor.Global.ScrollWheelDelta;

		// Held zoom keys override the wheel with a fixed step; Zoom in gives +0.05, which lowers
		// ZoomPhase below and brings the camera closer.
		if(Input.GetKey(InputEditor.Global.GetKeyCodeByName("Zoom in")))
		{
			ScrollWheelInput = 0.05f;
		}

		if(Input.GetKey(InputEditor.Global.GetKeyCodeByName("Zoom out")))
		{
			ScrollWheelInput = -0.05f;
		}

		if (ControlEnabled && !CursorOverScrollRect && !MainMenu.Global.ShowMenu)
		{
			// The step is proportional to the current phase, giving even zoom in relative terms,
			// and the 0.0002 term lets the phase move away from zero. At phase 0.1 with Zoom in
			// held, it drops by 0.05 × 0.1002 × 2 ≈ 0.01, to about 0.09.
			ZoomPhase -= ScrollWheelInput * (0.0002f + ZoomPhase) * 2f;
			ZoomPhase = Mathf.Clamp01(ZoomPhase);
		}

		TargetPosZ = Mathf.Lerp(1, 12000, ZoomPhase);

		NewPosZ = transform.localPosition.z;
		// The distance is read back from the transform each frame, so a jump made by
		// SetZoomImmediately is kept and easing continues from there.
		NewPosZ = Mathf.SmoothDamp(NewPosZ, TargetPosZ, ref ZoomChangeVelocity, ZoomSmoothFactor, 1000000f, Time.unscaledDeltaTime);
		
		transform.localPosition = new Vector3(0, 0, NewPosZ);
		
		DistanceToFocus = NewPosZ;

		GetComponent<Camera>().orthographicSize = NewPosZ;

		if(Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Focus view")))
		{
			SwitchTarget();
			ResetPan();
		}

		// Raycasting last makes the cursor ray come from this frame's final camera pose.
		SelectionManager.Global.DoRayCast();
	}

	/// <summary>
	/// Jumps straight to a zoom phase without easing and without clamping; Update clamps the phase
	/// only while control is enabled. The fields are read back through Global, which is this
	/// instance once its Awake has run. The orthographic size catches up on the next Update.
	/// </summary>
	public void SetZoomImmediately(float ZoomFactor)
	{
		ZoomPhase = ZoomFactor;
		TargetPosZ = Mathf.Lerp(1, 12000, Global.ZoomPhase);
		NewPosZ = Global.TargetPosZ;
		transform.localPosition = new Vector3(0, 0, Global.NewPosZ);
	}

	/// <summary>
	/// Pan target returns to zero, while rotation snaps at once to pitch -90 and yaw 180. ZoomPhase
	/// 0.0005 eases the distance toward 1 + 11999 × 0.0005 ≈ 7. When the camera-reset tutorial
	/// object is active, its step is marked done.
	/// </summary>
	public void ResetPan()
	{
		TargetPanOffset = Vector3.zero;
		TargetRotation = new Vector3(-90, 180, 0);
		CurrentRotation = new Vector3(-90, 180, 0);
		ZoomPhase = 0.0005f;
		if(tutorialTriggerCameraReset.gameObject.activeInHierarchy)
		{
			tutorialTriggerCameraReset.Done = true;
		}
	}

	public void SetRotateAsTarget(bool NewValue)
	{
		RotateAsTarget = NewValue;
	}
	
	/// <summary>
	/// Prefers the selected planet over the selected object. Choosing the current target again
	/// switches to the active ship core when one exists. With nothing selected nothing changes;
	/// otherwise the view is reset.
	/// </summary>
	public void SwitchTarget()
	{
		Transform NewTarget = SelectionManager.Selected;
		
		if(SelectionManager.SelectedPlanet != null)
		{
			NewTarget = SelectionManager.SelectedPlanet.transform;
		}
		
		if(NewTarget != null)
		{
			if(Target == NewTarget)
			{
				if (ShipSwitcher.Global.ActiveShipCore != null)
				{
					Target = ShipSwitcher.Global.ActiveShipCore.transform;
				}
			}
			else
			{
				Target = NewTarget;
			}

			ResetPan();
		}
	}
}
