/*
 * Holds two arrays of named float variables, inputs and outputs, that other components read by
 * index; ControlInterfaceTrigger, for one, compares an entry's Value each frame.
 */
using UnityEngine;

public class ControlInterface : MonoBehaviour {

    [System.Serializable]
    public class Variable
    {
        public string Name;
        public string Description;
        public float Value;

    }

    public Variable[] Inputs;
    public Variable[] Outputs;



    public void SetInputsCount(int Count)
    {
        // Allocates a fresh array and discards any earlier names and values; filling each slot
        // keeps later indexing from hitting null.
        Inputs = new Variable[Count];
        for (int i = 0; i < Count; i++)
        {
            Inputs[i] = new Variable();
        }
    }

    public void SetOutputsCount(int Count)
    {
        Outputs = new Variable[Count];
        for (int i = 0; i < Count; i++)
        {
            Outputs[i] = new Variable();
        }
    }

    /// <summary>
    /// Example
    /// </summary>
    /// <param name="VaribableIndex"></param>
    public void SwitchInputValue(int VaribableIndex)
    {
    }

    public void SwitchOutputValue(int VaribableIndex)
    {
    }
}
