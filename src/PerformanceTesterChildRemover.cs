/*
 * Debug keys act on this object. F6 destroys its direct children, F3 deactivates them, F5 removes
 * its BoxCollider and adds a new one to the hierarchy root, and F4 removes this component. Each
 * key first logs two warnings.
 */
using UnityEngine;

public class PerformanceTesterChildRemover : MonoBehaviour {

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.F6))
        {
            Debug.LogWarning("F6");
            Debug.LogWarning("RemoveAllChildren");
            RemoveAllChildren();
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            Debug.LogWarning("F3");
            Debug.LogWarning("DisableAllChildren");
            DisableAllChildren();
        }
        if (Input.GetKeyDown(KeyCode.F5))
        {
            Debug.LogWarning("F5");
            Debug.LogWarning("MoveCollidersToRoot");
            MoveCollidersToRoot();
        }
        if (Input.GetKeyDown(KeyCode.F4))
        {
            Debug.LogWarning("F4");
            Debug.LogWarning("RemoveChildRemover");
            RemoveChildRemover();
        }

    }

    void RemoveAllChildren()
    {
        // Iterating a Transform visits direct children only, and Destroy is deferred, so the loop
        // is not disturbed.
        foreach (Transform child in transform)
        {
            Destroy(child.gameObject);
        }
    }

    void DisableAllChildren()
    {
        foreach (Transform child in transform)
        {
            child.gameObject.SetActive(false);
        }
    }

    void MoveCollidersToRoot()
    {
        Destroy(GetComponent<BoxCollider>());
        // The collider added to the root has default size.
        transform.root.gameObject.AddComponent<BoxCollider>();
    }

    void RemoveChildRemover()
    {
        Destroy(this);
    }
}
