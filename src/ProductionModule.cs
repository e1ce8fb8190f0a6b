/*
 * Empty Unity component; it holds no fields or behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;
public class ProductionModule : MonoBehaviour
{
    
}
