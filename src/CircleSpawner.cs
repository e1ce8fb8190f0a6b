/*
 * On Start, places Amount prefabs, each picked at random from Objects, at random points within
 * Radius of this object on the world XZ plane, all with no rotation.
 */
using UnityEngine;

public class CircleSpawner : MonoBehaviour {

	public Transform[] Objects;
	public int Amount;
	public float Radius;

	// Use this for initialization
	void Start () {
		for (int i = 0 ; i < Amount ; i++) {
			Vector2 CirclePoint = Random.insideUnitCircle * Radius;
			int RandomObjectID = Random.Range(0, Objects.Length);
			Instantiate(Objects[RandomObjectID], transform.position + new Vector3(CirclePoint.x, 0, CirclePoint.y), Quaternion.identity);
		}
	}

}
