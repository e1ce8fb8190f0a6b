using UnityEngine;

// Network-wide id of an object (-1 none), handed out by IdAllocator
public class ObjectID : MonoBehaviour
{
	public int ID = -1;
	public Component Observed;

	void Awake ()
	{
		if (Observed == null) Observed = GetComponent<Rigidbody>();
	}

	public void AllocateNewID ()
	{
		ID = IdAllocator.Global.Allocate();
	}
}
