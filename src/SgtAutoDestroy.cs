/*
 * Counts Seconds down by frame time and destroys its own GameObject once the count reaches zero or
 * below.
 */
using UnityEngine;

/// <summary>This component allows you to automatically destroy the current GameObject after the specified amount of seconds.</summary>
[AddComponentMenu("Space Graphics Toolkit/SGT Auto Destroy")]
public class SgtAutoDestroy : MonoBehaviour
{
	/// <summary>The remaining time until this GameObject is destroyed</summary>
	[Tooltip("The remaining time until this GameObject is destroyed")]
	public float Seconds = 1.0f;

	protected virtual void Update()
	{
		Seconds -= Time.deltaTime;

		if (Seconds <= 0.0f)
		{
			Destroy(gameObject);
		}
	}
}
