/*
 * Runs a beam weapon that, while switched on and powered, raycasts each frame and drains shields
 * or hit points along the ray, scaling damage by quality, hit distance, power satisfaction and
 * frame time. Fire only raises Firing for the current frame; Update broadcasts any change of it
 * over the network as the SetKeepTryToFire RPC, and KeepTryToFire in turn decides whether power is
 * requested and the beam acts. Start fills the module's info rows once. Save and Load carry
 * KeepTryToFire and PowerFactor as a two-slot array in that order.
 */
using UnityEngine;

public class Laser : Weapon
{
	public float PowerFactor;
	public bool ToggleActive;

	/// <summary>
	/// Layer index looked up by name in Awake; hits on this layer go to ShieldGenerator instead of
	/// HitPoints.
	/// </summary>
	private int ShieldLayer;
	
	[Header("Characteristics")]
	public float ChargingTime;
	public float MaxDistance;
	public float Damage;
	public float PowerConsumption;
	
	[Header("Misc")]
	public bool HitSomething;
	public RaycastHit LaserRayHit;
	
	public float DistanceFactor;
	
	public bool PrevFiring;
	public bool KeepTryToFire;

	public Transform ImpactDamageEffectPrefab;
	public Transform ImpactDamageEffectInstance;
	
	[Header("Links")]
	public Heater heater;
	public PowerConsumer powerConsumer;
	public AudioSource audioSource;
	public AudioClip ActivationSound;
	
	private ModuleInterface moduleInterface;
	private MiningLaser miningLaser;
	private PlanetExtractor planetExtractor;
	public ModuleCore moduleCore;
	
	void Awake(){
		ShieldLayer = LayerMask.NameToLayer("Shield");
		
		moduleInterface = GetComponent<ModuleInterface>();
		miningLaser = GetComponent<MiningLaser>();
		planetExtractor = GetComponent<PlanetExtractor>();
		moduleCore = GetComponent<ModuleCore>();
	}
	
	// Use this for initialization
	void Start () {
		// Rows 0 to 3 are always filled below; a fifth row showing half the rate is added only
		// with a MiningLaser or PlanetExtractor, so a MiningRate of 4 displays "2/s".
		if(miningLaser != null){
			moduleInterface.InitializeArray(5);
			moduleInterface.Values[4].Name = LocalizationCore.GetTextByID(469);
			moduleInterface.Values[4].OutputValue = (miningLaser.MiningRate/2).ToString() + "/s";
		}else if(planetExtractor != null){
			moduleInterface.InitializeArray(5);
			moduleInterface.Values[4].Name = LocalizationCore.GetTextByID(727);
			moduleInterface.Values[4].OutputValue = (planetExtractor.ExtractionRate/2).ToString() + "/s";
		}else{
			moduleInterface.InitializeArray(4);
		}
		
		moduleInterface.Values[0].Name = LocalizationCore.GetTextByID(470);
		moduleInterface.Values[0].OutputValue = ChargingTime.ToString() + " s";

		moduleInterface.Values[1].Name = LocalizationCore.GetTextByID(471);
		moduleInterface.Values[1].OutputValue = MaxDistance.ToString() + " m";

		moduleInterface.Values[2].Name = LocalizationCore.GetTextByID(472);
		moduleInterface.Values[2].OutputValue = (Damage*Quality).ToString() + "/s";

		moduleInterface.Values[3].Name = LocalizationCore.GetTextByID(473);
		moduleInterface.Values[3].OutputValue = PowerConsumption.ToString() + "/s";
	}
	
	void Update () {
		//Power Factor
		PowerFactor = 0;
		powerConsumer.PowerLevel = 0;
		
		if(KeepTryToFire){
			powerConsumer.PowerLevel = 1;
			// Satisfaction of 0.1 or less leaves PowerFactor at 0, which also skips the raycast
			// and stops the sound below.
			if(powerConsumer.Satisfaction > 0.1f){
				PowerFactor = powerConsumer.Satisfaction;
			}
		}
		
		HitSomething = false;
		
		if(PowerFactor > 0){
				// A PlanetExtractor outside orbital mode fires along the object's down axis
				// instead of forward.
				if(!GameManager.Global.OrbitalMode && planetExtractor != null){
					HitSomething = Physics.Raycast(transform.position, -transform.up, out LaserRayHit, MaxDistance, GameManager.Global.ProjectileLayerMask.value);
				}else{
					HitSomething = Physics.Raycast(transform.position, transform.forward, out LaserRayHit, MaxDistance, GameManager.Global.ProjectileLayerMask.value);
				}
			
				if(HitSomething){
					// Damage falls off linearly with distance: a hit at 30 of a MaxDistance of 100
					// gives 0.3, then 0.7; with Damage 10, Quality 1, PowerFactor 0.5 and a 0.02 s
					// frame that makes 0.07.
					DistanceFactor = LaserRayHit.distance/MaxDistance;
					DistanceFactor = 1-DistanceFactor;
					
					float DamageTaken = Damage*Quality*DistanceFactor*PowerFactor*Time.deltaTime;
					
					if(LaserRayHit.collider.gameObject.layer == ShieldLayer){
						ShieldGenerator ShieldHit = LaserRayHit.collider.gameObject.GetComponentInParent<ShieldGenerator>();
						if(moduleCore.isMine){
							ShieldHit.ShowBar = true;
						}
						ShieldHit.Impact(LaserRayHit.point, DamageTaken);
					}else{
						HitPoints ReactorHit = LaserRayHit.collider.transform.GetComponentInParent<HitPoints>();
						if(ReactorHit != null){
							// A MiningLaser on the same object leaves targets carrying
							// AsteroidMineral undamaged.
							if(miningLaser != null){								
								if(ReactorHit.GetComponent<AsteroidMineral>() == null){
									if(moduleCore.isMine){
										ReactorHit.ShowBar = true;
									}
									ReactorHit.TakingDamage(DamageTaken, false, moduleCore.Faction);
								}
							}else{
								if(moduleCore.isMine){
									ReactorHit.ShowBar = true;
								}
								ReactorHit.TakingDamage(DamageTaken, false, moduleCore.Faction);
							}
						}
						
						// One impact effect is reused across frames and only moved to the new hit
						// point.
						if(ImpactDamageEffectInstance == null){
							ImpactDamageEffectInstance = Instantiate(ImpactDamageEffectPrefab);
						}
						
						if(ImpactDamageEffectInstance != null){
							//impact effect
							ImpactDamageEffectInstance.transform.position = LaserRayHit.point;
							// Looking at point plus normal turns the effect to face away from the
							// hit surface.
							ImpactDamageEffectInstance.transform.LookAt(LaserRayHit.point + LaserRayHit.normal);
						}
					}
				}
		}
		
		if(PowerFactor == 0 || !HitSomething){
			if(ImpactDamageEffectInstance != null){
				Destroy(ImpactDamageEffectInstance.gameObject);
				ImpactDamageEffectInstance = null;
			}
		}
		
		if(PowerFactor > 0){
			// The activation clip is layered once over the source's own clip each time playback
			// starts.
			if(!audioSource.isPlaying){
				audioSource.PlayOneShot(ActivationSound);
				audioSource.Play();
			}
		}else{
			if(audioSource.isPlaying){
				audioSource.Stop();
			}
		}
		
		// Only changes of Firing are sent, so holding fire costs one RPC; since Firing is cleared
		// at the end of each Update, Fire must be called every frame to keep it true.
		if(PrevFiring != Firing){
			PrevFiring = Firing;
			GetComponent<NetworkView>().RPC("SetKeepTryToFire", RPCMode.All, Firing);
		}
		
		Firing = false;
	}
	
	void OnDestroy(){
		if(ImpactDamageEffectInstance != null){
			Destroy(ImpactDamageEffectInstance.gameObject);
			ImpactDamageEffectInstance = null;
		}
	}
	
	public override void Fire(){
		Firing = true;
	}
	
	public void SwitchActive(){
		SetActive(!KeepTryToFire);
	}
	public void SetActive(bool NewValue){
		// Goes through the RPC so every peer, this one included, gets the new KeepTryToFire.
		GetComponent<NetworkView>().RPC("SetKeepTryToFire", RPCMode.All, NewValue);
	}
	
	[RPC]
	public void SetKeepTryToFire(bool NewState){
		KeepTryToFire = NewState;
	}
	
	public object[] Save (){
		object[] Data = new object[2];
		Data[0] = KeepTryToFire;
		Data[1] = PowerFactor;
		
		if(DebugCore.Global.LogSaveLoad){
			Debug.Log("Saved KeepTryToFire of laser: " + KeepTryToFire, gameObject);
		}
		
		return Data;
	}
	
	public void Load (object[] Data){
		// Indices and casts must match the order written in Save.
		KeepTryToFire = (bool) Data[0];
		PowerFactor = (float) Data[1];
		
		if(DebugCore.Global.LogSaveLoad){
			Debug.Log("Loaded KeepTryToFire of laser: " + KeepTryToFire, gameObject);
		}
		
		// Calls the RPC method directly, so only the local copy is set; no message goes out.
		if(KeepTryToFire){
			SetKeepTryToFire(KeepTryToFire);
		}
	}
}
