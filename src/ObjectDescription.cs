/*
 * Attaches a free-form text description to a game object; TextArea makes it a multi-line field in
 * the inspector.
 */
using UnityEngine;

public class ObjectDescription : MonoBehaviour
{
    [TextArea]
    public string Description;
}
