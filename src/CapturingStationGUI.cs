/*
 * Component with no logic of its own; it only exposes a RectTransform named Bar for assignment in
 * the inspector.
 */
using UnityEngine;
using UnityEngine.UI;

public class CapturingStationGUI : MonoBehaviour
{
    public RectTransform Bar;
}
