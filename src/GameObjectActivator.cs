using UnityEngine;

// Shows Target on the frames when Show was set.
public class GameObjectActivator : MonoBehaviour
{
	public bool Show;
	public GameObject Target;

	void LateUpdate()
	{
		if (Target.activeSelf != Show)
		{
			Target.SetActive(Show);
		}
	}
}
