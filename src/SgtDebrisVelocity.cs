/*
 * Gives a debris body a random velocity and spin when the component is enabled, and again each
 * time the SgtDebris raises OnSpawn.
 */
using UnityEngine;

/// <summary>This component gives/or applies a random velocity to debris that spawns.
/// NOTE: You can get a copy of this component via the SgtDebris.SgtDebrisVelocity context menu.</summary>
[DisallowMultipleComponent]
[RequireComponent(typeof(SgtDebris))]
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("Space Graphics Toolkit/SGT Debris Random Velocity")]
public class SgtDebrisVelocity : MonoBehaviour
{
	/// <summary>The maximum random linear speed this debris can spawn with</summary>
	[Tooltip("The maximum random linear speed this debris can spawn with")]
	public float MaxLinearSpeed = 1.0f;

	/// <summary>The maximum random angular speed this debris can spawn with</summary>
	[Tooltip("The maximum random angular speed this debris can spawn with")]
	public float MaxAngularSpeed = 1.0f;
	
	[System.NonSerialized]
	private SgtDebris debris;
	[System.NonSerialized]
	private Rigidbody body;
	
	protected virtual void OnEnable()
	{
		// Fetched only once, so the references stay cached across repeated enable and disable
		// cycles.
		if (debris == null) debris = GetComponent<SgtDebris>();
		if (body  == null)  body   = GetComponent<Rigidbody>();
		
		// Subscribing here and unsubscribing in OnDisable keeps one handler per enable, so Spawn
		// never runs twice for one event.
		debris.OnSpawn += Spawn;
		
		Spawn();
	}
	
	protected virtual void OnDisable()
	{
		debris.OnSpawn -= Spawn;
	}
	
	private void Spawn()
	{
		// insideUnitSphere gives a length below 1, so the speed stays under MaxLinearSpeed.
		body.velocity        = Random.insideUnitSphere * MaxLinearSpeed;
		// Each axis gets a value from 0 to 1, so the spin is never negative on any axis. Its size
		// can reach √3 × MaxAngularSpeed.
		body.angularVelocity = new Vector3(Random.value, Random.value, Random.value) * MaxAngularSpeed;
	}
}
