/*
 * Scatters Amount copies of Star at random XZ points within ±10 of the origin, each with a size
 * taken from the curve and a random tint. The coroutine yields once more than 20 ms of real time
 * has passed since the last yield, spreading the work across frames.
 */
using UnityEngine;
using System;
using System.Collections;

public class StarGenerator : MonoBehaviour 
{
	public Transform Star;

	public int Amount;
    public Color ColorRandomStart;
    public Color ColorRandomEnd;
    public AnimationCurve ScaleDistribution;
	public float MinScale = 1;
	public float MaxScale = 20;

	void Start () 
	{
		StartCoroutine("Generate");
	}

	IEnumerator Generate () 
	{
		float StartTime = Time.realtimeSinceStartup;

		for (int i = 0; i < Amount; i++)
		{
			Vector3 Pos = new Vector3(UnityEngine.Random.Range(-10f, 10f), 0, UnityEngine.Random.Range(-10f, 10f));

			Transform star = Instantiate(Star, Pos, Quaternion.identity);
			star.parent = transform;
            float RandomValue = UnityEngine.Random.value;
            // The curve maps a uniform 0–1 sample to a scale, so its shape sets the size
            // distribution.
            float Scale = ScaleDistribution.Evaluate(RandomValue);
            star.localScale = new Vector3(Scale, Scale, Scale);
            // Reading Renderer.material makes a per-star material copy, so each tint stays
            // separate.
            star.GetComponent<Renderer>().material.SetColor("_TintColor", Color.Lerp(ColorRandomStart,ColorRandomEnd,UnityEngine.Random.value));

			float ElapsedTime = Time.realtimeSinceStartup - StartTime;

			if(ElapsedTime > 0.02f)
			{
				StartTime = Time.realtimeSinceStartup;
				yield return null;
			}

		}
	}

}
