/*
 * Checks each frame for the F2 key and calls BuildModule when it is pressed.
 */
using UnityEngine;

public class ShipCreator : MonoBehaviour
{
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.F2))
        {
            BuildModule();
        }
    }
    void BuildModule()
    {

    }
}
