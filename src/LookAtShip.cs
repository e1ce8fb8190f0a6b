using UnityEngine;

/// <summary>
/// Holder of the star light: keeps it turned to the active ship.
/// </summary>
public class LookAtShip : MonoBehaviour
{
    void LateUpdate()
    {
        if (ShipSwitcher.Global.ActiveShipCore != null)
            transform.LookAt(ShipSwitcher.Global.ActiveShipCore.transform);
    }
}
