/*
 * Spawns up to RemainToSpawn meteorites around OnPlanet, one each time a random delay between
 * MinDelay and MaxDelay runs out, and sends each one toward the planet.
 */
using System;
using UnityEngine;

public class MeteoriteShower : MonoBehaviour
{
	public Planet OnPlanet;
	public Rigidbody Prefab;
	
	public int RemainToSpawn;
	public float MinDelay;
	public float MaxDelay;
    private float DelayTimer;

	void Update()
	{
		DelayTimer -= Time.deltaTime;
		if (DelayTimer <= 0 && RemainToSpawn > 0 && OnPlanet != null)
		{
			DelayTimer = UnityEngine.Random.Range(MinDelay, MaxDelay);
			CreateAsteroid();
			--RemainToSpawn;
		}
	}

	private void CreateAsteroid()
	{
		Vector3 Offset = UnityEngine.Random.insideUnitCircle.normalized * (OnPlanet.GravityRadius-10);
        // Moves the circle's Y into Z so spawn points lie on the XZ plane, 10 units inside the
        // gravity radius.
        Offset.z = Offset.y;
        Offset.y = 0;
        Rigidbody NewAsteroid = Instantiate(Prefab, OnPlanet.transform.position + Offset, Quaternion.identity);
        NewAsteroid.velocity = OnPlanet.VelocityVector;
        Vector3 AcclVec = OnPlanet.transform.position - NewAsteroid.position;
        AcclVec.Normalize();
        NewAsteroid.AddForce(AcclVec * 100, ForceMode.VelocityChange);
	}
}
