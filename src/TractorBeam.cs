/*
 * Pulls a selected rigidbody toward the cursor with a force limited by MaxForce and by the
 * available power. Under manual control, the left mouse button grabs a body, and the beam releases
 * on button-up or when the target is beyond MaxDistance. While steering, it sends the force every
 * frame. Grab, Release and SetForceVector run as server RPCs that set the shared state. Every
 * instance then applies ForceVector to the grabbed body and sizes the ray and glow effects to
 * match.
 */
using UnityEngine;

public class TractorBeam : MonoBehaviour
{
    [Header("Parameters")]
    public bool ManualControl;

    [Header("Grabbed object")]
    public Rigidbody GrabbedObject;
    public Vector3 LocalGrabPoint;

    [Header("Force vector")]
    public Vector3 ForceVector;
    public float MaxForce = 50f;
    public Vector3 GlobalGrabPoint;
    public float MaxDistance = 30f;

    [Header("Effect")]
    public Transform RayEffect;
    public Transform GlowEffect;

    [Header("Links")]
    public PowerConsumer powerConsumer;
    public Heater heater;

    void Awake()
    {
        powerConsumer = GetComponent<PowerConsumer>();
        heater = GetComponent<Heater>();
    }

    void Start()
    {
        Update();
    }

    void Update()
    {
        // The power request stays zero unless a grabbed body is being steered manually this frame.
        powerConsumer.PowerLevel = 0;

        if (ManualControl)
        {
            if (ManualControl)
                CircleDisplayer.DisplayFor(transform, new Color(1, 1, 1, 0.5f), MaxDistance, MaxDistance);

            if (Input.GetMouseButtonDown(0))
                if (SelectionManager.SelectedObject)
                {
                    Rigidbody RB = SelectionManager.SelectedObject.transform.root.GetComponent<Rigidbody>();
                    int SelectedID = RB.GetComponent<ObjectID>().ID;
                    
                    // A body on the beam's own root cannot be grabbed, and the grab offset is
                    // always zero.
                    if (RB.transform != transform.root)
                    {
                        LocalGrabPoint = Vector3.zero;
                        GetComponent<NetworkView>().RPC("Grab", RPCMode.Server, SelectedID, LocalGrabPoint);
                    }
                }

            if (GrabbedObject)
            {
                GlobalGrabPoint = GrabbedObject.transform.root.GetComponent<Rigidbody>().worldCenterOfMass;
                // Distance is measured to the target's centre of mass, and going past MaxDistance
                // triggers a release.
                bool Untight = Vector3.Distance(transform.position, GlobalGrabPoint) > MaxDistance;

                if (Input.GetMouseButtonUp(0) || Untight)
                    GetComponent<NetworkView>().RPC("Release", RPCMode.Server);
            }

            if (GrabbedObject != null)
            {
                Vector3 ForceVectorTemp = SelectionManager.CursorPos
                    - GrabbedObject.transform.root.GetComponent<Rigidbody>().worldCenterOfMass;

                // Force grows linearly with the gap and reaches MaxForce at 2 units. With MaxForce
                // 50, a 1-unit gap gives 25 and a PowerLevel of 0.5.
                float NeededForce = ForceVectorTemp.magnitude * MaxForce / 2;

                if (NeededForce > MaxForce)
                    NeededForce = MaxForce;

                powerConsumer.PowerLevel = NeededForce / MaxForce;

                // The force sent is scaled by how much of the requested power was supplied.
                Vector3 ForceVectorResult = ForceVectorTemp.normalized * NeededForce * powerConsumer.Satisfaction;

                GetComponent<NetworkView>().RPC("SetForceVector", RPCMode.Server,
                    ForceVectorResult);
            }
        }

        if (GrabbedObject != null)
        {
            // ForceVector holds the last value set by SetForceVector and is applied again every
            // frame.
            GrabbedObject.AddForce(ForceVector);
            GlobalGrabPoint = GrabbedObject.transform.root.GetComponent<Rigidbody>().worldCenterOfMass;

            float ray = Vector3.Distance(transform.position, GlobalGrabPoint);
            RayEffect.LookAt(GlobalGrabPoint);
            // The ray is stretched along Z to the distance, and the glow grows with force; a
            // magnitude of 16 adds 1 to each axis.
            RayEffect.localScale = new Vector3(1, 1, ray);
            GlowEffect.localScale = Vector3.one + Vector3.one * ForceVector.magnitude / 16;
        }

        // A Rigidbody converts to false when it is missing, so both effects show only while
        // something is grabbed.
        GlowEffect.gameObject.SetActive(GrabbedObject);
        RayEffect.gameObject.SetActive(GrabbedObject);
    }

    [RPC]
    public void Grab(int ID, Vector3 localGrabPoint)
    {
        Rigidbody SelectedRB = NetworkUtility.FindObjectWithID(ID).GetComponent<Rigidbody>();

        GrabbedObject = SelectedRB;
        LocalGrabPoint = localGrabPoint;
    }

    [RPC]
    public void Release()
    {
        GrabbedObject = null;
        LocalGrabPoint = Vector3.zero;
    }

    [RPC]
    public void SetForceVector(Vector3 NewForceVector)
    {
        // No received vector can exceed MaxForce in magnitude.
        ForceVector = Vector3.ClampMagnitude(NewForceVector, MaxForce);
    }

    public void SwitchManualControl()
    {
        ManualControl = !ManualControl;
    }
}
