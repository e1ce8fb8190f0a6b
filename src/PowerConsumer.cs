using UnityEngine;

// ShipCore sums Consumption x PowerLevel of the active consumers and sets the supplied fraction
public class PowerConsumer : MonoBehaviour
{
	public bool Active = true;
	public float Consumption;
	public float PowerLevel;
	public float Satisfaction;

	public void SetSatisfaction (float NewValue)
	{
		Satisfaction = Mathf.Clamp01(NewValue);
	}
}
