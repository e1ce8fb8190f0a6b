using UnityEngine;

// Destroys its GameObject once its particle system has stopped and the last particle has faded.
public class AutoDestroy : MonoBehaviour
{
	ParticleSystem Particles;

	void Awake()
	{
		Particles = GetComponent<ParticleSystem>();
	}

	void Update()
	{
		if (Particles == null || (!Particles.isPlaying && Particles.particleCount == 0))
		{
			Destroy(gameObject);
		}
	}
}
