/*
 * Drives an engine's visual effect from engine.CurrentFactor each frame. A scalable effect resizes
 * A with a random flicker; otherwise the tint alpha of the renderers on A and its children fades
 * up to MaxAlpha. An optional light follows the factor.
 */
using UnityEngine;

public class EngineEffectController : MonoBehaviour {

	public Engine engine;
	public float Size;
	public float MaxAlpha = 0.4f;
	public bool Scalable = true;
	public float Fluctuation = 0.1f;
	public Light LightSource;

	public Transform A;
	
	void Start () {
		Update();
	}
	
	void Update () {
		if (Scalable) {
			// With a Fluctuation of 0.1, the size varies between 90% and 110% of CurrentFactor
			// times Size.
			A.localScale = Vector3.one * engine.CurrentFactor * Size * Random.Range(1 - Fluctuation, 1 + Fluctuation);
		} else {
			Renderer[] RenderersOfEngine = A.GetComponentsInChildren<Renderer>();

			foreach (Renderer engineRenderer in RenderersOfEngine) {
				engineRenderer.material.SetColor("_TintColor", new Color(1, 1, 1, engine.CurrentFactor * MaxAlpha));
			}
		}

		if (LightSource != null) {
			LightSource.intensity = engine.CurrentFactor;
			LightSource.enabled = engine.CurrentFactor > 0.1f;
		}
	}
}
