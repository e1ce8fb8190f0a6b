/*
 * Exposes the circle prefab that CircleDisplayer clones, through a static instance set in Awake.
 */
using UnityEngine;

public class IngameGizmosCore : MonoBehaviour {

	public static IngameGizmosCore Global;

	public Transform Circle;

	void Awake()
	{
		Global = this;
	}
}
