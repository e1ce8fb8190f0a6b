/*
 * Colors a connector's status light from its ColorMarkerID: 0 blue, 1 yellow, 2 red and blinking.
 * The ID is reset to 0 after each read, so it returns to blue unless set again before the next
 * Update.
 */
using UnityEngine;

public class ConnectorStatusLight : MonoBehaviour
{
    public Connector AssignedConnector;
    private MeshRenderer meshRenderer;

    private void Awake() {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    private float BlinkTimer;
    void Update () {

        if (AssignedConnector.ColorMarkerID==0) {
            meshRenderer.material.color = ConnectorCore.Global.ColorMarkerBlue;
        }

        if (AssignedConnector.ColorMarkerID == 1) {
            meshRenderer.material.color = ConnectorCore.Global.ColorMarkerYellow;
        }

        if (AssignedConnector.ColorMarkerID == 2) {
            meshRenderer.material.color = ConnectorCore.Global.ColorMarkerRed;
            // BlinkTimer starts at 0, so the first red frame hides the light at once, then it
            // toggles every RedLightBlinkRate seconds.
            BlinkTimer -= Time.deltaTime;
            if (BlinkTimer < 0) {
                BlinkTimer = ConnectorCore.Global.RedLightBlinkRate;
                meshRenderer.enabled = !meshRenderer.enabled;
            }
        } else {
            // Leaving red restores the light if a blink left it hidden.
            if (meshRenderer.enabled==false) {
                meshRenderer.enabled = true;
            }
        }

        AssignedConnector.ColorMarkerID = 0;
    }
}
