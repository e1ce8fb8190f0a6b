/*
 * Rebuilds the respawn buttons, one for each PlayerRespawner ship prefab.
 */
using UnityEngine;
using UnityEngine.UI;

// One button per ship that PlayerRespawner can spawn.
public class PlayerRespawnPanel : MonoBehaviour
{
	public Button ButtonPrefab;
	public Transform ButtonsHolder;

	public void Regenerate()
	{
		foreach (Transform Child in ButtonsHolder)
		{
			// Destroy is deferred to the end of the frame, so the children can be iterated safely
			// while they are being destroyed.
			Destroy(Child.gameObject);
		}
		GameObject[] Ships = PlayerRespawner.Global.ShipsPrefabs;
		for (int i = 0; i < Ships.Length; i++)
		{
			// A per-iteration copy, because a lambda that captured i would see its final value.
			int ShipID = i;
			Button NewButton = Instantiate(ButtonPrefab);
			NewButton.transform.SetParent(ButtonsHolder, false);
			NewButton.name = Ships[i].name;
			Text Label = NewButton.GetComponentInChildren<Text>();
			if (Label != null)
			{
				Label.text = Ships[i].name;
			}
			// The button's position matches the ShipsPrefabs index passed to Respawn.
			NewButton.onClick.AddListener(() => PlayerRespawner.Global.Respawn(ShipID));
		}
	}
}
