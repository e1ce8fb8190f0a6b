/*
 * Shows the active ship's velocity relative to the selected object, and the direction to it, as
 * two line vectors and two text labels. Show is toggled by the "Show velocity" key or set through
 * Switch and SetShow. Each frame ForObject comes from ShipSwitcher and RelativeTo from
 * SelectionManager, and the display is visible only when both exist and Show is on.
 */
using UnityEngine;
using UnityEngine.UI;

public class VelocityRenderer : MonoBehaviour
{
    public static VelocityRenderer Global;

    public bool Show;

    [HeaderAttribute("Inputs")]
    public Rigidbody ForObject;
    public Transform RelativeTo;
    public Vector3 RelativeVelocity;
    public Vector3 DirectionToTarget;

    [HeaderAttribute("GUI")]
    public GameObject Root;
    public PointLineRenderer VelocityVector;
    public PointLineRenderer DirectionVector;

    [HeaderAttribute("GUI Links")]
    public GameObject uGUIroot;
    public Text DistanceLabel;
    public Text VelocityLabel;

    void Awake() {
        Global = this;
    }

    void Update()
    {
        if (Input.GetKeyDown(InputEditor.Global.GetKeyCodeByName("Show velocity")))
        {
            Switch();
        }
        if (ShipSwitcher.Global.ActiveShipCore != null) {
            // If no ship is active, ForObject keeps its previous Rigidbody.
            ForObject = ShipSwitcher.Global.ActiveShipCore.GetComponent<Rigidbody>();
        } 
        RelativeTo = SelectionManager.Selected;

        // Unity objects convert to bool as existing and not destroyed.
        Root.SetActive(ForObject && RelativeTo && Show);
        uGUIroot.SetActive(ForObject && RelativeTo && Show);
 
        if (ForObject == null || RelativeTo == null)
        {
            return;
        }

        // The vectors update only when the selected object's root has a Rigidbody; otherwise the
        // labels show the last computed values.
        if (ForObject != null && RelativeTo != null && Show && RelativeTo.root.GetComponent<Rigidbody>() != null)
        {
            RelativeVelocity = ForObject.velocity - RelativeTo.root.GetComponent<Rigidbody>().velocity;
            DirectionToTarget = RelativeTo.position - ForObject.worldCenterOfMass;

            VelocityVector.From = ForObject.worldCenterOfMass;
            VelocityVector.To = ForObject.worldCenterOfMass + RelativeVelocity;
            DirectionVector.From = ForObject.worldCenterOfMass;
            DirectionVector.To = ForObject.worldCenterOfMass + DirectionToTarget.normalized * 2;
        }

        // Values are multiplied by 10 for display, so a distance of 3.27 units reads as 33 m.
        DistanceLabel.text = Mathf.Round(DirectionToTarget.magnitude * 10).ToString() + " m";
        VelocityLabel.text = (RelativeVelocity.magnitude * 10).ToString("0.00") + " m/s";
    }

    public void Switch()
    {
        Show = !Show;
    }

    public void SetShow(bool NewValue) {
        Show = NewValue;
    }
}
