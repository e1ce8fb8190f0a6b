/*
 * Declares an empty component with no fields and no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProductionButton : MonoBehaviour
{
}
