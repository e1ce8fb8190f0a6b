/*
 * Plays this object's particle system while ConnectedEngine.Factor is above zero and stops it
 * otherwise; with no engine assigned, nothing changes.
 */
using UnityEngine;

public class EngineSmokeTrail : MonoBehaviour {

	public Engine ConnectedEngine;
	
	private ParticleSystem thisParticle;
	
	void Start () {
		thisParticle = GetComponent<ParticleSystem>();
	}
	
	// Update is called once per frame
	void Update () {
		if (ConnectedEngine != null) {
			if (ConnectedEngine.Factor > 0) {
				thisParticle.Play();
			} else {
				thisParticle.Stop();
			}
		}
	}
}
