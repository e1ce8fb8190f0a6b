using UnityEngine;

// This file named wrong. It should be called "ResizableWindow.cs",
// but as it is used on many prefabs, I decide to rename it later.
public class ResizableWindow : MonoBehaviour 
{
    /// <summary>
    /// The window's RectTransform, assigned in the Inspector on each prefab that uses this
    /// component.
    /// </summary>
    [SerializeField]
    public RectTransform Root;


	void Start () 
    {
    }


	void Update () 
    {
    }
}
