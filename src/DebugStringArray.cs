/*
 * Component that only holds an array of strings set in the editor.
 */
using UnityEngine;

public class DebugStringArray : MonoBehaviour {

    public string[] Data;

}
