/*
 * Empty MonoBehaviour; ControlPanelRenderer holds a field of this type.
 */
using UnityEngine;

public class ProductionWindow : MonoBehaviour {

}
