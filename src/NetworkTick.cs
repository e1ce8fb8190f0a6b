using UnityEngine;

// TickNow is true for the whole frame on which state is sent, TicksPerSecond times a second.
public class NetworkTick : MonoBehaviour
{
	public static NetworkTick Global;

	public float TicksPerSecond = 15;
	public bool TickNow;

	float Timer;

	void Awake()
	{
		Global = this;
	}

	// Decided in LateUpdate for the next frame, so every Update of that frame reads the same value.
	void LateUpdate()
	{
		Timer += Time.unscaledDeltaTime;
		TickNow = Timer >= 1f / TicksPerSecond;
		if (TickNow)
		{
			Timer = Mathf.Min(Timer - 1f / TicksPerSecond, 1f / TicksPerSecond);
		}
	}
}
