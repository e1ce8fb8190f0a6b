/*
 * Exposes a single public float, CurrentOutput, with no behaviour of its own.
 */
using UnityEngine;

public class PowerSource : MonoBehaviour
{
	public float CurrentOutput;
}
