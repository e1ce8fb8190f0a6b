/*
 * Each frame, stretches its line renderer from this hook to the grappling hook that Fire assigned.
 */
using UnityEngine;

public class Hook : MonoBehaviour {
    
    public GrapplingHook ConnectedGrapplingHook;
    public  ConfigurableJoint configurableJoint;
    public LineRenderer lineRenderer;

    void Update()
    {
        lineRenderer.SetPosition(0, transform.position);
        lineRenderer.SetPosition(1, ConnectedGrapplingHook.transform.position);
    }
}
