/*
 * Exposes its Categories transforms through the static Global reference set in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ModulesList : MonoBehaviour
{
    public static ModulesList Global;

    public Transform[] Categories;

    void Awake()
    {
        Global = this;
    }

    void Start()
    {
    }

    void Update()
    {
    }
}
