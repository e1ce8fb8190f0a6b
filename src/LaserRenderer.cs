/*
 * Draws the laser beam from ConnectedLaser's state each frame, and once in Start so it is correct
 * before the first Update. When PowerFactor is positive, it shows the LineRenderer and start
 * effect, scales width and effects by power with a PingPong flicker, scrolls the texture, and ends
 * the beam at the hit point or at MaxDistance. With no power, all visuals are hidden.
 */
using UnityEngine;

public class LaserRenderer : MonoBehaviour
{
    
    public Laser ConnectedLaser;
    private float PowerFactor;
    private float HitDistance;
    private float MaxDistance;

    [HeaderAttribute("Ray Parameters")]
    public float RayWidth;
    public float ScrollSpeed;

    [HeaderAttribute("Effects Links")]
    public LineRenderer LineRendererScript;
    public GameObject StartEffect;
    public GameObject ImpactEffect;

    public float FluctuationSpeed = 20;
    public float FluctuationAmplitude = 0.5f;

    void Start()
    {
        Update();
    }

    void Update()
    {
        PowerFactor = ConnectedLaser.PowerFactor;
        HitDistance = ConnectedLaser.LaserRayHit.distance;
        MaxDistance = ConnectedLaser.MaxDistance;

        if (PowerFactor > 0)
        {
            StartEffect.SetActive(true);
            LineRendererScript.enabled = true;

            // flipping ramps between 0 and FluctuationAmplitude; at 0.5 the width swings between
            // full and half of RayWidth times power.
            float flipping = Mathf.PingPong(Time.time * FluctuationSpeed, FluctuationAmplitude);

            float width = RayWidth * PowerFactor * (1 - flipping);
            LineRendererScript.SetWidth(width, width);

            LineRendererScript.material.mainTextureOffset = new Vector2(Time.time * ScrollSpeed, 0);

            Color startColor = new Color(1, 1, 1, 1);
            Color endColor = new Color(1, 1, 1, 0);

            StartEffect.transform.localScale = Vector3.one * (1 + flipping) * ConnectedLaser.PowerFactor;

            if (ConnectedLaser.HitSomething)
            {
                // The end vertex is set in this transform's local space, as in the miss branch, so
                // the world hit point is converted first; vertex 0 is left as configured.
                LineRendererScript.SetPosition(1, transform.InverseTransformPoint(ConnectedLaser.LaserRayHit.point));

                ImpactEffect.SetActive(true);
                ImpactEffect.transform.position = ConnectedLaser.LaserRayHit.point;
                ImpactEffect.transform.localScale = Vector3.one * (1 + flipping) * ConnectedLaser.DistanceFactor;

                // The beam end fades with hit distance: a hit at 25 of a MaxDistance of 100 gives
                // an end alpha of 0.75.
                float factor = HitDistance / MaxDistance;
                factor = 1 - factor;

                endColor.a = factor;
            }
            else {
                LineRendererScript.SetPosition(1, new Vector3(0, 0, ConnectedLaser.MaxDistance));

                endColor.a = 0;
                ImpactEffect.SetActive(false);
            }

            LineRendererScript.SetColors(startColor, endColor);
        }
        else {
            StartEffect.SetActive(false);
            ImpactEffect.SetActive(false);
            LineRendererScript.enabled = false;
        }
    }
}
