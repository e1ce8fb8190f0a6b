/*
 * Declares two MonoBehaviour components that have no fields or behaviour.
 */
using UnityEngine;

public class AnotherComponent : MonoBehaviour
{
    
}

public class FieldEditor : MonoBehaviour
{
   
}
