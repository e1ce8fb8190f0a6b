using UnityEngine;

/// <summary>
/// Draws a unit circle in the local XY plane (as the PolarGrid spokes and the gizmo circles lie);
/// the radius is set by scaling.
/// </summary>
public class CircleRenderer : MonoBehaviour
{
    public int Segments = 64;

    void Start()
    {
        LineRenderer Line = GetComponent<LineRenderer>();
        Line.useWorldSpace = false;
        Line.SetVertexCount(Segments + 1);
        for (int i = 0; i <= Segments; i++)
        {
            float Angle = 2 * Mathf.PI * i / Segments;
            Line.SetPosition(i, new Vector3(Mathf.Sin(Angle), Mathf.Cos(Angle), 0));
        }
    }
}
