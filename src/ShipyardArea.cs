using UnityEngine;

public class ShipyardArea : MonoBehaviour
{
    public ShipCore ShipInArea;
    void OnTriggerEnter(Collider collider)
    {
        ShipInArea = collider.transform.root.GetComponent<ShipCore>();
    }

    void OnTriggerExit(Collider collider)
    {
        if (ShipInArea == collider.transform.root.GetComponent<ShipCore>())
            ShipInArea = null;
    }
}
