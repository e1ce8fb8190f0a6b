/*
 * Each frame raycasts the mouse position against all UI and treats the first hit outside layer 2
 * as the element under the cursor. It publishes that element in CursorOn and CursorOnGUI and links
 * ButtonInfoDisplayer to the element's GuiRaycastReceiver. The same hit drives wheel scrolling of
 * an enclosing ScrollRect, starts drags on Dragable elements and starts resizing of
 * ResizableWindow elements. The drag and resize targets are kept in private fields, so they follow
 * the mouse after the cursor leaves the element, until the left button is released.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class GuiRaycaster : MonoBehaviour
{
    // Raycasts mouse position cursor in GUI panels to work with GuiRaycastReceiver scripts in UI elements. Launches events, assigns hints, drags and other
    // functions of user interface.
    //
    // PRIVATE: DraggedObject, DraggedResizableWindow
    // PUBLIC: Global, CursorOnGUI, CursorOn

    public static GuiRaycaster Global;

    public static bool CursorOnGUI;
    public static GameObject CursorOn;

    private Dragable DraggedObject;
    private ResizableWindow DraggedResizableWindow;

    void Awake() {
        Global = this;
    }

    void Update()
    {
        PointerEventData pointerData = new PointerEventData(EventSystem.current) {
            position = Input.mousePosition
        };

        List<RaycastResult> raycastResults = new List<RaycastResult>();
        EventSystem.current.RaycastAll(pointerData, raycastResults);

        // These are reset first so that a frame with no UI hit leaves them cleared.
        CameraController.Global.CursorOverScrollRect = false;
        CursorOn = null;
        CursorOnGUI = false;
        ButtonInfoDisplayer.Global.ConnectedTo = null;

        for (int i = 0; i < raycastResults.Count; i++) {
            if (raycastResults[i].gameObject.layer != 2) { // Ignore Raycast layer
                CursorOn = raycastResults[i].gameObject;
                CursorOnGUI = true;

                ButtonInfoDisplayer.Global.ConnectedTo = raycastResults[i].gameObject.GetComponent<GuiRaycastReceiver>();

                ScrollRect scrollRect = raycastResults[i].gameObject.GetComponentInParent<ScrollRect>();
                if (scrollRect != null) {
                    // The wheel delta is scaled by the scrollbar handle size, so longer content
                    // scrolls in smaller steps.
                    scrollRect.verticalScrollbar.value += Input.GetAxis("Mouse ScrollWheel") * scrollRect.verticalScrollbar.size;
                    CameraController.Global.CursorOverScrollRect = true;
                }

                // Only the first eligible hit counts, because EventSystem returns results sorted
                // front to back.
                break;
            }
        }

        if (CursorOn != null) {
            Dragable dragable = CursorOn.GetComponent<Dragable>();
            if (dragable != null) {
                CursorManager.Global.CursorType = 2;
                if (Input.GetMouseButtonDown(0)) {
                    DraggedObject = dragable;
                    dragable.PointerDown();
                }
            }
        }

        if (DraggedObject != null) {
            CursorManager.Global.CursorType = 2;
            DraggedObject.Drag();
        }

        if (Input.GetMouseButtonUp(0)) {
            DraggedObject = null;
        }

        if (CursorOn != null)
        {
            ResizableWindow resizableWindow = CursorOn.GetComponent<ResizableWindow>();
            if (resizableWindow != null)
            {
                CursorManager.Global.CursorType = 3;
                if (Input.GetMouseButtonDown(0))
                {
                    DraggedResizableWindow = resizableWindow;
                }
            }
        }

        if (DraggedResizableWindow != null) {
            CursorManager.Global.CursorType = 3;
            // The size is the absolute mouse offset from the window root, so dragging either way
            // grows the window. An offset of 150 by 300 becomes 200 by 300 after the minimum
            // clamp.
            Vector2 newSize = Input.mousePosition - DraggedResizableWindow.Root.position;
            newSize.x = Mathf.Abs(newSize.x);
            newSize.y = Mathf.Abs(newSize.y);

            newSize.x = Mathf.Clamp(newSize.x, 200, 99999);
            newSize.y = Mathf.Clamp(newSize.y, 200, 99999);

            DraggedResizableWindow.Root.sizeDelta = newSize;

            if (Input.GetMouseButtonUp(0)) {
                DraggedResizableWindow = null;
            }
        }
    }
}
