/*
 * Polls the Play flag each frame and starts or stops the particles, the audio and an optional
 * light only when the flag changes. While the effect plays, the light's intensity follows a fast
 * sine.
 */
using UnityEngine;

public class Effect : MonoBehaviour 
{
	public bool Play;
	/// <summary>
	/// Remembers the last state that was applied, so Play and Stop run once per change rather than
	/// every frame.
	/// </summary>
	bool isPlaying;

	public ParticleSystem Particles;
	public Light LightSource;
	public AudioSource Audio;

	public void Update () 
	{
		if (Play == true)
		{
			if (isPlaying == false)
			{
				isPlaying = true;
				Particles.Play();
				Audio.Play();
				if (LightSource != null)
				{
					LightSource.enabled = true;
				}
			}
			if (LightSource != null)
			{
				// Time.time * 100 gives a period of about 0.063 seconds (2π/100), so the light
				// flickers rapidly.
				LightSource.intensity = Mathf.Sin(Time.time * 100);
			}
		}
		else
		{
			if (isPlaying == true)
			{
				isPlaying = false;
				Particles.Stop();
				Audio.Stop();
				if (LightSource != null)
				{
					LightSource.enabled = false;
				}
			}
		}
	}
}
