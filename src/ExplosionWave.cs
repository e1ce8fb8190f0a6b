/*
 * Explosion sphere. SetEnergy derives damage, force and radius. Update grows the Wave transform
 * along Falloff for one second while fading its tint, then destroys the object. Colliders entering
 * the trigger take force and damage, scaled down by distance through the same curve.
 */
using UnityEngine;

public class ExplosionWave : MonoBehaviour 
{
	public float Energy = 10;
	public AnimationCurve Falloff;
	public Transform Wave;

	[HideInInspector] public float Damage;
	[HideInInspector] public float Force;
	[HideInInspector] public float Radius;
	[HideInInspector] public float Speed;

	private float Phase = 0f;
	private float CurrentIntensity;

	/// <summary>
	/// For example, energy 1 gives damage 10, force 80 and radius 0.4. Speed 1 makes the wave last
	/// 1 second.
	/// </summary>
	public void SetEnergy(float NewEnergy)
	{
		Damage = NewEnergy * 10;
		Force = NewEnergy * 80;
		Radius = NewEnergy * 0.4f;
		Speed = 1;
	}

	void Update () 
	{
        Phase += Time.deltaTime * Speed;

        float WaveScale = Falloff.Evaluate(Phase) * Radius;
        Wave.localScale = new Vector3(WaveScale, WaveScale, WaveScale);

        // Alpha falls linearly from 0.05 at phase 0 to 0 at phase 1.
        float i = (-Phase + 1) * 0.05f;
        Color FinalColor = new Color(1f, 1f, 1f, i);
        Wave.GetComponent<Renderer>().material.SetColor("_TintColor", FinalColor);

        if (Phase >= 1)
		{
			Destroy(gameObject);
		}
	}

	void OnTriggerEnter (Collider other) 
	{  
		float Dist = Vector3.Distance(transform.position, other.transform.position);
		// The distance is divided by Radius before the curve is read. For example, if Falloff(0.5)
		// is 0.3, a collider at half the radius gets factor 0.7.
		float Factor = 1 - Falloff.Evaluate(Dist / Radius);

		// Force goes to the Rigidbody on the hit object's root, and damage goes to the nearest
		// HitPoints among its parents.
		Rigidbody rb = other.transform.root.GetComponent<Rigidbody>();
		if (rb != null)
		{
			rb.AddExplosionForce(Force * Factor, transform.position, 0);
		}

		HitPoints HP = other.transform.GetComponentInParent<HitPoints>();
		if (HP != null)
		{
			HP.TakingDamage(Damage * Factor, false, 0);
		}
    }
}
