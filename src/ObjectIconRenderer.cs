/*
 * A scene-wide access point that makes radar icons under the canvas and links each to its target.
 */
using UnityEngine;

public class ObjectIconRenderer : MonoBehaviour
{
    public static ObjectIconRenderer Global;

    public ObjectIcon ObjectIconPrefab;
    public Transform CanvasUI;
    public Transform ObjectIconsHolder;

    private void Awake()
    {
        // The last instance to wake becomes Global.
        Global = this;
    }

    public ObjectIcon CreateIconFor(VisibleOnRadar ForObject)
    {
        ObjectIcon New = Instantiate(ObjectIconPrefab);
        // Passing false keeps the prefab's local layout instead of its world position.
        New.transform.SetParent(CanvasUI, false);
        New.ConnectedTo = ForObject;
        return New;
    }
}
