/*
 * Samples a cubic Bezier curve between two transforms and stores InterpolationPoints + 1 points.
 * The inner control points lie along each transform's forward direction, scaled by MultiStart or
 * MultiEnd. Length is the sum of the straight segments between samples. GetPoint maps a distance
 * along that polyline to a position and hands any distance past Length to NextCurve, so chained
 * curves are walked as one path. Calculate must run first, because GetPoint only reads Points.
 */
using UnityEngine;

public class BezierQubic : MonoBehaviour
{
    public int InterpolationPoints = 8;
    public float MultiStart = 1;
    public float MultiEnd = 1;
    public Transform FirstPoint;
    public Transform OtherPoint;
    public float GizmoDotsRadius = 0.1f;
    public Vector3[] Points;
    public BezierQubic NextCurve;
    public float Length = 0;

    public void Calculate()
    {
        Points = new Vector3[InterpolationPoints + 1];

        Vector3 P1, P2, P3, P4, p1p2, p2p3, p3p4, p1p2_p2p3, p2p3_p3p4;

        P1 = FirstPoint.transform.position;
        P2 = FirstPoint.transform.position + FirstPoint.transform.forward * MultiStart;
        // Because P3 lies on OtherPoint's forward side, the curve reaches P4 travelling against
        // OtherPoint.forward.
        P3 = OtherPoint.transform.position + OtherPoint.forward * MultiEnd;
        P4 = OtherPoint.transform.position;

        // Dividing by InterpolationPoints and multiplying by i gives t = i / InterpolationPoints,
        // so i = 0 yields P1 and the last i yields P4.
        for (int i = 0; i <= InterpolationPoints; i++) {
            p1p2 = P1 + (P2 - P1) / (float)InterpolationPoints * i;
            p2p3 = P2 + (P3 - P2) / (float)InterpolationPoints * i;
            p3p4 = P3 + (P4 - P3) / (float)InterpolationPoints * i;

            p1p2_p2p3 = p1p2 + (p2p3 - p1p2) / (float)InterpolationPoints * i;
            p2p3_p3p4 = p2p3 + (p3p4 - p2p3) / (float)InterpolationPoints * i;

            Vector3 point = p1p2_p2p3 + (p2p3_p3p4 - p1p2_p2p3) / (float)InterpolationPoints * i;
            Points[i] = point;
        }

        UpdateLength();
    }

    void UpdateLength()
    {

        Length = 0;
        for (int i = 0; i < Points.Length - 1; i++)
        {
            Length = Length + Vector3.Distance(Points[i], Points[i + 1]);
        }
    }

    public Vector3 GetPoint(float Range) {
        // Length is recomputed from the current Points, so it matches the last Calculate.
        UpdateLength();
        if (Range > Length) {
            if (NextCurve != null) {
                return NextCurve.GetPoint(Range - Length);
            }
            // This fixed far-away position is returned when the distance runs past the last curve
            // in the chain.
            return new Vector3(1000, 1000, 1000);
        }
        
        float Start = 0;
        float End = 0;

        for (int i = 0; i < Points.Length - 1; i++)
        {
            float distanceBetwen = Vector3.Distance(Points[i], Points[i + 1]);
            End += distanceBetwen;

            // A distance that falls exactly on a sample point, zero included, belongs to the
            // segment that starts or ends there.
            if (Range >= Start && Range <= End)
            {
                float inner = Range - Start;
                // For a segment spanning 2 to 5 and a Range of 3.5, inner is 1.5 and factor is
                // 0.5, which gives the segment's midpoint.
                float factor = inner / distanceBetwen;

                Vector3 t = Vector3.Lerp(Points[i], Points[i + 1], factor);
                return t;
            }

            Start = End;
        }
        return new Vector3(1000, 1000, 1000);
    }
}
