/*
 * Each frame tests one input or output of a ControlInterface for exact equality with Value, and
 * toggles ObjectToSwitch only when that result changes.
 */
using UnityEngine;

public class ControlInterfaceTrigger : MonoBehaviour {

    public ControlInterface ConnectedTo;
    public GameObject ObjectToSwitch;

    [Header("Condition")]
    public int InputOutput;
    public int Index;
    public float Value;

    [Header("Result")]
    public bool Result = false;
    bool PrevResult = false;

    void Update()
    {
        Result = false;
        if (InputOutput == 0)
        {
            if(ConnectedTo.Inputs[Index].Value == Value)
            {
                Result = true;
            }
        }
        else
        {
            if (ConnectedTo.Outputs[Index].Value == Value)
            {
                Result = true;
            }
        }

        // PrevResult starts false, so a false first result leaves the object's initial active
        // state untouched.
        if (PrevResult != Result)
            ObjectToSwitch.SetActive(Result);

        PrevResult = Result;
    }
}
