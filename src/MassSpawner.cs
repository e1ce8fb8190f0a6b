/*
 * Keeps up to MaxCount copies of a prefab at random points within AreaSize on X and Z around this
 * object, adding at most one copy every SpawnDelay seconds. Each pass first drops destroyed copies
 * from Instances, so a destroyed copy frees a slot.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MassSpawner : MonoBehaviour
{
    public Transform ObjectPrefab;
    public List<Transform> Instances = new List<Transform>();

    public float SpawnDelay = 1;
    public float AreaSize = 10;
    public int MaxCount = 4;


    
	void Start () 
    {
        StartCoroutine("SpawnShip");
	}

    IEnumerator SpawnShip()
    {
        // Clear destroyed objects
        for (int i = 0; i < Instances.Count; i++)
        {
            if (Instances[i] == null)
            {
                Instances.RemoveAt(i);
                // Stepping back re-checks this index after the removal, so adjacent null entries
                // are not skipped.
                i--;
            }
        }

        if (Instances.Count < MaxCount)
        {
            // Pick random position
            float RandomX = Random.Range(-AreaSize, AreaSize);
            float RandomZ = Random.Range(-AreaSize, AreaSize);

            Vector3 RandomPos = transform.position +
                new Vector3(RandomX, 0, RandomZ);


            // Spawn ship
            Transform NewShip = (Transform)
                Instantiate(ObjectPrefab, RandomPos, Quaternion.identity);

            Instances.Add(NewShip);
        }

        yield return new WaitForSeconds(SpawnDelay);

        // Instead of looping, the coroutine starts a fresh copy of itself after the delay.
        StartCoroutine("SpawnShip");
    }
}
