/*
 * Makes a cube glow and pulse in the inverse of the main cube's glow colour. Each cube pulses at
 * its own random speed and phase.
 */
using UnityEngine;

public class SENBDLGlowingOrbitingCube : MonoBehaviour
{
    private float pulseSpeed;
    private float phase;

    private Vector3 Vec3(float x)
    {
        return new Vector3(x, x, x);
    }

    void Start()
    {
        transform.localScale = Vec3(1.5f);
        pulseSpeed = Random.Range(4f,8f);
        phase = Random.Range(0,2*Mathf.PI);
    }

    // Update is called once per frame
    void Update()
    {
        Color nextColor = SENBDLGlobal.mainCube.glowColor;
        nextColor.r = 1-nextColor.r;
        nextColor.g = 1-nextColor.g;
        nextColor.b = 1-nextColor.b;

        // Mixes 10% toward white so that dark inverted colours still glow.
        nextColor = Color.Lerp(nextColor, Color.white, 0.1f);

        // The factor runs from 0.02² = 0.0004 up to 1. Squaring it keeps the pulse dark for longer
        // than it is bright.
        nextColor *= Mathf.Pow(Mathf.Sin(Time.time*pulseSpeed+phase)*0.49f+0.51f, 2);
        gameObject.GetComponent<Renderer>().material.SetColor("_EmissionColor", nextColor);
        gameObject.GetComponent<Light>().color = nextColor;
    }
}
