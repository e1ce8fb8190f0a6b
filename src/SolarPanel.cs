/*
 * Produces power from a star taken to be at the world origin, scaled by distance, facing and how
 * far the panel is unfolded. Update animates the fold-out assembly in a fixed order: covers open,
 * then segments unfold, then the panel tilts, with the order reversed on retraction. It also
 * resizes the collider and the space checker to the unfolded length. Output is then computed every
 * frame, while a raycast about once per second checks for blockers, and four readouts are
 * published. Deploy and Direction change through server RPCs, and Save and Load use an eight-slot
 * object array.
 */
using UnityEngine;
using System.Collections.Generic;

public class SolarPanel : MonoBehaviour
{
    public PowerSource powerSource;

    [Header("Cover")]
    public float CoverMaxAngle = 180f;

    public bool Fixed;
    public float AreaSize;
    public float AlignmentFactor;
    public float CurrentProduction;
    public float MaxProduction;
    public float Efficiency;
    public float EnergyAtThisDistance;
    public float DistanceToStar;
    public bool VisibilityWithStar;

    public float CoverFactor;
    public float CoverTargetFactor;
    float CoverVelocity;
    public bool CoverInPosition;
    [Header("Deployment")]
    public float RootExtendRange = 0.2f;
    public Transform Cover1;
    public Transform Cover2;

    [Header("Angle")]
    public bool SegmentsDirected;
    public bool Direction;
    public float Angle;
    public float TargetAngle;
    public float AngleSmoothFactor;
    float AngleVelocity;
    public Vector3 DirectionVector;
    Vector3 RootDefaultPos;

    public bool Deploy;

    public Transform Panels;
    public BoxCollider boxCollider;

    /// <summary>
    /// The fully unfolded length, NumberOfSegments × SegmentWidth. It is set only when Cover1 is
    /// assigned.
    /// </summary>
    float MaxLenght;
    public TriggerBoundsCheck SpaceChecker;
    public float DeploymentFactor;
    public float TargetDeployment;
    float DeploymentVelocity;

    [Header("Deployment 2")]
    public bool SegmentsRetracted;
    public Vector3 RotationAxis;
    public int NumberOfSegments;
    public Transform SegmentPrefab;
    public float SegmentWidth;
    public List<Transform> Segments;
    ModuleInterface moduleInterface;
    public CoreAI coreAI;

    public LayerMask layerMask;
    public ModuleCore moduleCore;
    /// <summary>
    /// Countdown to the next star raycast. It starts at a random value between 0 and 1 seconds, so
    /// panels spread their raycasts across frames.
    /// </summary>
    float NextRaycastIn;
    public bool StarBlocked;
    GameObject BlockedByObject;

    void Awake()
    {
        moduleInterface = GetComponent<ModuleInterface>();

        layerMask = LayerMask.GetMask("Default", "Planet", "Ship", "Shield");
    }

    void Start()
    {
        NextRaycastIn = Random.value;

        moduleInterface.InitializeArray(4);

        // Without Cover1 no segments are built and Update skips the whole fold animation.
        if (Cover1 != null)
        {
            MaxLenght = NumberOfSegments * SegmentWidth;

            // Called directly rather than as an RPC, so TargetAngle is derived from the serialized
            // Direction.
            SetDirectionRPC(Direction);

            RootDefaultPos = Panels.localPosition;

            Segments = new List<Transform>();

            // The segments form a chain. The first is parented to Panels and each later one to the
            // previous one, offset by SegmentWidth along Y, so rotating a segment carries every
            // segment after it. Even indices are nudged -0.01 in X and odd ones +0.01.
            for (int i = 0; i < NumberOfSegments; i++)
            {
                Transform Segment = Instantiate(SegmentPrefab);
                float Sign = 1;

                if(i % 2 == 0)
                {
                    Sign = -1;
                }

                if (i == 0)
                {
                    Segment.parent = Panels;
                    Segment.localPosition = new Vector3(0.01f * Sign, 0, 0);
                }
                else
                {
                    Segment.parent = Segments[i - 1];
                    Segment.localPosition = new Vector3(0.01f * Sign, SegmentWidth, 0);
                }

                Segments.Add(Segment);
            }

            // One Update runs here so the pose is applied before the first frame.
            Update();
        }
    }

    void Update()
    {
        moduleInterface.Values[0].Name = LocalizationCore.GetTextByID(643); 
        moduleInterface.Values[0].OutputValue = Mathf.Round(AlignmentFactor * 100) + "%";
        moduleInterface.Values[1].Name = LocalizationCore.GetTextByID(644);
        moduleInterface.Values[1].OutputValue = Mathf.Round(CurrentProduction).ToString();
        moduleInterface.Values[2].Name = LocalizationCore.GetTextByID(645);
        moduleInterface.Values[2].OutputValue = Mathf.Round(MaxProduction).ToString();
        moduleInterface.Values[3].Name = LocalizationCore.GetTextByID(646);
        moduleInterface.Values[3].OutputValue = "--";

        // The output is reset every frame and set again only when production exceeds 0.1.
        powerSource.CurrentOutput = 0;

        if(Cover1 != null)
        {
            bool MoveSegments = true;
            bool MoveRoot = true;
            bool IgnoreAlign = true;

            // The cover opens whenever deployment is wanted and closes only once the segments are
            // nearly folded. TargetDeployment here still holds the previous frame's value, since
            // it is recalculated below.
            if (TargetDeployment > 0.01f)
                CoverTargetFactor = 1;
            else if (DeploymentFactor < 0.01f)
                CoverTargetFactor = 0;

            CoverFactor = Mathf.SmoothDamp(CoverFactor, CoverTargetFactor, ref CoverVelocity, 0.5f);

            // Rotations are written only while the cover is still more than 0.005 from its target.
            if (Mathf.Abs(CoverFactor - CoverTargetFactor) > 0.005f)
            {
                Cover1.localEulerAngles = new Vector3(0, CoverFactor * CoverMaxAngle, 0);
                Cover2.localEulerAngles = new Vector3(0, CoverFactor * -CoverMaxAngle, 0);
            }

            // These mean that the cover is within 0.1 of its target, that unfolding is within 0.1
            // of its target, and that the tilt is within 1° of TargetAngle.
            CoverInPosition = Mathf.Abs(CoverFactor - CoverTargetFactor) < 0.1f;
            SegmentsRetracted = Mathf.Abs(DeploymentFactor - TargetDeployment) < 0.1f;
            SegmentsDirected = Mathf.Abs(Angle - TargetAngle) < 1f;

            if (Deploy)
                TargetDeployment = 1f;
            else
                TargetDeployment = 0;

            // When deploying, unfolding waits until the cover is nearly open, and tilting waits
            // until unfolding is nearly done.
            if (TargetDeployment == 1)
            {
                if (!CoverInPosition)
                    IgnoreAlign = false;

                if (!SegmentsRetracted)
                    MoveSegments = false;
            }

            // When retracting, an angle under 1° counts as aligned. Until then unfolding is held,
            // so the panel tilts back to zero before folding.
            if (TargetDeployment == 0)
            {
                if (Mathf.Abs(Angle) < 1)
                    SegmentsDirected = true;

                if (!SegmentsDirected)
                    IgnoreAlign = false;
            }

            // IgnoreAlign starts true each frame and acts only as the gate for this unfold step.
            if (IgnoreAlign)
                DeploymentFactor = Mathf.SmoothDamp(DeploymentFactor, TargetDeployment, ref DeploymentVelocity, 3f);

            // The checker sits at the tip of the unfolded length and the box spans from root to
            // tip. For example, 4 segments of 0.5 at factor 0.5 give a size of 1 and a centre of
            // 0.5.
            SpaceChecker.transform.localPosition = new Vector3(DeploymentFactor * MaxLenght , 0, 0);
            boxCollider.center = new Vector3(DeploymentFactor * MaxLenght / 2, 0, 0);
            boxCollider.size = new Vector3(DeploymentFactor * MaxLenght, 0.2f, 0.75f);

            if (MoveSegments)
            {
                if (TargetDeployment == 0)
                    Angle = Mathf.SmoothDamp(Angle, 0, ref AngleVelocity, AngleSmoothFactor);
                else
                    Angle = Mathf.SmoothDamp(Angle, TargetAngle, ref AngleVelocity, AngleSmoothFactor);
            }

            Panels.localEulerAngles = new Vector3(Angle, 0, 0);
            Panels.localPosition = RootDefaultPos + new Vector3(RootExtendRange * DeploymentFactor, 0, 0);

            for (int i = 0; i < Segments.Count; i++)
            {
                float Sign = 1;

                if (i % 2 == 0)
                {
                    Sign = -1;
                }

                // The first segment swings from 0 to -90° about RotationAxis as it unfolds. Later
                // segments start at ±180°, alternating by index, and lie flat at factor 1, which
                // gives a zigzag fold.
                if (i == 0)
                {
                    Segments[i].localEulerAngles = RotationAxis * -90 * DeploymentFactor;
                }
                else
                {
                    Segments[i].localEulerAngles = RotationAxis * -180 * (1f - DeploymentFactor) * Sign;
                }
            }
        }

        CurrentProduction = 0;
        VisibilityWithStar = false;
        DistanceToStar = Vector3.Distance(transform.position, Vector3.zero);
        // The received energy falls with the square of the distance from the origin; at 100000
        // units it is 2e10 / 1e10 = 2.
        EnergyAtThisDistance = 2 * Mathf.Pow(10, 10) / Mathf.Pow(DistanceToStar, 2);
        Vector3 DirectionToStar = -transform.position.normalized;

        // Fixed panels always face transform.forward; the others face forward or backward
        // depending on Direction.
        if (Fixed)
        {
            DirectionVector = transform.forward;
        }
        else
        {
            if (Direction)
            {
                DirectionVector = transform.forward;
            }
            else
            {
                DirectionVector = -transform.forward;
            }
        }

        // Alignment is the cosine between the facing and the direction to the origin, clamped so
        // that facing away gives 0.
        AlignmentFactor = Vector3.Dot(DirectionVector, DirectionToStar);
        AlignmentFactor = Mathf.Clamp01(AlignmentFactor);

        // Fixed panels count as fully deployed, so they always raycast and produce.
        if (Fixed)
            DeploymentFactor = 1f;

        // Blocking is rechecked only while the panel is deployed beyond 0.1; otherwise StarBlocked
        // keeps its last value.
        if (DeploymentFactor > 0.1f)
        {
            NextRaycastIn -= Time.deltaTime;
            if (NextRaycastIn <= 0)
            {
                NextRaycastIn = 1;

                StarBlocked = false;

                RaycastHit hit;
                // The ray starts 3 units up at the panel's X and Z, points along -position and
                // reaches StartPos.magnitude. A hit on anything other than StarSystem's first
                // planet marks the panel as blocked.
                Vector3 StartPos = new Vector3(transform.position.x, 3f, transform.position.z);
                Ray RayToStar = new Ray(StartPos, -transform.position);
                bool Hitting = Physics.Raycast(RayToStar, out hit, StartPos.magnitude, layerMask.value);

                if (Hitting)
                {
                    if (hit.transform != StarSystem.Global.Planets[0].transform)
                    {
                        StarBlocked = true;
                        BlockedByObject = hit.transform.root.gameObject;
                    }
                }
            }
        }

        if (!StarBlocked)
        {
            // For example, Efficiency 0.2, energy 2 and AreaSize 1000 give 0.4. Current production
            // then scales by deployment and alignment.
            MaxProduction = Efficiency * EnergyAtThisDistance * AreaSize / 1000;
            CurrentProduction = MaxProduction * DeploymentFactor * AlignmentFactor;

            if (CurrentProduction > 0.1f)
            {
                powerSource.CurrentOutput = CurrentProduction;
            }
        }
        else
            moduleInterface.Values[3].OutputValue = BlockedByObject.name;
    }

    /// <summary>
    /// Deploy flips locally at once, and the server is asked to apply the same value.
    /// </summary>
    public void Switch()
    {
        Deploy = !Deploy;
        // The state travels as an int and is converted back in SetStateRPC.
        GetComponent<NetworkView>().RPC("SetStateRPC", RPCMode.Server, System.Convert.ToInt32(Deploy));
    }

    public void SetState(bool NewState)
    {
        GetComponent<NetworkView>().RPC("SetStateRPC", RPCMode.Server, System.Convert.ToInt32(NewState));
    }

    [RPC]
    public void SetStateRPC(int NewState)
    {
        Deploy = System.Convert.ToBoolean(NewState);
    }
	
    /// <summary>
    /// Direction changes only when SetDirectionRPC runs from this server request.
    /// </summary>
    public void SwitchDirection()
    {
        GetComponent<NetworkView>().RPC("SetDirectionRPC", RPCMode.Server, !Direction);
    }

    [RPC]
    public void SetDirectionRPC(bool NewDirection)
    {
        Direction = NewDirection;

        // Direction selects a tilt target of +35° or -35°.
        if (Direction)
        {
            TargetAngle = 35f;
        }
        else
        {
            TargetAngle = -35f;
        }
    }

    /// <summary>
    /// Load reads the same eight slots in the same order, so the two methods must change together.
    /// </summary>
    public object[] Save()
    {
        object[] ReturnData = new object[8];
        ReturnData[0] = Deploy;
        ReturnData[1] = DeploymentFactor;
        ReturnData[2] = TargetDeployment;
        ReturnData[3] = Direction;
        ReturnData[4] = DeploymentFactor;
        ReturnData[5] = TargetDeployment;
        ReturnData[6] = CoverFactor;
        ReturnData[7] = CoverTargetFactor;

        return ReturnData;
    }

    /// <summary>
    /// There are no length checks: the array needs eight entries of the exact boxed types, or the
    /// casts throw.
    /// </summary>
    public void Load(object[] LoadData)
    {
        Deploy = (bool)LoadData[0];
        DeploymentFactor = (float)LoadData[1];
        TargetDeployment = (float)LoadData[2];
        Direction = (bool)LoadData[3];
        DeploymentFactor = (float)LoadData[4];
        TargetDeployment = (float)LoadData[5];
        CoverFactor = (float)LoadData[6];
        CoverTargetFactor = (float)LoadData[7];

        Debug.Log("Solar panel loaded. Direction: " + Direction, gameObject);
    }
}
