/*
 * Holds a left and a right Text label for a two-column row; it has no logic.
 */
using UnityEngine;
using UnityEngine.UI;

public class ValueLine : MonoBehaviour
{
    public Text TextLeft;
    public Text TextRight;
}
