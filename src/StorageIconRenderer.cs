/*
 * Creates a StorageIcon for each Storage under this object while Show is on and the main camera's
 * orthographic size is below 20, and removes them all otherwise. Icons are rebuilt whenever the
 * icon count differs from the storage count, and are parented to StorageIconCore.Global.CanvasUI,
 * so that singleton must be set before icons are made.
 */
using System.Collections.Generic;
using UnityEngine;

public class StorageIconRenderer : MonoBehaviour {
    public bool Show = false;
    public GameObject ConnectedTo;
    public List<StorageIcon> Icons;

    // Use this for initialization
    void Start () {
        Icons = new List<StorageIcon>();

    }
	
	// Update is called once per frame
	void Update () {
        // Reassigned every frame, so any other value set on ConnectedTo is overwritten by this
        // object.
        ConnectedTo = gameObject;

        if (Show && Camera.main.orthographicSize < 20)
        {
            // The storage search runs every frame; GetComponentsInChildren includes this object
            // itself and skips inactive children by default.
            if (Icons.Count != ConnectedTo.GetComponentsInChildren<Storage>().Length)
                RegenerateIcons();
        }
        else
        {
            if (Icons.Count != 0)
                RemoveIcons();
        }
    }

    void RegenerateIcons()
    {
        // Clearing first avoids duplicate icons for storages that already had one.
        RemoveIcons();

        Storage[] Storages = ConnectedTo.GetComponentsInChildren<Storage>();

        foreach (Storage s in Storages)
        {
            StorageIcon icon = Instantiate(StorageIconCore.Global.StorageIconPrefab);
            icon.ConnectedStorage = s;

            Icons.Add(icon);

            // False keeps the prefab's UI layout values instead of its world position.
            icon.transform.SetParent(StorageIconCore.Global.CanvasUI, false);
        }
    }

    void RemoveIcons()
    {
        foreach (StorageIcon i in Icons)
            Destroy(i.gameObject);

        // A fresh list is made after destroying, since Destroy only takes effect at the end of the
        // frame.
        Icons = new List<StorageIcon>();
    }
}
