/*
 * Runs a power-fed shield. While charging it draws power scaled to its size and fills hit points;
 * it raises a collider once full and drops it when hit points fall below zero. Update drives this
 * charge cycle and refreshes eight readouts on the ModuleInterface, Impact applies incoming
 * damage, and Activate and Deactivate toggle the collider and spawn particle effects. Charge is
 * changed only through a server RPC. Save and Load round-trip an eight-slot object array, and a
 * shield saved as up is raised again one frame after loading.
 */
using UnityEngine;

public class ShieldGenerator : MonoBehaviour, ISaveLoad
{
    [Header("Size")]
    public float CurSizeX = 5f;
    public float NewSizeX = 5f;
    public float CurSizeY = 5f;
    public float NewSizeY = 5f;
    public float Density = 20f;
    public float MinRadius = 2f;
    public float MaxRadius = 8f;

    /// <summary>
    /// SetQuality and Load multiply this by Quality starting from its current value.
    /// </summary>
    public float MaximumHP = 800f;
    public bool Charge;
    public bool ShieldUp;
    [Header("HP")]
    public float CurrentHP;
    public float RestoreRate = 4f;
    public float RegenRate = 15f;

    public float Quality = 1f;
    [Header("Misc")]
    public float EnergyPerSecond;
    public float EnergyPerHitPoint;
    ModuleInterface moduleInterface;
    public GameObject ActivationEffectPrefab;
    public GameObject DeactivationEffectPrefab;

    [Header("Links")]
    public AudioSource audioSource;
    public PowerConsumer powerConsumer;
    public Collider ShieldCollider;
    public Forcefield_Mobile forcefield;
    public Transform ImpactEffectPrefab;
    /// <summary>
    /// Set by Load. The next Update consumes it once and calls Activate if ShieldUp was restored as
    /// true.
    /// </summary>
    bool LoadShieldUpNextFrame;
    /// <summary>
    /// Cleared at the end of every Update, so something else must set it again in each frame for
    /// Impact to show the bar on a shield that is not the player's own.
    /// </summary>
    public bool ShowBar;
    public ModuleCore moduleCore;
    HPBar HPBarInstance;

    void Awake()
    {
        moduleCore = GetComponent<ModuleCore>();
        moduleInterface = GetComponent<ModuleInterface>();
        audioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        // Slots 2 and 7 get fixed rate strings here, and Update refreshes the other output values
        // every frame.
        moduleInterface.InitializeArray(8);
        moduleInterface.Values[0].Name = "Status";
        moduleInterface.Values[1].Name = "Charge";
        moduleInterface.Values[2].Name = "Charge rate";
        moduleInterface.Values[2].OutputValue = RegenRate + "/s";
        moduleInterface.Values[3].Name = "Current radius";
        moduleInterface.Values[4].Name = "New radius";
        moduleInterface.Values[5].Name = "New power consumption";
        moduleInterface.Values[6].Name = "Power per hit point";
        moduleInterface.Values[7].Name = "Regeneration rate";
        moduleInterface.Values[7].OutputValue = RestoreRate + "/s";
    }

    void Update()
    {
        if (LoadShieldUpNextFrame)
        {
            LoadShieldUpNextFrame = false;
            if (ShieldUp)
            {
                Debug.Log("Shield loaded with Shield Up and activated", gameObject);
                Activate();
            }
        }

        // The ShieldUp check runs last, so Active overrides Charging, which overrides Inactive.
        if (Charge)
        {
            moduleInterface.Values[0].OutputValue = "Charging";
        }
        else if (!ShieldUp)
        {
            moduleInterface.Values[0].OutputValue = "Inactive";
        }

        if (ShieldUp)
        {
            moduleInterface.Values[0].OutputValue = "Active";
        }

        moduleInterface.Values[1].OutputValue = Mathf.Round(CurrentHP) + " / " + MaximumHP;
        moduleInterface.Values[3].OutputValue = CurSizeX + ", " + CurSizeY;
        moduleInterface.Values[4].OutputValue = NewSizeX + ", " + NewSizeY;
        // The pending cost uses NewSizeX + NewSizeY as the radius argument; for example 5 + 5 = 10
        // gives 4π·100·20 ≈ 25133, shown as 25133/s.
        moduleInterface.Values[5].OutputValue = Mathf.Round(GetConsumption(NewSizeX + NewSizeY)) + "/s";
        moduleInterface.Values[6].OutputValue = Mathf.Round(EnergyPerHitPoint) + "/HP";

        if (Charge)
        {
            // While charging, the consumer always asks for full power, and the draw is sized by
            // the current dimensions rather than the pending ones.
            EnergyPerSecond = GetConsumption(CurSizeX + CurSizeY);
            powerConsumer.Consumption = EnergyPerSecond;
            powerConsumer.PowerLevel = 1;
            // Maps power satisfaction from 0..1 onto -1..1. Full supply gives +1, half supply
            // gives 0 (no change), and no supply gives -1, which drains hit points.
            float RestoreRateSatisfaction = powerConsumer.Satisfaction * 2f - 1f;

            // While the shield is up it refills at RestoreRate; while it is down it recharges at
            // the faster RegenRate.
            if (ShieldUp)
                CurrentHP += RestoreRate * RestoreRateSatisfaction * Time.deltaTime;
            else
                CurrentHP += RegenRate * RestoreRateSatisfaction * Time.deltaTime;

            // Under-supply adds an extra drain of four times RegenRate. With the defaults and
            // satisfaction 0 on a down shield, that gives -15 - 60 = -75 HP/s.
            if (RestoreRateSatisfaction < 0)
                CurrentHP += RegenRate * RestoreRateSatisfaction * 4 * Time.deltaTime;

            // This runs before the clamp so that a negative value can trigger it. Deactivate acts
            // only if the shield was up.
            if (CurrentHP < 0)
                Deactivate();

            CurrentHP = Mathf.Clamp(CurrentHP, 0, MaximumHP);
        }
        else
        {
            // Turning charge off drops the power request and takes the shield down. Deactivate
            // zeroes hit points only if the shield was up.
            powerConsumer.PowerLevel = 0;
            Deactivate();
        }

        // Exact equality works because the clamp in the charging branch pins an overshoot to
        // MaximumHP, so the shield rises as soon as it is full.
        if (CurrentHP == MaximumHP)
            if (!ShieldUp)
                Activate();

        ShowBar = false;
    }

    /// <summary>
    /// Returns 4π·r²·Density, so the cost grows with the square of the argument. Callers pass the
    /// sum of the two sizes.
    /// </summary>
    public float GetConsumption(float ForRadius)
    {
        return Mathf.PI * 4 * (Mathf.Pow(ForRadius, 2)) * Density;
    }

    /// <summary>
    /// Scales current and maximum hit points from their present values, so two calls with 0.5 leave
    /// a quarter of the original.
    /// </summary>
    public void SetQuality(float NewValue)
    {
        Quality = NewValue;
        CurrentHP *= Quality;
        MaximumHP *= Quality;
    }

    public void Switch()
    {
        SetState(!Charge);
    }

    /// <summary>
    /// Charge changes only when SetChargeState runs from the RPC sent to the server.
    /// </summary>
    public void SetState(bool NewState)
    {
        GetComponent<NetworkView>().RPC("SetChargeState", RPCMode.Server, NewState);
    }

    [RPC]
    public void SetChargeState(bool NewState)
    {
        Charge = NewState;
    }

    /// <summary>
    /// Damage is subtracted without clamping. Falling below zero takes the shield down, and
    /// Deactivate then resets hit points to 0.
    /// </summary>
    public void Impact(Vector3 InPoint, float HitPoints)
    {
        forcefield.OnHit(InPoint, HitPoints, 1f);

        CurrentHP -= HitPoints;
        if (CurrentHP < 0)
            Deactivate();

        // The HP bar is created on the first qualifying hit and reused afterwards. ShowBar counts
        // only if it was set in the same frame, because Update clears it.
        if (moduleCore.isMine || ShowBar)
        {
            if (GameSettings.Global.ShowHPBarsOnDamage)
            {
                if (HPBarInstance == null)
                {
                    HPBarInstance = Instantiate(HitPointsCore.Global.HPBarPrefab);
                    HPBarInstance.transform.SetParent(HitPointsCore.Global.Holder, false);
                    HPBarInstance.ConnectedShieldGenerator = this;
                    HPBarInstance.ColorMin = HitPointsCore.Global.MinColorForShield;
                    HPBarInstance.ColorMax = HitPointsCore.Global.MaxColorForShield;
                }

                HPBarInstance.UpdateHP();
            }
        }
    }

    void Activate()
    {
        ShieldUp = true;

        // The sizes act as radii, so the collider's X and Z scales are doubled (radius 5 gives 10)
        // and its height is fixed at 3. The pending sizes are used here.
        ShieldCollider.transform.localScale = new Vector3(NewSizeX * 2, 3, NewSizeY * 2);

        if (!ShieldCollider.gameObject.activeSelf)
        {
            ShieldCollider.gameObject.SetActive(true);

            Debug.Log("Shield collider activated", gameObject);
        }

        // Every collider within the larger radius at the moment of activation is made to ignore
        // the shield collider, so bodies already inside do not collide with it.
        float CheckRadius = Mathf.Max(NewSizeX, NewSizeY);

        Collider[] ShieldsInside = Physics.OverlapSphere(transform.position, CheckRadius);

        foreach (Collider other in ShieldsInside)
            Physics.IgnoreCollision(other, ShieldCollider);

        GameObject EffectObj = Instantiate(ActivationEffectPrefab, transform.position,
            transform.rotation) as GameObject;

        // The effect is parented to the generator and scaled to match the collider, so it covers
        // the same area.
        EffectObj.transform.parent = transform;
        EffectObj.transform.localScale = ShieldCollider.transform.localScale;
        EffectObj.GetComponent<ParticleSystem>().Play();
    }

    void Deactivate()
    {
        // The guard means repeated calls, such as every frame while charge is off, do nothing
        // after the first.
        if (ShieldUp)
        {
            ShieldUp = false;
            CurrentHP = 0;

            if (ShieldCollider.gameObject.activeSelf)
                ShieldCollider.gameObject.SetActive(false);

            // The pending size becomes current only here, so a resize changes the current size and
            // the power draw only after the shield drops.
            CurSizeX = NewSizeX;
            CurSizeY = NewSizeY;

            GameObject EffectObj = Instantiate(DeactivationEffectPrefab, transform.position,
                transform.rotation) as GameObject;

            EffectObj.transform.parent = transform;
            EffectObj.transform.localScale = ShieldCollider.transform.localScale;
            EffectObj.GetComponent<ParticleSystem>().Play();
        }
    }

    /// <summary>
    /// Slot order must match Load: 0 HP, 1 Charge, 2 ShieldUp, 3 CurSizeX, 4 NewSizeX, 5 CurSizeY,
    /// 6 NewSizeY, 7 Quality.
    /// </summary>
    public object Save()
    {
        object[] ReturnVal = new object[8];
        ReturnVal[0] = CurrentHP;
        ReturnVal[1] = Charge;
        ReturnVal[2] = ShieldUp;
        ReturnVal[3] = CurSizeX;
        ReturnVal[4] = NewSizeX;
        ReturnVal[5] = CurSizeY;
        ReturnVal[6] = NewSizeY;
        ReturnVal[7] = Quality;

        return ReturnVal;
    }

    public void Load(object Data)
    {
        object[] UnData = (object[])Data;

        // Each slot is read only if present, so a shorter array leaves the remaining fields
        // unchanged. Each cast needs a boxed float or bool.
        if (UnData.Length > 0)
            CurrentHP = (float)UnData[0];

        if (UnData.Length > 1)
            Charge = (bool)UnData[1];

        if (UnData.Length > 2)
            ShieldUp = (bool)UnData[2];

        if (UnData.Length > 3)
            CurSizeX = (float)UnData[3];

        if (UnData.Length > 4)
            NewSizeX = (float)UnData[4];

        if (UnData.Length > 5)
            CurSizeY = (float)UnData[5];

        if (UnData.Length > 6)
            NewSizeY = (float)UnData[6];

        if (UnData.Length > 7)
            Quality = (float)UnData[7];

        MaximumHP *= Quality;

        Debug.Log("Shield loaded", gameObject);

        // ShieldUp is restored now, but the collider and effect are raised by Activate in the next
        // Update.
        LoadShieldUpNextFrame = true;
    }
}
