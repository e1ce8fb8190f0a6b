/*
 * This component has no behaviour; its Start and Update are empty.
 */
using UnityEngine;

public class Shipyard : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
