/*
 * Copies ConnectedStorage's content ID and volume into its icon every frame, starting in Start.
 */
using UnityEngine;

public class ResourceInStorage : MonoBehaviour
{
	public Storage ConnectedStorage;
	public ResourceIcon Icon;

	void Start()
	{
		Update();
	}

	void Update()
	{
		Icon.ResourceID = ConnectedStorage.ContentID;
		Icon.ResourceCount = ConnectedStorage.ContentVolume;
	}
}
