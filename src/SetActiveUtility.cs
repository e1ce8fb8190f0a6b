/*
 * Each frame sets Target active or inactive to match Active, calling SetActive only when they
 * differ.
 */
using UnityEngine;

public class SetActiveUtility : MonoBehaviour 
{
    public bool Active;

    public GameObject Target;

    void Update()
    {
        if(Target.activeSelf != Active)
        {
            Target.SetActive(Active);
        }
    }



}
