/*
 * Guided rocket body driven by one countdown, TimeToStartEngine, which starts at EngineStartDelay
 * and keeps going below zero. The engine lights at zero, stops at -MaxEngineTime, and the rocket
 * detonates at -DestroyTime. While the engine runs and there is a target, MovementAI is given the
 * target's rigidbody and the rocket yaws left or right at TurnRate. Update arms the rocket once
 * ArmTimer runs out. Armed collisions either hit a shield or damage modules in ExplosionRadius,
 * and then call Detonate, which spawns the impact effect, lets go of the smoke trail and destroys
 * the rocket.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Rocket : MonoBehaviour
{
    public ExplosionGenerator WavePrefab;
    public bool Armed;
    public float ArmTimer = 1;
    public MeshRenderer ArmIndicator;
    public Transform Target;
    public Transform SmokeTrail;
    public GameObject ImpactEffect;
    public float ExplosionEnergy = 10;
    public float ExplosionRadius = 5;
    public float Damage = 100.0f;
    public Engine engine;
    public Transform Model;
    private int ShieldLayer;
    public float TurnRate = 90;

    private MovementAI movementAI;
    private AudioSource audioSource;
    private ModuleCore moduleCore;
    public AudioClip EngineActivationSound;
    public float EngineStartDelay;
    public float MaxEngineTime;
    private float TimeToStartEngine;
    private bool EngineStarted = false;
    public float DestroyTime;
    private bool Detonated = false;

	private void Awake()
    {
        movementAI = GetComponent<MovementAI>();
        audioSource = GetComponent<AudioSource>();
        moduleCore = GetComponent<ModuleCore>();
        TimeToStartEngine = EngineStartDelay;
        ShieldLayer = LayerMask.NameToLayer("Shield");
    }

	private void Update ()
    {
        // Moves the visual model to the rigidbody's position each frame.
        Model.transform.position = GetComponent<Rigidbody>().position;

        if (Armed == false)
        {
            // The check comes before the decrement, so arming happens on the first frame after
            // ArmTimer has dropped to zero or below.
            if (ArmTimer <= 0)
            {
                Armed = true;
                ArmIndicator.material = WeaponInput.Global.RocketArmColor;
            }
            ArmTimer -= Time.deltaTime;
        }
	}

    private void FixedUpdate()
    {
        TimeToStartEngine -= Time.deltaTime;

        if (TimeToStartEngine <= 0.0f && EngineStarted == false)
        {
            EngineStarted = true;
            SmokeTrail.GetComponent<ParticleSystem>().Play();
            engine.Factor = 1.0f;
            audioSource.Play();
        }

        // Both limits count from engine start: with EngineStartDelay 0.5, MaxEngineTime 3 and
        // DestroyTime 5, the engine burns from 0.5 s to 3.5 s and the rocket detonates at 5.5 s.
        // The stop block runs again on every later step.
        if (TimeToStartEngine <= -MaxEngineTime)
        {
            SmokeTrail.GetComponent<ParticleSystem>().Stop();
            engine.Factor = 0;
        }

        if (TimeToStartEngine <= -DestroyTime)
        {
            Detonate();
        }

        if (Target != null && EngineStarted == true)
        {
            movementAI.Target = Target.root.GetComponent<Rigidbody>();

            // Only the sign of the dot product is used, so steering is always a full TurnRate
            // degrees per second about local y. Mathf.Sign returns 1 for zero, so an exact
            // alignment turns right.
            float LRDot = Vector3.Dot(transform.right, movementAI.CorrectionVector.normalized);
            LRDot = Mathf.Sign(LRDot);
            // Angular velocity is zeroed so physics spin does not add to the direct rotation
            // below.
            GetComponent<Rigidbody>().angularVelocity = Vector3.zero;
            transform.Rotate(new Vector3(0, LRDot * Time.deltaTime * TurnRate, 0));
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Collisions before arming, or after the rocket has detonated, neither damage anything nor
        // detonate.
        if (Armed == false || Detonated)
        {
            return;
        }

        Rigidbody HittedShipRigidbody = collision.transform.root.GetComponent<Rigidbody>();
        if (HittedShipRigidbody != null)
        {
            // The rocket takes the struck ship's velocity before Detonate, which copies the
            // rocket's velocity to the impact effect.
            transform.root.GetComponent<Rigidbody>().velocity = HittedShipRigidbody.velocity;
        }

        if (collision.collider.gameObject.layer == ShieldLayer)
        {
            ShieldGenerator Shield = collision.collider.gameObject.GetComponentInParent<ShieldGenerator>();
            // A shield hit sends a fixed 100 to the shield at the first contact point and damages
            // no modules.
            Shield.Impact(collision.contacts[0].point, 100);
        }
        else
        {
            // Otherwise every module within ExplosionRadius takes the full Damage, with no
            // falloff, credited to the rocket's faction.
            ModuleCore[] Modules = GameUtility.GetModulesInRadius(transform.position, ExplosionRadius);
            foreach (ModuleCore ModuleInRadius in Modules)
            {
                ModuleInRadius.hitPoints.TakingDamage(Damage, false, moduleCore.Faction);
            }
        }
        Detonate();
    }

    public void Detonate()
    {
        // Destroy waits for the end of the frame, so later collisions and steps must not
        // detonate again.
        if (Detonated) return;
        Detonated = true;
        // The effect is turned 180 degrees about y from the rocket's heading.
        float ZRot = transform.localEulerAngles.y + 180;
        GameObject NewEffect = Instantiate(ImpactEffect, transform.position, Quaternion.Euler(0, ZRot, 0));
        NewEffect.GetComponent<Rigidbody>().velocity = GetComponent<Rigidbody>().velocity;
        // The trail is detached and given AutoDestroy, so its particles can fade out after the
        // rocket object is gone.
        SmokeTrail.parent = null;
        SmokeTrail.gameObject.AddComponent(typeof(AutoDestroy));
        SmokeTrail.GetComponent<ParticleSystem>().Stop();
        Destroy(gameObject);
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, ExplosionRadius);
    }
}
