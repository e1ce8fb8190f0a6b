/*
 * Each frame while Active, a ray is cast from MovablePart along its forward axis against the gas
 * collector layer, and a Planet is looked up on the root of whatever it hits. In orbital mode
 * extraction needs the extractor facing the planet and within its atmosphere radius plus 5;
 * otherwise it needs a horizontal distance of at most 30. CollectResource then adds resource 12 to
 * the cargo of the ship's main command module, scaled by power satisfaction. Active changes reach
 * every peer through an RPC.
 */
using UnityEngine;

public class PlanetExtractor : MonoBehaviour {
	public bool Active;
	public float ExtractionRate;

	private ModuleCore moduleCore;

	public Transform MovablePart;
	public Vector3 RotationAero;
	public Vector3 RotationOrbit;

	public PowerConsumer powerConsumer;

	public Effect effect;
	
	void Awake () {
		moduleCore = GetComponent<ModuleCore>();
	}

	void Start() {
		if (GameManager.Global.OrbitalMode)
			MovablePart.localEulerAngles = RotationOrbit;
		else
			MovablePart.localEulerAngles = RotationAero;
	}

	void Update () {
		// Cleared every frame so the effect and the power draw stay on only in frames where
		// CollectResource turns them back on.
		effect.Play = false;
		powerConsumer.PowerLevel = 0f;

		if (Active) {
			Planet HitPlanet = null;
			RaycastHit Hit;
			bool DidHit = Physics.Raycast(MovablePart.position, MovablePart.forward, out Hit, Mathf.Infinity, GameManager.Global.GasCollectorLayerMask.value);
			if (DidHit)
				HitPlanet = Hit.transform.root.GetComponent<Planet>();
			
			if (HitPlanet != null) {
				if (GameManager.Global.OrbitalMode) {
					// If pointed in the right direction:
					Vector3 HitDirection = (HitPlanet.transform.position - transform.position).normalized;
					// Both vectors are unit length, so this is the cosine of the angle between
					// them; above 0.6 means within roughly 53 degrees.
					float HitAngle = Vector3.Dot(transform.forward, HitDirection);
					bool IsPointingAtPlanetRight = HitAngle > 0.6f;

					// If we're close enough:
					float DistanceToPlanet = Vector3.Distance(transform.position, HitPlanet.transform.position);
					bool InAtmosphereRange = DistanceToPlanet <= HitPlanet.AtmosphereRadius + 5f;

					// These checks are independent, so when both fail SetWarningText is called
					// twice in the same frame.
					if (!IsPointingAtPlanetRight)
                        moduleCore.SetWarningText(LocalizationCore.GetTextByID(743));
					if (!InAtmosphereRange)
						moduleCore.SetWarningText(LocalizationCore.GetTextByID(744));

					if (IsPointingAtPlanetRight && InAtmosphereRange) {
						CollectResource();
					}
				} else {
					Vector3 Pos = HitPlanet.transform.position;
					// Dropping the height measures distance in the horizontal plane: a planet at
					// (10, 50, 0) and an extractor at the origin are 10 apart, which is in range.
					Pos.y = 0f;
					float DistanceToPlanet = Vector3.Distance(transform.position, Pos);
					bool InAtmosphereRange = DistanceToPlanet <= 30f;

					if (InAtmosphereRange) {
						CollectResource();
					} else {
						moduleCore.SetWarningText(LocalizationCore.GetTextByID(744));
					}
				}
			} else {
                moduleCore.SetWarningText(LocalizationCore.GetTextByID(743));
			}
		}
	}

	void CollectResource() {
		powerConsumer.PowerLevel = 1f;
		CargoManager ParentStorage = moduleCore.PartOf.GetMainCommandModule().GetComponent<CargoManager>();
		// Only the returned value of this call is used, to choose between extracting and warning;
		// the extracted amount is added by the second call with the flag false.
		bool IsValid = ParentStorage.ModifyResource(12, 1f, true);
		// Is Refined Hydrogen?
		if(IsValid) {
			if (powerConsumer.Satisfaction > 0f) {
				// For example, ExtractionRate 2, a 0.02 s frame and satisfaction 0.5 add 0.02 this
				// frame.
				ParentStorage.ModifyResource(12, ExtractionRate * Time.deltaTime * powerConsumer.Satisfaction, false);
				effect.Play = true;
			}
		} else {
            moduleCore.SetWarningText(LocalizationCore.GetTextByID(745));
		}
	}

	public void SwitchActive() {
		SetActive(!Active);
	}
	
	public void SetActive(bool NewValue) {
		// RPCMode.All includes the sender, so the local Active also changes through SetActiveRPC.
		GetComponent<NetworkView>().RPC("SetActiveRPC", RPCMode.All, NewValue);
	}
	
	[RPC]
	public void SetActiveRPC(bool NewState) {
		Active = NewState;
	}
}
