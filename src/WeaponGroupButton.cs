/*
 * Empty component that gives WeaponInput's Buttons array its element type.
 */
using UnityEngine;

public class WeaponGroupButton : MonoBehaviour {
	
}
