/*
 * Spawns 4 to 6 explosion visuals of random size at random points in a square around this object,
 * one every 0.1 to 0.8 seconds. Afterwards it sends EndDestroy to its parent.
 */
using UnityEngine;
using System.Collections;

public class MultiExplosion : MonoBehaviour 
{
	int CountMax;
	int CountCurrent;
    public float AreaSize = 0.5f;
    public ExplosionVisualEffect Prefab;
	
	void Start () 
	{
		// The integer overload excludes the upper bound, so the count is 4, 5 or 6.
		CountMax = Random.Range(4, 7);
		StartCoroutine("SpawnExplosion");
	}

	IEnumerator SpawnExplosion ()
	{
		float RandomX = Random.Range(-AreaSize, AreaSize);
		float RandomZ = Random.Range(-AreaSize, AreaSize);
		Vector3 SpawnPos = transform.position + new Vector3(RandomX, 0, RandomZ);

        ExplosionVisualEffect Instance = Instantiate(Prefab, SpawnPos, Quaternion.identity);
        Instance.SetSize(Random.Range(0.2f,0.8f));
		
		// The counter is only incremented here, so the inequality test ends after exactly CountMax
		// spawns.
		CountCurrent++;
		yield return new WaitForSeconds(Random.Range(0.1f, 0.8f));
		if(CountCurrent != CountMax)
		{
			StartCoroutine("SpawnExplosion");
		}
		else
		{
			// Requires a parent, but a parent without an EndDestroy receiver raises no error.
			transform.parent.SendMessage("EndDestroy", SendMessageOptions.DontRequireReceiver);
		}
	}
}
