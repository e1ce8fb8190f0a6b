/*
 * Shows a circle marker at the selection cursor each physics step, red when any collider on the
 * chosen layers is within Radius and green otherwise, and offers a one-off free-space test at any
 * position.
 */
using UnityEngine;

public class CursorSpaceChecker : MonoBehaviour {

    public static CursorSpaceChecker Global;

    public bool Active;
    public Transform CircleTransform;
    public bool Intersect;
    public float Radius;
    public LayerMask layer;

    void Awake()
    {
        Global = this;
        // Replaces the assigned prefab with a scene copy, so all later moves and tints act on the
        // copy.
        CircleTransform = Instantiate(CircleTransform);
    }

    public void FixedUpdate()
    {
        if(Active)
        {
            CircleTransform.position = SelectionManager.CursorPos;
            // Scale is Radius/5, so Radius 10 gives a scale of 2.
            CircleTransform.localScale = Vector3.one * Radius/5;

            Intersect = Physics.OverlapSphere(SelectionManager.CursorPos, Radius, layer).Length > 0;
            if(Intersect)
            {
                CircleTransform.GetComponentInChildren<LineRenderer>().material.color = GameGUI.Global.ColorRed;
            }
            else
            {
                CircleTransform.GetComponentInChildren<LineRenderer>().material.color = GameGUI.Global.ColorGreen;
            }
        }
        else
        {
            CircleTransform.position = new Vector3(100000, 100000, 100000);
            Intersect = false;
        }
    }

    public bool CheckFreeSpaceInPos(Vector3 CheckPos, float CheckRadius)
    {
        // Also overwrites Intersect, which the next FixedUpdate sets again when Active.
        Intersect = Physics.OverlapSphere(CheckPos, CheckRadius, layer).Length > 0;
        return !Intersect;
    }

}
