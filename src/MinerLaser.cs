/*
 * Mines asteroids every physics step while power satisfaction is above 0.1, casting a 0.3-unit ray
 * forward, extracting ore from the hit sector and storing it in the cargo found from the root
 * object. Extraction is rate times satisfaction times the step time, so a MiningRate of 2 at
 * satisfaction 0.5 with a 0.02 s step asks for 0.02. Effects and sound change only when PlayEffect
 * differs from the previous step.
 */
using UnityEngine;

public class MinerLaser : MonoBehaviour {
	public float MiningRate;
	
	[Header("Asteroid")]
	public bool HitSomething;
	private RaycastHit RayHit;
	public int MinedSector;
	public int ExtractedOre;
	public float ExtractedAmount;
	
	[Header("Power")]
	public bool Powered;
	public PowerConsumer powerConsumer;
	
	[Header("Effects")]
	public bool PlayEffect;
	private bool PlayEffectPrev;
	public ParticleSystem VisualEffect;
	
	// Use this for initialization
	void Start () {
		// The field is overwritten with the spawned copy, which is then parented to this laser.
		VisualEffect = Instantiate(VisualEffect);
		VisualEffect.transform.parent = transform;
		VisualEffect.transform.localPosition = new Vector3(0, 0.2f, 0);
		VisualEffect.transform.localEulerAngles = new Vector3(0, 180, 0);
	}
	
	void FixedUpdate () {
		PlayEffect = false;

		if(powerConsumer.Satisfaction > 0.1f){
			HitSomething = Physics.Raycast(transform.position, transform.forward, out RayHit, 0.3f);
			if(HitSomething){
				AsteroidMineral CurrentAsteroid = RayHit.collider.GetComponentInParent<AsteroidMineral>();
				
				if(CurrentAsteroid != null){
					//Which sector was hit
					MinedSector = CurrentAsteroid.GetSector(RayHit.point);
					// The ore type is read from the sector before extraction, so it reports what
					// that sector held.
					ExtractedOre = CurrentAsteroid.Id[MinedSector];
					ExtractedAmount = CurrentAsteroid.ExtractFromSector(MinedSector, MiningRate * powerConsumer.Satisfaction * Time.deltaTime);
					
					// Nothing extracted or no room in the cargo leaves PlayEffect off, so the toggle
					// below stops the effects and sound.
					if(ExtractedAmount != 0){
						CargoManager cargoManager = transform.root.GetComponentInChildren<CargoManager>();
						// The same change is first made with the flag set to true, and the second
						// call with false runs only if that one returns true.
						bool TestResult = cargoManager.ModifyResource(ExtractedOre, ExtractedAmount, true);
						if(TestResult){
							cargoManager.ModifyResource(ExtractedOre, ExtractedAmount, false);	
							
							PlayEffect = true;
						}
					}
				}
			}
		}

		if(PlayEffectPrev != PlayEffect){
			PlayEffectPrev = PlayEffect;
			if(PlayEffect){
				VisualEffect.Play();
				GetComponent<AudioSource>().Play();
			}else{
				VisualEffect.Stop();
				GetComponent<AudioSource>().Stop();
			}
		}
	}
}
