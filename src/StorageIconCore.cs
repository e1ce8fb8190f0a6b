/*
 * Scene-wide singleton, set in Awake, holding the storage icon prefab and the canvas icons are
 * parented to, plus a toggle and a switch sound; a later instance overwrites Global.
 */
using UnityEngine;
using UnityEngine.UI;

public class StorageIconCore : MonoBehaviour {
    public static StorageIconCore Global;
    public Toggle toggle;

    public StorageIcon StorageIconPrefab;
    public Transform CanvasUI;

    public AudioClip SwitchSound;

    private void Awake()
    {
        Global = this;
    }
}
