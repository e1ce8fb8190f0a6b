/*
 * A trigger zone that remembers the last ship whose root entered it and clears that ship when the
 * same root leaves.
 */
using UnityEngine;

public class ShipyardArea : MonoBehaviour
{
    public ShipCore ShipInArea;
    void OnTriggerEnter(Collider collider)
    {
        ShipCore Ship = collider.transform.root.GetComponent<ShipCore>();
        if (Ship != null)
            ShipInArea = Ship;
    }

    void OnTriggerExit(Collider collider)
    {
        if (ShipInArea == collider.transform.root.GetComponent<ShipCore>())
            ShipInArea = null;
    }
}
