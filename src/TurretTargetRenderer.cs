/*
 * Draws a line and endpoint markers from the turret to its current target, both raised by
 * VerticalOffset. It destroys itself once the controller or the target is gone, which lets
 * TurretController.Render create a fresh one.
 */
using UnityEngine;

public class TurretTargetRenderer : MonoBehaviour
{
    public TurretController ConnectedTurret;

    public LineRenderer Line;
    public Transform StartPoint;
    public Transform EndPoint;
    public float VerticalOffset;

    void Update()
    {
        if (ConnectedTurret != null && ConnectedTurret.turret.Target != null)
        {
            Vector3 L1 = ConnectedTurret.transform.position + new Vector3(0.0f, VerticalOffset, 0.0f);
            Vector3 L2 = ConnectedTurret.turret.Target.transform.position + new Vector3(0.0f, VerticalOffset, 0.0f);

            StartPoint.position = L1;
            EndPoint.position = L2;

            Line.SetPosition(0, L1);
            Line.SetPosition(1, L2);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
