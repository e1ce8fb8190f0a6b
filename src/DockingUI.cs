/*
 * Empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

public class DockingUI : MonoBehaviour {

}
