using UnityEngine;

// Drag handle: SelectionManager moves ConnectedObject (or turns its root in RotateMode) while DragPhase
public class DragableObject : MonoBehaviour
{
	public bool DragPhase;
	public bool RotateMode;
	public Transform ConnectedObject;

	void Awake ()
	{
		if (ConnectedObject == null) ConnectedObject = transform;
	}
}
