using UnityEngine;

/// <summary>
/// Orbit line of one OrbitTrajectory: Line is a child LineRenderer (with ScreenScaleLine), the
/// markers show periapsis and apoapsis when DisplayApsis is set.
/// </summary>
public class OrbitTrajectoryRenderer : MonoBehaviour
{
    public Color color = Color.white;
    public bool DisplayApsis = true;
    public LineRenderer Line;
    public Transform PeriapsisMarker;
    public Transform ApoapsisMarker;

    public void Draw(Vector3[] Points, Vector3 Periapsis, Vector3 Apoapsis, bool HasApoapsis)
    {
        Line.enabled = true;
        Line.useWorldSpace = true;
        Line.SetColors(color, color);
        Line.SetVertexCount(Points.Length);
        for (int i = 0; i < Points.Length; i++)
            Line.SetPosition(i, Points[i]);

        PeriapsisMarker.position = Periapsis;
        PeriapsisMarker.gameObject.SetActive(DisplayApsis);
        ApoapsisMarker.position = Apoapsis;
        ApoapsisMarker.gameObject.SetActive(DisplayApsis && HasApoapsis);
    }

    public void Hide()
    {
        Line.enabled = false;
        PeriapsisMarker.gameObject.SetActive(false);
        ApoapsisMarker.gameObject.SetActive(false);
    }
}
