/*
 * Draws a turret's coverage on the horizontal plane: an arc of radius MaxRange spanning plus or
 * minus FiringArcInDeg, two border lines from one unit out to the rim, and end markers, all in
 * this object's local space. Update keeps the object on the turret's parent and draws the firing
 * line to the current impact point.
 */
using UnityEngine;

public class TurretRangeVisualizer : MonoBehaviour
{
    public TurretController TurretClass;
    public Transform ImpactPoint;
    public LineRenderer FiringLine;
    public LineRenderer Outer;
    public LineRenderer BorderLeft;
    public LineRenderer BorderRight;
    public Transform Point1;
    public Transform Point2;

    public float AngleOffsetFactor;

    public void Render()
    {
        float Angle = TurretClass.turret.FiringArcInDeg;
        float Radius = TurretClass.MaxRange;

        DrawArc(Outer, Angle, 128, Radius);

        Vector2 Border1 = Utility.RadianToVector(Angle * Mathf.Deg2Rad) * 1.0f;
        Vector2 Border2 = Utility.RadianToVector(Angle * Mathf.Deg2Rad) * Radius;
        Vector2 Border3 = Utility.RadianToVector(-Angle * Mathf.Deg2Rad) * 1.0f;
        Vector2 Border4 = Utility.RadianToVector(-Angle * Mathf.Deg2Rad) * Radius;

        BorderLeft.SetPosition(0, new Vector3(Border1.x, 0.0f, Border1.y));
        BorderLeft.SetPosition(1, new Vector3(Border2.x, 0.0f, Border2.y));

        BorderRight.SetPosition(0, new Vector3(Border3.x, 0.0f, Border3.y));
        BorderRight.SetPosition(1, new Vector3(Border4.x, 0.0f, Border4.y));

        Point1.localPosition = new Vector3(Border2.x, 0.0f, Border2.y);
        Point2.localPosition = new Vector3(Border4.x, 0.0f, Border4.y);
    }

    void Update()
    {
        // Once the controller is gone, the visualizer removes itself.
        if (TurretClass != null)
        {
            transform.position = TurretClass.transform.parent.position;
            transform.rotation = TurretClass.transform.parent.rotation;

            Vector3 ShootPos = TurretClass.turretVisualContact.ImpactPos;
            ImpactPoint.position = ShootPos;

            FiringLine.SetPosition(0, TurretClass.transform.position);
            FiringLine.SetPosition(1, ShootPos);
        }
        else
            Remove();
    }

    private void DrawArc(LineRenderer RendererComponent, float Angle, int Iterations, float Radius)
    {
        // Spreads 2 × Angle × AngleOffsetFactor over Iterations − 1 gaps, so the first vertex sits
        // at −Angle × factor and the last at +Angle × factor. For example, 45° with factor 1 and
        // 128 vertices gives a step of 90/127 ≈ 0.71°. Iterations needs to be at least 2.
        float Step = (Angle * 2.0f) * AngleOffsetFactor * Mathf.Deg2Rad / (Iterations - 1);
        RendererComponent.SetVertexCount(Iterations);

        for (int i = 0; i < Iterations; i++)
        {
                Vector2 Pos = Utility.RadianToVector(((-Angle * AngleOffsetFactor) * Mathf.Deg2Rad) + (Step * i)) * Radius;

                RendererComponent.SetPosition(i, new Vector3(Pos.x, 0.0f, Pos.y));
        }
    }

    public void Remove()
    {
        Destroy(gameObject);
    }
}
