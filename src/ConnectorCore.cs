/*
 * Drives dragging of connection lines between connectors from mouse input, as a scene-wide
 * singleton reached through Global. Each frame Update picks the connector under the GUI raycast,
 * starts a drag on mouse press, asks the dragged connector whether the hovered object is a valid
 * target, and connects or disconnects on release. While a drag is active it moves the shared
 * pointLineRenderer from the source connector to SnapPos and plays sounds on drag, snap, connect
 * and disconnect. ConnectorRenderer and ConnectorStatusLight read its colors, materials and rates
 * through Global.
 */
using UnityEngine;

public class ConnectorCore : MonoBehaviour
{
    public static ConnectorCore Global;
    public float LineScrollSpeedMultiplier = 1.0f;

    public Connector SelectedConnector;
    /// <summary>
    /// Last object hovered during a drag, so the snap sound plays once per change of target rather
    /// than every frame.
    /// </summary>
    private Transform PrevHoveredObject;
    /// <summary>
    /// Non-null only between mouse press and release; all drag logic keys off this field.
    /// </summary>
    public Connector DragFromConnector;

    [Header("Prefabs")]
    public ConnectorRenderer ConnectorRendererPrefab;
    public LineRenderer ConnectorLinePrefab;
    public Color DefaultColor;
    public Color LineDragPositiveColor;
    public Material MaterialConnectorIconInput;
    public Material MaterialConnectorIconOutput;

    [Header("GUI")]
    public PointLineRenderer pointLineRenderer;
    public Color ColorMarkerRed;
    public Color ColorMarkerYellow;
    public Color ColorMarkerBlue;
    public float RedLightBlinkRate = 0.75f;

    [Header("Audio")]
    public AudioClip PositiveSound;
    public AudioClip NegativeSound;
    public AudioClip SoundSnap;
    public AudioClip SoundBeginDrag;
    public AudioClip SoundConnected;
    public AudioClip SoundDisconnected;

    public GameObject SelectedObject;
    public Vector3 SnapPos;

    private void Awake()
    {
        // Other components read Global in their own Start and Update, so this must run before they
        // do.
        Global = this;
    }

    // Update is called once per frame
    void Update() {

        //Select new connector
        SelectedConnector = null;
        if (SelectionManager.GuiHit && GuiRaycaster.CursorOn == null) {
            ConnectorRenderer cRend = SelectionManager.GuiRaycastHit.collider.GetComponent<ConnectorRenderer>();
            if (cRend != null) {
                SelectedConnector = cRend.AssignedConnector;
            }
            // Label and highlight are suppressed while dragging so the hover text does not replace
            // the drag feedback.
            if (SelectedConnector != null && DragFromConnector==null) {
                OnHoverInfoDisplayer.Global.SetText(SelectedConnector.GetLabelName());
                if (SelectedConnector.ConnectorRendererInstance != null) {
                    SelectedConnector.ConnectorRendererInstance.Highlight = true;
                }
            }
        }

        //Begin draging
        if (Input.GetMouseButtonDown(0)) {
            // A press over empty space sets this to null, so no drag begins.
            DragFromConnector = SelectedConnector;
            if (DragFromConnector!=null) {
                AudioManager.Global.Play(SoundBeginDrag, 1f);
            }
        }

        if (DragFromConnector != null) {
        
            bool destIsValid = false;
            if (SelectionManager.HoverOn != null) {
                // The bool result decides validity; with no hovered object the target stays
                // invalid.
                destIsValid = DragFromConnector.SetConnection(SelectionManager.HoverOn.gameObject, true);
            }

            if (destIsValid) {
                SnapPos = SelectionManager.HoverOn.transform.position;
            } else {
                // An invalid target leaves the line following the cursor instead of snapping.
                SnapPos = SelectionManager.CursorPos;
            }

            if (destIsValid) {
                pointLineRenderer.ConnectedLineRenderer.material.color = LineDragPositiveColor;
            } else {
                pointLineRenderer.ConnectedLineRenderer.material.color = Color.white;
            }

            if (PrevHoveredObject != SelectionManager.HoverOn) {
                PrevHoveredObject = SelectionManager.HoverOn;
                if (destIsValid) {
                    AudioManager.Global.Play(SoundSnap, 1f);
                }
            }

            //Disconnect old connector, connect to new connector
            if (Input.GetMouseButtonUp(0)) {
                if (destIsValid) {
                    DragFromConnector.ConnectToRPC(SelectionManager.HoverOn.gameObject);
                    AudioManager.Global.Play(SoundConnected, 1f);
                }

                if (SelectionManager.HoverOn == null) {
                    if (DragFromConnector.ConnectedTo != null) {
                        DragFromConnector.DisconnectRPC();
                        AudioManager.Global.Play(SoundDisconnected, 1f);
                    }
                }

                DragFromConnector = null;
            }

        }

        //Update point line renderer
        if (pointLineRenderer != null) {
            // The line is shown only while a drag is active.
            pointLineRenderer.gameObject.SetActive(DragFromConnector ? true : false);
            if (DragFromConnector != null) {
                pointLineRenderer.From = DragFromConnector.ConnectorRendererInstance.transform.position;
                pointLineRenderer.To = SnapPos;
                // Scroll direction follows the connector's LineDirectionFactor, so the texture
                // flows the same way as on its permanent line.
                pointLineRenderer.TextureScrollSpeed = DragFromConnector.LineDirectionFactor * LineScrollSpeedMultiplier;
                // Called by hand so the line uses this frame's endpoints.
                pointLineRenderer.Update();
            }
        }
    }
}
