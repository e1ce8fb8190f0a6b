using UnityEngine;

/// <summary>
/// Both lifecycle methods are empty, so this component adds no per-frame work.
/// </summary>
public class TechTreeNode : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
