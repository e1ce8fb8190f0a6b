/*
 * Sets the start sizes of three particle systems from one Size value, on Awake and again whenever
 * SetSize is called.
 */
using UnityEngine;

public class ExplosionVisualEffect : MonoBehaviour 
{
	public float Size = 1;

	public ParticleSystem FireEffect;
	public ParticleSystem FlareEffect;
	public ParticleSystem WaveEffect;

	void Awake () 
	{
		SetSize (Size);
	}
	
	public void SetSize (float NewSize)
	{
		// For example, size 0.2 gives a flare of 2, a fire of 0.3 and a wave of 0.8.
		FlareEffect.startSize = NewSize * 10;
		FireEffect.startSize = NewSize * 1.5f;
		WaveEffect.startSize = NewSize * 4;
	}
}
