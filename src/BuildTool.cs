/*
 * Each frame casts a ray straight down from one unit above this object and targets the hit
 * object's ModuleCore while its BuildProgress is below 1. While Active with a target, it calls
 * Build with BuildRate times frame time and shows WeldingEffect; in every other case the effect is
 * hidden.
 */
using UnityEngine;

public class BuildTool : MonoBehaviour
{
    public bool Active;
    public float BuildRate;

    public ModuleCore NearestObject;

    public GameObject WeldingEffect;

    void Update()
    {
        NearestObject = null;

        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, -Vector3.up, out hit)) {
            ModuleCore core = hit.collider.transform.GetComponentInParent<ModuleCore>();
            if (core != null) {
                if (core.BuildProgress < 1) {
                    NearestObject = core;
                }
            }
        }

        if (Active) {
            if (NearestObject != null) {
                NearestObject.Build(BuildRate * Time.deltaTime);
                WeldingEffect.SetActive(true);
            }
            else {
                WeldingEffect.SetActive(false);
            }
        }
        else {
            WeldingEffect.SetActive(false);
        }
    }
}
