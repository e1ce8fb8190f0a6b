/*
 * Draws one connector's permanent link as a textured cubic Bezier line and tints it. Start picks a
 * color from the wanted resource or a default, and an input or output icon material. Each Update
 * toggles the line when the link changes, bends the curve to the linked object and scrolls its
 * texture. ConnectorCore sets Highlight for a single frame, and Update clears it afterwards.
 */
using UnityEngine;

public class ConnectorRenderer : MonoBehaviour
{
    public Connector AssignedConnector;
    public Storage PrevConnectedTo;
    [Header("Render")]
    private bool PrevHighlight = true;
    public bool Highlight;

    private float LineHeight;
    public MeshRenderer IconRenderer;
    public LineRenderer ConnectorLine;
    private Color DefaultColor;

    public BezierQubic bezierQubic;
    public Transform PointObjectA;
    public Transform PointObjectB;

    void Start() {
        // -1 means no wanted resource, which falls back to the shared default color.
        if (AssignedConnector.DesiredElement != -1) {
            DefaultColor = ResourcesList.Global.AllResources[AssignedConnector.DesiredElement].color;
        } else {
            DefaultColor = ConnectorCore.Global.DefaultColor;
        }

        // Exactly 1.0 picks the input icon; any other factor picks the output icon.
        if (AssignedConnector.LineDirectionFactor==1.0f) {
            IconRenderer.material = ConnectorCore.Global.MaterialConnectorIconInput;
        } else {
            IconRenderer.material = ConnectorCore.Global.MaterialConnectorIconOutput;
        }

        ConnectorLine.SetVertexCount(bezierQubic.InterpolationPoints + 1);
    }

    void Update() {
        

        // The line is enabled or disabled only when ConnectedTo changes, not every frame.
        if (PrevConnectedTo != AssignedConnector.ConnectedTo) {
            PrevConnectedTo = AssignedConnector.ConnectedTo;
            ConnectorLine.enabled = PrevConnectedTo ? true : false;          
        }

        if (AssignedConnector.ConnectedTo != null) {

            PointObjectA.position = transform.position;
            PointObjectB.position = AssignedConnector.ConnectedTo.transform.position;

            bezierQubic.Calculate();

            for (int i = 0; i < bezierQubic.Points.Length; i++) {
                ConnectorLine.SetPosition(i, bezierQubic.Points[i]);
            }

                // These handle lengths are set after Calculate, so they bend the next frame's
                // curve; at distance 2 and arc factor 1 each handle is 1.6.
                float Dist = Vector3.Distance(this.transform.position, AssignedConnector.ConnectedTo.transform.position);
                bezierQubic.MultiStart = Dist * 0.8f * GameSettings.Global.ConnectorsArcFactor;
                bezierQubic.MultiEnd = Dist * 0.8f * GameSettings.Global.ConnectorsArcFactor;

            float TextureLength = 0.05f;
            // One texture repeat per 0.05 units, so a curve 1 unit long tiles 20 times.
            float IterationCount = (bezierQubic.Length / TextureLength);
            ConnectorLine.material.SetTextureScale("_MainTex", new Vector2(IterationCount,1));
            // Unscaled time keeps the flow moving when the game's time scale is 0.
            ConnectorLine.material.SetTextureOffset("_MainTex", new Vector2(Time.unscaledTime * AssignedConnector.LineDirectionFactor * ConnectorCore.Global.LineScrollSpeedMultiplier, 0));
        }

        if (PrevHighlight != Highlight) {
            if (Highlight) {
                ConnectorLine.material.color = Color.white;
                IconRenderer.material.color = Color.white;
            } else {
                ConnectorLine.material.color = DefaultColor;
                IconRenderer.material.color = DefaultColor;
            }
        }

        PrevHighlight = Highlight;
        // Reset so the highlight lasts only while something sets it again each frame.
        Highlight = false;
    }
}
