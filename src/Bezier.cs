/*
 * Each frame copies four transform positions into A1, A2, B1 and B2 and samples a cubic curve into
 * Points. The curve runs from A1 to B1, with A2 and B2 acting as handles. In play mode, gizmos
 * draw the handles and the sampled polyline.
 */
using UnityEngine;

public class Bezier : MonoBehaviour
{
    // Gets a curve between two vectors with user control
    //
    // PRIVATE: None
    // PUBLIC: Phase, Iterations, Points

    public float Phase;
    public int Iterations;
    public Vector3[] Points;

    public Transform ObjectA1;
    public Transform ObjectA2;
    public Transform ObjectB1;
    public Transform ObjectB2;

    public Vector3 A1;
    public Vector3 A2;
    public Vector3 B1;
    public Vector3 B2;

    void Update()
    {
        Generate();
    }

    void Generate() {
        if (Iterations < 3) { Iterations = 3; } // negative iterations crash unity
        A1 = ObjectA1.position;
        A2 = ObjectA2.position;
        B1 = ObjectB1.position;
        B2 = ObjectB2.position;

        // With Iterations 4 the step is 0.25, so Points holds five samples at t = 0, 0.25, 0.5,
        // 0.75 and 1, and both ends are included.
        float step = 1 / (float)Iterations;
        Points = new Vector3[Iterations + 1];

        for (int i = 0; i <= Iterations; i++) {
            Points[i] = GetPoint(step * i);
        }
    }

    /// <summary>
    /// Evaluates the curve by three rounds of linear interpolation over A1, A2, B2, B1 in that
    /// order.
    /// </summary>
    Vector3 GetPoint(float t) {
        Vector3 a1a2 = Vector3.Lerp(A1, A2, t);
        Vector3 a2b2 = Vector3.Lerp(A2, B2, t);
        Vector3 b2b1 = Vector3.Lerp(B2, B1, t);

        Vector3 aa = Vector3.Lerp(a1a2, a2b2, t);
        Vector3 bb = Vector3.Lerp(a2b2, b2b1, t);

        return Vector3.Lerp(aa, bb, t);
    }

    void OnDrawGizmos()
    {
        // The anchor fields and Points are filled by Generate from Update, so drawing is limited
        // to play mode.
        if (Application.isPlaying) {
            Gizmos.DrawLine(A1, A2);
            Gizmos.DrawLine(B1, B2);

            Gizmos.color = Color.green;

            for (int i = 0; i < Iterations; i++) {
                Gizmos.DrawLine(Points[i], Points[i + 1]);
            }
        }
    }
}
