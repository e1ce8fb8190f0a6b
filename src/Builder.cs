/*
 * Moves a builder unit between its assigned bay and the first task in its engineering bay's queue,
 * with a welding effect that flickers while the unit is in range of the task. A task is taken only
 * while the bay reports enough resources; otherwise the unit returns to the bay and faces along
 * the bay's forward axis.
 */
using UnityEngine;

public class Builder : MonoBehaviour
{
    public EngineeringBay ConnectedEngineeringBay;
    public Transform AssignedBay;
    Vector3 MoveTarget;

    [Header("Tasks")]
    public Transform Target;

    [Header("Render")]
    public Effect WeldingEffect;
    public bool ShowConnection = false;
    public BuildTaskRenderer RendererPrefab;
    public BuildTaskRenderer RendererInstance;

    public float BuildRange = 1.0f;
    public bool InDock = true;

    float ShiftDelay = 0.0f;
    Vector3 ShiftPos = Vector3.zero;

    float WeldTimer = 0.0f;
    float WeldDelayTimer = 0.0f;
    bool WeldNow = false;

    // Update is called once per frame
    void Update()
    {
        // ShowConnection is forwarded and then reset, so another script has to set it again every
        // frame to keep the connection visible.
        if (ShowConnection) ConnectedEngineeringBay.ShowConnection = true;
        ShowConnection = false;
        Target = null;

        if (ConnectedEngineeringBay.Tasks.Count > 0 && ConnectedEngineeringBay.EnoughResources == true)
        {
                Target = ConnectedEngineeringBay.Tasks[0].transform;
        }

        if (Target != null)
        {
            MoveTarget = Target.position;
            transform.LookAt(new Vector3(MoveTarget.x, transform.position.y, MoveTarget.z)); // Look at target
        }
        else
        {
            MoveTarget = AssignedBay.position;
            ShiftPos = Vector3.zero;

            transform.LookAt(new Vector3(AssignedBay.position.x + AssignedBay.forward.x, transform.position.y, AssignedBay.position.z + AssignedBay.forward.z)); // Look at target
        }

        Vector3 MoveVector = MoveTarget + ShiftPos - transform.position;
        MoveVector.y = 0;
        // Clamping to length 1 caps speed at 1 unit per second: from 4 units away the unit moves
        // 1·deltaTime, from 0.5 units only 0.5·deltaTime, so it slows as it arrives.
        if (MoveVector.magnitude > 1) MoveVector = MoveVector.normalized;
        transform.position += MoveVector * Time.deltaTime;

        WeldingEffect.Play = false;
        if (Target != null)
        {
            // Range is measured to the task position itself, without ShiftPos.
            float Distance = Vector3.Distance(transform.position, MoveTarget);
            if (Distance < BuildRange)
            {
                WeldingEffect.Play = WeldNow;
                WeldTimer -= Time.deltaTime;
                if (WeldTimer <= 0.0f)
                {
                    // The effect toggles on and off at random intervals of 0.5 to 2 seconds.
                    WeldNow = !WeldNow;
                    WeldTimer = Random.Range(0.5f, 2.0f);
                }
            }

            ShiftDelay -= Time.deltaTime;

            if (ShiftDelay <= 0.0f)
            {
                ShiftDelay = Random.Range(3.0f, 7.0f);
                // A random offset of length 0.5 is rolled again every 3 to 7 seconds so the unit
                // shuffles around the task; its y part is dropped by the movement step.
                ShiftPos = Random.onUnitSphere / 2;
            }
        }
    }
}
