/*
 * Works out a ship's power figures from its POWER storages. UpdateParts must run first: it
 * collects those storages from the root ShipCore and adds up their capacity. After that, every
 * LateUpdate turns the Income and Outcome each storage built up during the frame into rates per
 * second. It then sets those counters back to zero.
 */
using UnityEngine;
using System.Collections.Generic;

public class PowerManager : MonoBehaviour
{
    public List<Storage> PowerStorages;
    public float CurrentPower = 0;
    public float MaxPower = 0;

    public List<float> IncomeList;
    public List<float> OutcomeList;
    public List<float> TotalList;

    public float Income = 0, Outcome = 0, Total = 0;

    ShipCore RootShipCore;

    public void UpdateParts()
    {
        RootShipCore = transform.root.GetComponent<ShipCore>();

        PowerStorages.Clear();
        MaxPower = 0;
        foreach (Storage S in RootShipCore.Storages)
        {
            if (S.ForContentType == ResourceContent.ContentType.POWER)
            {
                // MaxPower is set back to zero above, so calling UpdateParts again after the parts
                // change does not add the same capacity twice.
                MaxPower += S.MaxVolume;
                PowerStorages.Add(S);
            }
        }
    }

    void LateUpdate()
    {
        // While paused, nothing is read or reset, so the rates keep their last values.
        if (PauseController.Global.GamePaused) { return; }
        Income = 0;
        Outcome = 0;
        Total = 0;

        CurrentPower = 0;
        foreach (Storage S in PowerStorages)
        {
            if (S.Income != 0)
            {
                // Turns a per-frame amount into a rate: an Income of 0.5 over a deltaTime of 0.02
                // adds 25 per second.
                Income += S.Income / Time.deltaTime;
            }
            if (S.Outcome != 0)
            {
                Outcome += S.Outcome / Time.deltaTime;
            }

            CurrentPower += S.ContentVolume;
            // The counters are set to zero here, so each frame's rates count only what that frame
            // added.
            S.Income = 0;
            S.Outcome = 0;
        }
        Total = Income - Outcome;
    }
}
