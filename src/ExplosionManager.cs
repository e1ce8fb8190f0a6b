/*
 * Publishes a default explosion transform through a static instance assigned in Awake.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour 
{
	public static ExplosionManager Global;
	public Transform DefaultExplosion;

	void Awake () 
	{
		Global = this;
	}
}
