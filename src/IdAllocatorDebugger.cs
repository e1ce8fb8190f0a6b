/*
 * Shows each frame which ObjectID sits at ShowIndex in the allocator's list.
 */
using UnityEngine;

public class IdAllocatorDebugger : MonoBehaviour {

	public int ShowIndex;
	public ObjectID Result;

	void Update () {
		Result = IdAllocator.Global.AllObjectID[ShowIndex];
	}
}
