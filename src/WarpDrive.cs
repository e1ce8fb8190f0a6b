/*
 * Charges and performs a jump that moves every root within Radius to ArrivalPos, keeps their
 * offsets from the drive, and sets their velocity to TargetVelocity. While built, each frame it
 * updates the readouts and recomputes the power cost from distance, velocity mismatch and bubble
 * area. It also raises or decays ChargeFactor, and reaching 1 triggers Jump. Charging starts and
 * stops on all peers through RPCs, and a hit reported by the circle raycaster cancels it. After an
 * abort or a jump, TimeRemaining must count down before charging may begin again.
 */
using UnityEngine;

public class WarpDrive : MonoBehaviour {
    public Vector3 ArrivalPos;
    public Vector3 TargetVelocity;
    public float TravelingDistance;
    public float Radius = 5;
    public float MinRadius = 2.5f;
    public float MaxRadius = 15f;
    public float VelocityDifference;
    public bool Charging;
    /// <summary>
    /// Rises from 0 toward 1 while charging, in proportion to power satisfaction, and otherwise
    /// falls by 0.5 per second.
    /// </summary>
    public float ChargeFactor;
    public float ChargeTime = 10f;
    /// <summary>
    /// Cooldown in seconds. While nonzero it blocks BeginCharging and makes Jump skip the move.
    /// </summary>
    public float TimeRemaining;
    public float JumpInterval;
    public float ChargeEffectRotationSpeed = 1f;
    public CircleRaycaster circleRaycaster;


    [Header("Power")]
    public float ActivationCost;
    public float PowerPerKilometer;
    public float PowerPervelocity;
    public float PowerForDistance;
    public float PowerForVelocity;
    public float TotalPower;
    public PowerConsumer powerConsumer;

    [Header("Render")]
    public Color LightColor;
    public Renderer ConnectedRenderer;
    public Renderer GlowRenderer;
    public Transform ChargeObjectA;
    public Transform ChargeObjectB;
    public ParticleSystem WarpBubbleEffect;
    public AudioSource audioSource;
    public AudioClip ChargeSound;
    public AudioClip JumpSound;
    float ScrollVelocity;

    [Header("Audio")]
    public float MinPitch = 0.5f;
    public float MaxPitch = 2f;

    ModuleInterface moduleInterface;
    MeshRenderer meshRenderer;
    public ModuleCore moduleCore;
    public GameObject ArrivalEffectPrefab;

    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        moduleInterface = GetComponent<ModuleInterface>();
        meshRenderer = GetComponent<MeshRenderer>();
    }

    void Start()
    {
        moduleInterface.InitializeArray(4);
        moduleInterface.Values[0].Name = "Distance to target";
        moduleInterface.Values[1].Name = "Required power";
        moduleInterface.Values[2].Name = "Ready to jump in";
        moduleInterface.Values[3].Name = "Charged";


    }
	
    void StopCharging()
    {
        Charging = false;
        TimeRemaining = JumpInterval;
        audioSource.Stop();
        WarpBubbleEffect.Stop();
    }

	void Update () 
    {
        if (moduleCore.Built == false)
        {
            return;
        }
        // These readouts show the previous frame's values, because the fields are recomputed
        // below.
        moduleInterface.Values[0].OutputValue = Mathf.Round(TravelingDistance).ToString() + " m";
        moduleInterface.Values[1].OutputValue = Mathf.Round(TotalPower).ToString();
        moduleInterface.Values[2].OutputValue = Mathf.Round(TimeRemaining).ToString() + " s";

        TravelingDistance = Vector3.Distance(transform.position, ArrivalPos);
        VelocityDifference = Vector3.Distance(transform.root.GetComponent<Rigidbody>().velocity, TargetVelocity);

        PowerForDistance = TravelingDistance * PowerPerKilometer;

        PowerForVelocity = VelocityDifference * PowerPervelocity;

        // Cost scales with bubble area: radius 5 gives an area of about 78.5, so the summed cost
        // is multiplied by about 0.98.
        float Area = Mathf.PI * Mathf.Pow(Radius, 2);
        TotalPower = ((ActivationCost + PowerForDistance + PowerForVelocity) * Area) / 80f;
        // Spread over the charge time: a total of 100 with ChargeTime 10 sets the consumer's
        // consumption to 10.
        float PowerLevelRequired = TotalPower / ChargeTime;

        if (TimeRemaining > 0) TimeRemaining -= Time.deltaTime; else TimeRemaining = 0f;


        moduleInterface.Values[3].OutputValue = Mathf.Round(ChargeFactor * 100f) + "%";
        powerConsumer.PowerLevel = 0f;
        if (Charging == true)
        {
            powerConsumer.PowerLevel = 1f;
            powerConsumer.Consumption = PowerLevelRequired;
            // A hit inside the bubble cancels the charge and starts the cooldown, and only the
            // owner sees the notification.
            if (circleRaycaster.HitSomething == true)
            {
                StopCharging();
                if (moduleCore.isMine == true)
                {
                    NotificationManager.Global.color = GameGUI.Global.ColorRed;
                    NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(410) + " " + circleRaycaster.HitObject.name, 8f, gameObject);

                }
            }
            WarpBubbleEffect.startColor = new Color(1f, 1f, 1f, ChargeFactor * 0.1f);
            WarpBubbleEffect.startSize = Radius * 2f;
            // At full satisfaction charging takes ChargeTime seconds, and at half satisfaction it
            // takes twice as long.
            ChargeFactor += Time.deltaTime / ChargeTime * powerConsumer.Satisfaction;
            float PitchFactor = Mathf.Lerp(MinPitch, MaxPitch, ChargeFactor);
            audioSource.pitch = PitchFactor;    
        }
        else
        {
            // When not charging, a full charge drains in two seconds.
            if (ChargeFactor > 0f) ChargeFactor -= Time.deltaTime * 0.5f; else ChargeFactor = 0;
        }
        ScrollVelocity += ChargeFactor * ChargeEffectRotationSpeed * Time.deltaTime;

        // The fifth material scrolls and glows in step with the charge.
        meshRenderer.materials[4].SetTextureOffset("_MainTex", new Vector2(ScrollVelocity, 0));
        meshRenderer.materials[4].SetFloat("EmissionValue", ChargeFactor * 5f);

        if (ChargeFactor >= 1)
        {
            // Charging is cleared first so that Jump runs once, after which the charge decays.
            Charging = false;
            Jump();
        }
	}

    void Jump()
    {
        audioSource.Stop();
        WarpBubbleEffect.Stop();
        AudioManager.Global.PlayInPosition(JumpSound, transform.position, 1f);
        // During the cooldown only the sound plays and nothing is moved.
        if (TimeRemaining <= 0f)
        {
            circleRaycaster.gameObject.SetActive(false);
            TimeRemaining = JumpInterval;
            Vector3 PushDirection = (ArrivalPos - transform.position).normalized;
            Transform[] WarpObjects = GameUtility.GetRootsInRadius(transform.position, Radius);
            // Offsets from where the drive starts: it moves along with its own ship's root
            Vector3 StartPos = transform.position;
            foreach (Transform t in WarpObjects)
            {
                Vector3 rootOffset = t.position - StartPos;
                // A root 3 units left of the drive lands 3 units left of ArrivalPos.
                t.GetComponent<Rigidbody>().position = ArrivalPos + rootOffset;
                // Each moved root loses its own velocity and takes the target velocity.
                t.GetComponent<Rigidbody>().velocity = TargetVelocity;
            }
            GameObject arrivalEffect = Instantiate(ArrivalEffectPrefab, ArrivalPos, Quaternion.identity);
            arrivalEffect.transform.LookAt(ArrivalPos + PushDirection);
            arrivalEffect.GetComponent<Rigidbody>().velocity = TargetVelocity;
        }
    }

    public void BeginSetTarget()
    {
        WarpDriveController.Global.BeginSetTargetFor(this);
    }

    public void BeginCharging()
    {
        if (TimeRemaining > 0)
        {
            NotificationManager.Global.MakeNotification(string.Empty, LocalizationCore.GetTextByID(206), 5f, gameObject);
            return;
        }
        // The locally measured distance is sent so that every peer starts with the same value.
        GetComponent<NetworkView>().RPC("BeginChargingSync", RPCMode.All, TravelingDistance);
    }

    [RPC]
    public void BeginChargingSync(float Distance)
    {
        TravelingDistance = Distance;
        Charging = true;
        audioSource.Play();
        WarpBubbleEffect.Play();
        circleRaycaster.gameObject.SetActive(true);
        // Scaled to the bubble radius, and its hit flag cancels charging in Update.
        circleRaycaster.transform.localScale = Vector3.one * Radius;
    }

    public void AbortJump()
    {
        GetComponent<NetworkView>().RPC("AbortJumpRPC", RPCMode.All);
    }

    [RPC]
    public void AbortJumpRPC()
    {
        StopCharging();
    }
}
