/*
 * Shows details of the asteroid sector under the cursor in the hover info box. FixedUpdate takes
 * the AsteroidMineral on the hovered object's root and asks it which sector contains the cursor
 * hit point. Update then reads that sector's resource ID and amount and writes the resource name
 * in its color with the volume below.
 */
using UnityEngine;

public class AsteroidSectorPanel : MonoBehaviour {
	
	public AsteroidMineral ConnectedAsteroid;
	public int Sector;
	
	
	void FixedUpdate () {
		if (SelectionManager.HoverOn != null) {
			ConnectedAsteroid = SelectionManager.HoverOn.root.GetComponent<AsteroidMineral>();

			if (ConnectedAsteroid != null) {
				Sector = ConnectedAsteroid.GetSector(SelectionManager.CursorHit.point);
			}
		} else {
			ConnectedAsteroid = null;
		}
	}
	
	void Update() {
		if (ConnectedAsteroid != null && ConnectedAsteroid.Id.Length > 0) {
			int ResourceID = ConnectedAsteroid.Id[Sector];
			
			string Name = ResourcesList.Global.AllResources[ResourceID].Name;
			// The amount is rounded to a whole number, so 12.6 is shown as "13 m3".
			string Amount = Mathf.RoundToInt(ConnectedAsteroid.Amount[Sector]).ToString();
			
			Color color = ResourcesList.Global.AllResources[ResourceID].color;
			string col = Utility.ColorToHex(color);
			
			OnHoverInfoDisplayer.Global.SetText("<size=22><color=#" + col + ">" + Name + "</color></size>" + "\n"
			                      + Amount + " <color=#888888>m3</color>");
			
		}
	}

}
