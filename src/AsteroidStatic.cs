/*
 * Holds only an integer PrefabID and has no behavior of its own.
 */
using UnityEngine;

public class AsteroidStatic : MonoBehaviour {

	public int PrefabID;

	void Start () {
	}
}
