/*
 * Debris piece that carries a resource payload. After a random wait it switches once to
 * FadedMaterial. When orbital mechanics are off, its drag scales with the global friction setting,
 * and the DestroyDebris RPC removes it.
 */
using UnityEngine;

public class Debris : MonoBehaviour {

	[System.Serializable]
	public class ContentResource
	{
		public int ID;
		public float Amount;
	}

	public float FadeTimer;
	public bool Faded;
	public Material FadedMaterial;
	public float FateDuration;

	public Debris.ContentResource Content;
	
	void Start() {
		// Both bounds are ints, so the integer overload is used and the wait is a whole number of
		// seconds from 60 to 119.
		FateDuration = Random.Range(60, 120);

		if (!GameManager.Global.OrbitalMechanics) {
			Rigidbody rigidbody = GetComponent<Rigidbody>();
			
			rigidbody.drag = 0.1f * GameSettings.Global.Friction;
			rigidbody.angularDrag = 0.1f * GameSettings.Global.Friction;
		}

		// Init MeshRenderers
		GameUtility.InitialSetMeshRenderers(transform);
	}
	
	void Update() {
		if (FadeTimer > FateDuration && !Faded) {
			Faded = true;
			GetComponent<MeshRenderer>().material = FadedMaterial;
		} else {
			FadeTimer += Time.deltaTime;
		}
	}
	
	[RPC]
	public void DestroyDebris() {
		Destroy(gameObject);
	}
}
