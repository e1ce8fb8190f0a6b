// Stand-in for Space Graphics Toolkit's SgtDebris component: only its spawn event.
using UnityEngine;

public class SgtDebris : MonoBehaviour
{
    public event System.Action OnSpawn;
}
