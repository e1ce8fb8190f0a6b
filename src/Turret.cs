/*
 * Each physics step yaws the turret about its parent's up axis toward TargetGlobalPos, at no more
 * than TurnRate degrees per second. The step is scaled by the power consumer's satisfaction and
 * clamped to plus or minus FiringArcInDeg around the parent's forward.
 */
using UnityEngine;

public class Turret : MonoBehaviour {
    [Header("Input")]
    public bool KeepDefaultPos;
    public Transform Target;
    public Vector3 TargetGlobalPos;

    [Header("Characteristics")]
    public float TurnRate = 1.2f;
    public float FiringArcInDeg = 45.0f;
    public float AlignThreshold = 10.0f; 

    [Header("Debug")]
    public Vector3 LocalPos;
    public float AngleToTarget;
    public float DeltaAngle;
    public float TurnRatePerFrame;
    public float ResultRotation;
    public float CurrentAngle;
    private float FiringArcInRad;

    [Header("Outputs")]
    public bool Aligned;

    public PowerConsumer powerConsumer;

    public bool Active = true;

    void Awake()
    {
        FiringArcInRad = FiringArcInDeg * Mathf.Deg2Rad;
    }

    void FixedUpdate()
    {
        if (Active)
        {
            if (KeepDefaultPos)
                TargetGlobalPos = transform.parent.position + transform.parent.forward;           

            Vector3 VectorToTarget = TargetGlobalPos - transform.position;

            // This is the signed yaw from the parent's forward to the target, positive clockwise:
            // a target straight to the right gives +90.
            AngleToTarget = Utility.AngleBetweenVector3(VectorToTarget.normalized, transform.parent.forward) * -1;

            DeltaAngle = AngleToTarget - CurrentAngle;

            TurnRatePerFrame = TurnRate * Time.deltaTime;

            // Set power needed
            powerConsumer.PowerLevel = Mathf.Abs(ResultRotation / TurnRatePerFrame);
         
            // Steps by at most TurnRatePerFrame without overshooting. TurnRate 1.2 and a 0.02 s
            // step give 0.024°, so a 30° error moves 0.024° while a 0.01° error moves 0.01°. The
            // power demand set above uses the previous step's ResultRotation.
            ResultRotation = Mathf.Clamp(TurnRatePerFrame, 0.0f, Mathf.Abs(DeltaAngle)) * Mathf.Sign(DeltaAngle);

            CurrentAngle += ResultRotation * powerConsumer.Satisfaction;

            CurrentAngle = Mathf.Clamp(CurrentAngle, -FiringArcInDeg, FiringArcInDeg);      

            transform.localEulerAngles = new Vector3(0, CurrentAngle, 0);


            // Outputs
            Aligned = false;
            // DeltaAngle here is measured before this step's rotation, and a target must be
            // assigned.
            if (Target != null && DeltaAngle > -AlignThreshold && DeltaAngle < AlignThreshold)
                Aligned = true;
        }
    }
}
