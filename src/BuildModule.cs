using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Empty component: it does nothing beyond the Unity lifecycle hooks it declares.
/// </summary>
public class BuildModule : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
