/*
 * A visible, draggable marker for one waypoint, kept relative to a reference transform and
 * optionally held at a fixed distance from a planet. While RelativeTo is set, dragging records the
 * marker's position and facing in that transform's local space. When not dragging, the stored
 * local values are reapplied each frame, so the marker rides along with the reference.
 * WaypointsSystem shows or hides the marker through SetControlable.
 */
using UnityEngine;

public class WaypointObject : MonoBehaviour {
	public WaypointsSystem AssignedWaypointsSystem;
	public MeshRenderer meshRendererDirector, meshRenderer;
	public new Collider collider;

	public Transform RelativeTo;
	public Vector3 RelativePos;
	public Vector3 RelativeDir;
	public DragableObject PosDragableObject;
	public DragableObject DirDragableObject;
	public new Rigidbody rigidbody;
	
	public Gravity gravity;

	[Header("Locked")]
	public bool Locked;
	public float CurrentHeight;
	public float TargetHeight;
	public Planet LockedOnPlanet;
	
	public float AtTime;
	/// <summary>
	/// The last state SetControlable applied. It starts true, so a first call with true changes
	/// nothing.
	/// </summary>
	public bool PrevControlable = true; //Optimization

	void Awake() {
		gravity = GetComponent<Gravity>();
	}

	public void SetControlable(bool NewState) {
		if (PrevControlable != NewState) {
			PrevControlable = NewState;

			meshRenderer.enabled = NewState;
			meshRendererDirector.enabled = NewState;
			collider.enabled = NewState;
		}
	}
	
	void FixedUpdate() {
		if (Locked) {
			if (GameManager.Global.OrbitalMechanics == false) {return;}
			float BufferDistance = 2f;
			CurrentHeight = Vector3.Distance(LockedOnPlanet.transform.position, transform.position);
			// Corrects only outside a band of ±2: TargetHeight 100 allows 98 to 102, and a height
			// of 103 moves the root back to 100 along its current direction from the planet.
			if (CurrentHeight < TargetHeight - BufferDistance || CurrentHeight > TargetHeight + BufferDistance) {
				Vector3 DirFromPlanet = transform.root.position - LockedOnPlanet.transform.position;
				transform.root.position = LockedOnPlanet.transform.position + DirFromPlanet.normalized * TargetHeight;

				AutoStartOrbiting.ApplyForce(transform.root.GetComponent<Rigidbody>());
			}
		}
	}
	
	[RPC]
	public void SetLookAt(Vector3 Point) {
		transform.root.LookAt(Point);
	}

	[RPC]
	public void SetPosition(Vector3 Point) {
		transform.position = Point;
	}

	public void SetLocked(bool NewValue) {
		// Ignored completely when orbital mechanics are off, so Locked stays unchanged.
		if (GameManager.Global.OrbitalMechanics == false) {return;}


		Locked = NewValue;
		
		if (NewValue) {
			// Refreshes the sphere of influence first so the planet found is current; the present
			// distance then becomes the height to hold.
			gravity.UpdateInPlanetSoI();
			LockedOnPlanet = gravity.InPlanetSoI;
			
			TargetHeight = Vector3.Distance(LockedOnPlanet.transform.position, transform.position);
		}
	}

	void Update() {
		if (RelativeTo != null) {
			if (PosDragableObject.DragPhase) {
				RelativePos = RelativeTo.InverseTransformPoint(SelectionManager.CursorPos);
			}else{
				transform.position = RelativeTo.TransformPoint(RelativePos);
			}

			if (DirDragableObject.DragPhase) {
				RelativeDir = RelativeTo.InverseTransformDirection(transform.forward);
			}else{
				transform.LookAt(transform.position + RelativeTo.TransformDirection(RelativeDir));
			}


			// The marker's rigidbody takes the reference root body's velocity at RelativePos on
			// every frame.
			rigidbody.velocity = RelativeTo.root.GetComponent<Rigidbody>().GetRelativePointVelocity(RelativePos);
		}
	}
}
