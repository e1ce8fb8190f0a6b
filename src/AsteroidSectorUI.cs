/*
 * Tints one sector arc of an asteroid: half-transparent in the sector's resource color while its
 * amount is above zero, and dark gray once it is empty.
 */
using UnityEngine;

public class AsteroidSectorUI : MonoBehaviour {

	public AsteroidMineral ConnectedAsteroid;
	public int Sector;

	MeshRenderer meshRenderer;
	void Awake () {
		meshRenderer = GetComponent<MeshRenderer>();
	}
	
	void Start () {
		// Calling Update from Start colors the arc before the first frame is drawn.
		Update();
	}
	
	void Update () {
		if (ConnectedAsteroid != null && ConnectedAsteroid.Id.Length > 0) {
			int ResourceID = ConnectedAsteroid.Id[Sector];
			Color color = ResourcesList.Global.AllResources[ResourceID].color;
			color.a = 0.5f;

			if (ConnectedAsteroid.Amount[Sector] > 0) {
				meshRenderer.material.color = color;
			} else {
				meshRenderer.material.color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
			}

		}
	}
}
