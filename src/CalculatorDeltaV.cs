/*
 * Editor-time delta-v calculator. Each time gizmos draw, it derives every stage's dry mass,
 * exhaust velocity and delta-v with the rocket equation, counting the mass of the stages after it
 * in the array, and sums the totals.
 */
using UnityEngine;

public class CalculatorDeltaV : MonoBehaviour {

    public string ShipName;
    public Stage[] Stages;

    [Header("Total")]
    public float TotalMass;
    public float TotalDeltaV;
    [System.Serializable]
    public class Stage
    {
        public string Name;
        public float TotalMass;
        public float MassOfStagesAbove;
        public float FuelMass;
        public float DryMass;
        public float SpecificImpulseKMS;
        public float SpecificImpulseS;
        public float DeltaV;
    }

    

    void OnDrawGizmos()
    {
		TotalDeltaV = 0;
		TotalMass = 0;
        for(int i=0;i<Stages.Length;i++)
        {
            Stage s=Stages[i];

            // A zero FuelMass keeps a manually entered DryMass, and a zero SpecificImpulseS keeps
            // the entered SpecificImpulseKMS; otherwise seconds are multiplied by standard gravity
            // 9.81.
            if (s.FuelMass != 0)
            {
                s.DryMass = s.TotalMass - s.FuelMass;
            }
            if (s.SpecificImpulseS!=0)
            {
		       s.SpecificImpulseKMS = s.SpecificImpulseS * 9.81f;
           }
            s.MassOfStagesAbove = GetMassOfStagesAbove(i);
            // Example: SpecificImpulseKMS 3000, TotalMass 10, DryMass 4 and 2 above gives 3000 *
            // ln(12 / 6) ≈ 2079.
            s.DeltaV = s.SpecificImpulseKMS * Mathf.Log((s.TotalMass + s.MassOfStagesAbove) / (s.DryMass + s.MassOfStagesAbove));

            TotalDeltaV += s.DeltaV;
            TotalMass += s.TotalMass;
        }
    }

    float GetMassOfStagesAbove(int StageIndex)
    {
        float Result = 0;
        for (int i = StageIndex + 1; i < Stages.Length; i++)
        {
            Result += Stages[i].TotalMass;
        }
        return Result;
    }

}
