/*
 * Singleton overlay that follows the selected asteroid. When the selection belongs to a non-static
 * AsteroidMineral, Root is shown at the asteroid's position and rotation and scaled to its radius,
 * and the first eight sector arcs each get the asteroid and their sector index. Otherwise Root is
 * hidden.
 */
using UnityEngine;

public class AsteroidUI : MonoBehaviour {

	public static AsteroidUI Global;
	public Transform Root;
	public AsteroidMineral ConnectedAsteroid;
	public GameObject SectorsTexture;
	public AsteroidSectorUI[] SectorArcs;
	
	void Awake () {
		Global = this;
	}
	
	void Update () {
		if (SelectionManager.Selected != null) {
			ConnectedAsteroid = SelectionManager.Selected.GetComponentInParent<AsteroidMineral>();
		} else {
			ConnectedAsteroid = null;
		}

		if (ConnectedAsteroid != null && !ConnectedAsteroid.Static) {
			Root.gameObject.SetActive(true);
			transform.position = ConnectedAsteroid.transform.position + new Vector3(0,0,0);
			transform.rotation = ConnectedAsteroid.transform.rotation;
			// Adding one keeps the ring outside the rock: a Radius of 3 gives a scale of 4 on each
			// axis.
			Root.localScale = ConnectedAsteroid.Radius * Vector3.one + Vector3.one;

			for (int i = 0 ; i < 8 ; i++) {
				SectorArcs[i].ConnectedAsteroid = ConnectedAsteroid;
				SectorArcs[i].Sector = i;
			}
		} else {
			Root.gameObject.SetActive(false);
		}
	}
}
