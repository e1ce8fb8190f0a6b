/*
 * Starts the audio source once, at a random pitch from MinPitch to MaxPitch.
 */
using UnityEngine;

public class AudioRendomPitch : MonoBehaviour {
	public AudioSource audioSource;
	public float MinPitch, MaxPitch;

	void Start () {
		audioSource.pitch = Random.Range(MinPitch, MaxPitch);
		audioSource.Play();
	}
}
