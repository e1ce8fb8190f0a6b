/*
 * Applies thrust from a ship part to the root Rigidbody each physics step: CurrentFactor ramps
 * toward the requested Factor, is gated on fuel and power, and then drives particles, emission, a
 * spawned effect instance and audio. Factor is written by Thrust or an EngineController before
 * FixedUpdate reads it, and unless DontResetFactor is set it is zeroed at the end of each step, so
 * thrust lasts only while something keeps requesting it. The enabled state and the thrust cap are
 * changed through NetworkView RPCs sent to all peers. Save and Load keep AutoMode and
 * MaxThrustFactor as a two-element object array.
 */
using System.Linq;
using UnityEngine;

public class Engine : MonoBehaviour, ISaveLoad
{
	public bool Active = true;

	public float MaxThrustFactor = 1f;

	/// <summary>
	/// When true, Factor keeps its value between physics steps instead of being zeroed at the end
	/// of FixedUpdate, so a single request holds thrust.
	/// </summary>
	public bool DontResetFactor;
	[Header("Inputs")] public float Factor;
	public float CurrentFactor = 0f;
	/// <summary>
	/// EngineController writes Factor only into engines that have this flag set.
	/// </summary>
	public bool AutoMode = false;
	/// <summary>
	/// Set by Thrust and cleared near the end of each FixedUpdate while Active, so EngineController
	/// skips this engine for that step only.
	/// </summary>
	[HideInInspector]
	public bool IgnoreEngineController;

	[Header("Consumption")] public bool RequiresFuel = true;
	public float FuelConsumption1 = 0f;
	public float FuelConsumption2 = 0f;
	public Connector FuelConnector1;
	public Connector FuelConnector2;

    /// <summary>
    /// Resource indices into ResourcesList; -1 hides the consumption line in Start, and
    /// ConsumeResources compares them with the connected storage's ContentID.
    /// </summary>
    public int RequiredFuel1;
    public int RequiredFuel2;

    public PowerConsumer powerConsumer;

    [Header("Parameters")] public float MaxForce = 100f;
    /// <summary>
    /// Time for CurrentFactor to go from 0 to 1; a value of 0 gives an infinite rate, so
    /// CurrentFactor jumps straight to Factor.
    /// </summary>
    public float SecondsToMaxFactor = 1f;

	[Header("Visual and Audio effects")]
	public AudioSource audioSource;
	public Vector3 visualEffectPos;
	public float visualEffectScale = 1f;
	public EngineEffectController visualEffect;
	/// <summary>
	/// Spawned copy of visualEffect, created and destroyed by FixedUpdate.
	/// </summary>
	public EngineEffectController visualEffectInstance;
	public bool ExhaustParticles;
	/// <summary>
	/// Tracks whether Play has been called, so Play and Stop are issued only on transitions.
	/// </summary>
	public bool ExhaustParticlesPlaying;
	public ParticleSystem ExhaustParticleEffect;
    [Header("Exhaust Particles")] 
    public float MaxExhaustParticlesSize = 2f;

	public float EmissionMultiplier = 1f;

	/// <summary>
	/// MovementFactor and ForwardVector are written by EngineController for inspection and are not
	/// read here.
	/// </summary>
	[Header("Debug")] public float MovementFactor;
	public Vector3 ForwardVector;

	private ModuleInterface moduleInterface;

    public MeshRenderer EmissionPart;

    public Color EmissionColor;

    public ModuleCore moduleCore;

	void Awake()
	{
        if (moduleCore == null)
        {
            moduleCore = GetComponent<ModuleCore>();
        }
        moduleInterface = GetComponent<ModuleInterface>();
	}
	
	void Start()
	{
        // Start runs once, so the 5x multiplier applies once per instance. The displayed value
        // uses it: MaxForce 100 with EngineThrust 1 shows "500 kN".
        if (!GameManager.Global.OrbitalMechanics)
        {
            MaxForce *= 5;
            ExhaustParticles = true;
        }

		moduleInterface.AddValue("Max thrust", (MaxForce*GameSettings.Global.EngineThrust).ToString() + " kN");

        if (RequiredFuel1 != -1)
            moduleInterface.AddValue(ResourcesList.Global.AllResources[RequiredFuel1].Name + " Consumption", FuelConsumption1.ToString());

        if (RequiredFuel2 != -1)
			moduleInterface.AddValue(ResourcesList.Global.AllResources[RequiredFuel2].Name + " Consumption", FuelConsumption2.ToString());

        if (powerConsumer != null)
            moduleInterface.AddValue("Power Consumption", powerConsumer.Consumption.ToString());
	}

	public void Switch()
	{
		// Flips the value locally and then broadcasts it; RPCMode.All also runs the RPC on this
		// peer.
		Active = !Active;
		SetEngineActive(Active);
	}

    public void SetEngineActive(bool NewState)
    {
        GetComponent<NetworkView>().RPC("SetEngineActiveRPC", RPCMode.All, NewState);
    }

    [RPC]
    public void SetEngineActiveRPC(bool NewState)
    {
        Active = NewState;
    }

    public void SetMaxThrust (float NewValue)
	{
		GetComponent<NetworkView>().RPC("SetMaxThrustRPC", RPCMode.All, NewValue);
	}

	[RPC]
	public void SetMaxThrustRPC(float NewValue)
	{
		MaxThrustFactor = NewValue;
	}

    /// <summary>
    /// Requests full thrust for the next physics step; unless DontResetFactor is set, it must be
    /// called every step to hold thrust.
    /// </summary>
    public void Thrust()
    {
        Factor = 1f;
        IgnoreEngineController = true; // In case we're attached to an EngineController
    }

    void FixedUpdate()
    {
        // An inactive engine leaves CurrentFactor, Factor and every effect exactly as they were.
        if (!Active)
            return;

        // Example: SecondsToMaxFactor 2 with a 0.02 s step moves 0.01 per step, so 0 to 1 takes
        // 100 steps. The clamp turns negative controller requests into a ramp down to zero.
        CurrentFactor = Mathf.MoveTowards(CurrentFactor, Factor, (1f / SecondsToMaxFactor) * Time.deltaTime);
        CurrentFactor = Mathf.Clamp01(CurrentFactor);

        if (powerConsumer != null) // If we have a power consumer, turn it off until the resource check turns it back on
        {
            powerConsumer.PowerLevel = 0f;
        }

        // Handle resources
        if (RequiresFuel && CurrentFactor > 0f && (FuelConsumption1 > 0f || FuelConsumption2 > 0f))
        {

            bool Check = false;

            // A dry pass with ModifyMode false runs first, so neither tank is drained when the
            // other is short. The dry pass can already show connector warnings.
            if (ConsumeResources(false)) // Initial resource check, no changes
            {
                ConsumeResources(true); // Actual consumption
                Check = true;
            }
            
            if (!Check) // If insufficient resources, cut throttle
            {
                CurrentFactor = 0f;
            }
        }

        if (ExhaustParticles && ExhaustParticleEffect != null) // If ExhaustParticles property is enabled
        {
            // At exactly 0.1 neither branch runs, so the particles keep their current play state.
            if (CurrentFactor > 0.1f && moduleCore.GetIsVisible()) // If engine is active
            {
                if (!ExhaustParticlesPlaying) // If ExhaustParticleEffect hasn't been enabled yet
                {
                    ExhaustParticlesPlaying = true;
                    ExhaustParticleEffect.Play();
                }

                // Particle size scales linearly, for example 0.5 * 2 = 1.
                ExhaustParticleEffect.startSize = CurrentFactor * MaxExhaustParticlesSize;
            }

            if (CurrentFactor < 0.1f || !moduleCore.GetIsVisible()) // It engine is not active, but ExhaustParticleEffect is running
            {                                       
                if (ExhaustParticlesPlaying)
                {
                    ExhaustParticlesPlaying = false;
                    ExhaustParticleEffect.Stop();
                }
            }
        }

        if (EmissionPart != null)
        {
            // Emission gain and colour both scale with throttle; the colour runs from black at 0
            // to EmissionColor at 1.
            EmissionPart.material.SetFloat("_EmissionGain", CurrentFactor * EmissionMultiplier);
            Color CurrentColor = Color.Lerp(Color.black, EmissionColor, CurrentFactor);
            EmissionPart.material.SetColor("_EmissionColor", CurrentColor);
        }
        
        if (CurrentFactor > 0) // Engine is active and has a reason to spawn/destroy the visual effect
        {
            float Powah = 1f; // By default the engine has 100% performance

            // The cap is written back into CurrentFactor, so the next step's ramp starts from the
            // cap. Particles and emission above used the uncapped value for this step.
            if (CurrentFactor > MaxThrustFactor) // Cap it to react on changes during runtime
            {
				CurrentFactor = MaxThrustFactor;
            }

            if (powerConsumer != null) // If we have a power consumer, check for power satisfaction
            {
                Powah = powerConsumer.Satisfaction;
            }
            // Example: MaxForce 100, EngineThrust 1, CurrentFactor 0.5 and Satisfaction 0.8 give a
            // force of 40 along -forward. It is applied at the engine's position, so an engine
            // away from the centre of mass also adds torque.
            Vector3 ForceVector = (-this.transform.forward * MaxForce * GameSettings.Global.EngineThrust * CurrentFactor) * Powah;
            transform.root.GetComponent<Rigidbody>().AddForceAtPosition(ForceVector, transform.position);

            // The instance is spawned only once and only while the module is visible.
            if (visualEffect != null && visualEffectInstance == null && moduleCore.GetIsVisible()) // Spawn Visual Effect
            {
                visualEffectInstance = Instantiate(visualEffect);
                visualEffectInstance.engine = this;
                visualEffectInstance.transform.parent = this.transform;
                visualEffectInstance.transform.localEulerAngles = Vector3.zero;
                visualEffectInstance.transform.localPosition = visualEffectPos;
                visualEffectInstance.transform.localScale = Vector3.one * this.visualEffectScale;
            }
        }

        if ((CurrentFactor == 0 || !moduleCore.GetIsVisible()) && visualEffectInstance != null) // Destroy no longer used effect instance
        {
            Destroy(visualEffectInstance.gameObject);
            visualEffectInstance = null;
        }

        if (!DontResetFactor)
            Factor = 0f;

        IgnoreEngineController = false;


        if (audioSource != null)
        {
            if (CurrentFactor > 0 && moduleCore.GetIsVisible() && !audioSource.isPlaying)
            {
                audioSource.Play();
            }

            if ((CurrentFactor == 0 || !moduleCore.GetIsVisible()) && audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            // Audio volume follows throttle directly: 0.5 throttle gives volume 0.5.
            audioSource.volume = CurrentFactor;
        }
	}

    /// <summary>
    /// Each fuel line draws FuelConsumption * FuelConcumption * CurrentFactor * deltaTime, for
    /// example 10 * 1 * 0.5 * 0.02 = 0.1 per step. A line with zero consumption counts as
    /// satisfied. Wrong contents or no connection yields false and shows a warning.
    /// </summary>
    private bool ConsumeResources (bool ModifyMode)
    {
        bool Result1 = false;
        bool Result2 = false;

        if (FuelConsumption1 > 0)
        {
            if (FuelConnector1.ConnectedTo != null)
            {
                if (FuelConnector1.ConnectedTo.ContentID == RequiredFuel1)
                {
                    Result1 = FuelConnector1.ConnectedTo.Modify(-FuelConsumption1 * GameSettings.Global.FuelConcumption * CurrentFactor * Time.deltaTime, ModifyMode);
                    if (!Result1)
                    {
                        FuelConnector1.ShowWarningNotEnoughResource();
                    }
                }
                else
                {
                    FuelConnector1.ShowWarningWrongStorage();
                }
            }
            else
            {
                FuelConnector1.ShowWarningNotConnected();
            }
        }
        else
        {
            Result1 = true;
        }

        if (FuelConsumption2 > 0)
        {
            if (FuelConnector2.ConnectedTo != null)
            {
                if (FuelConnector2.ConnectedTo.ContentID == RequiredFuel2)
                {
                    Result2 = FuelConnector2.ConnectedTo.Modify(-FuelConsumption2 * GameSettings.Global.FuelConcumption * CurrentFactor * Time.deltaTime, ModifyMode);
                    if (!Result2)
                    {
                        FuelConnector2.ShowWarningNotEnoughResource();
                    }
                }
                else
                {
                    FuelConnector2.ShowWarningWrongStorage();
                }
            }
            else
            {
                FuelConnector2.ShowWarningNotConnected();
            }
        }
        else
        {
            Result2 = true;
        }

        // E Power
        if (powerConsumer != null) // If we have a power consumer, turn it on if the current thrust level > 0
        {
            // PowerLevel is set to 1 on both passes, whatever the fuel result.
            powerConsumer.PowerLevel = 1f;
        }

        return (Result1 && Result2);
    }

    void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(this.transform.position, 0.02f);
        Gizmos.DrawLine(transform.position, transform.position + transform.forward);
    }

	/// <summary>
	/// The element order must match the indices Load casts from.
	/// </summary>
	public object Save()
	{
        return new object[] { AutoMode, MaxThrustFactor};
	}

	public void Load(object Data)
	{
		object[] DataArray = (object[])Data;
        AutoMode = (bool )DataArray[0];
        MaxThrustFactor = (float)DataArray[1];
	}
}
