/*
 * Declares an empty MonoBehaviour with no members and no behavior.
 */
using UnityEngine;

public class DroneManager : MonoBehaviour {

}
