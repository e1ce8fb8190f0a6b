/*
 * Shrinks the object evenly from its starting x-scale to zero over Timer seconds, then destroys
 * it; halfway through it is at half size.
 */
using UnityEngine;

public class AsteroidShardFade : MonoBehaviour {

	float DefaultTimer;
	public float Timer;

	float DefaultScale;
	
	void Start () {
		DefaultScale = transform.localScale.x;
		DefaultTimer = Timer;
	}
	
	void Update () {
		Timer -= Time.deltaTime;
		float Lerp = Mathf.Lerp(0, DefaultScale, Timer / DefaultTimer);
		transform.localScale = Vector3.one * Lerp;
		if (Timer <= 0)
			Destroy(gameObject);
	}
}
