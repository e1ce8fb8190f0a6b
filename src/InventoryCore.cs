/*
 * Singleton that runs a drag of PartIcon buttons. DragFrom clones the pressed icon under Canvas,
 * Update keeps the clone under the mouse and destroys it on left-button release, and DropOn ends
 * the drag phase.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryCore : MonoBehaviour {

    PartIcon DragButton;
    PartIcon DragableIcon;
    PartIcon DropButton;

    public Transform Canvas;

    public static InventoryCore Global;

    public bool DragPhase;

    void Awake()
    {
        Global = this;
    }

    void Update()
    {
        if (DragableIcon != null)
        {
            DragableIcon.transform.position = Input.mousePosition;
            if (Input.GetMouseButtonUp(0))
            {
                Destroy(DragableIcon.gameObject);
            }
        }
    }

    public void DragFrom(PartIcon Button)
    {
        DragPhase = true;
        DragButton = Button;
        Debug.Log("Button draged");

        // The dragged visual is a fresh copy of the pressed button, not the button itself.
        DragableIcon = Instantiate(DragButton);
        DragableIcon.transform.parent = Canvas;
    }

    public void DropOn(PartIcon Button)
    {
        if (DragableIcon != null)
        {
            Destroy(DragableIcon);
        }

        if (DragPhase == true)
        {
            DragPhase = false;
            Debug.Log("Button droped");
        }
    }
}
