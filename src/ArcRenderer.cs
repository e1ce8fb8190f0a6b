/*
 * Each frame rebuilds RendererComponent as an arc in the local XZ plane: Iterations vertices at
 * evenly spaced angles from Utility.RadianToVector, each scaled by Radius.
 */
using UnityEngine;

public class ArcRenderer : MonoBehaviour
{
    public float Angle;
    public int Iterations;
    public float Radius;
    public LineRenderer RendererComponent;
    public float AngleOffsetFactor;
    

    void Update()
    {
        float angleRad = Angle * Mathf.Deg2Rad;
        // With Angle 90 and Iterations 5, step is 22.5 degrees, so the vertices run from -90 to 0
        // degrees.
        float step = angleRad / (Iterations - 1);

        RendererComponent.SetVertexCount(Iterations);

        for (int i = 0; i < Iterations; i++) {
            Vector2 p = Utility.RadianToVector(-angleRad + step * i);
            p *= Radius;
            RendererComponent.SetPosition(i, new Vector3(p.x, 0, p.y));
        }
    }
}
