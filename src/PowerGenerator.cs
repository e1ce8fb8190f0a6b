/*
 * Each frame while Active and connected to storage, resource 16 is drawn from the storage at
 * FuelConsumption times ProductivityFactor per second. If that succeeds, the power source outputs
 * MaxPower times ProductivityFactor; otherwise output stays at the zero set at the start of the
 * frame. Save and Load exchange the settings as a positional array.
 */
using UnityEngine;

public class PowerGenerator : MonoBehaviour {
	/// <summary>
	/// Supply and fuel amounts
	/// </summary>
	[Header("Parameters")]
	public float MaxPower;
	public float FuelConsumption;

	/// <summary>
	/// How much is currently given
	/// </summary>
	[Header("Outputs")]
	public float OutputPower;

	[Header("Connectors")]
	public Connector storageConnector;

	public PowerSource powerSource;
	
	[Header("Inputs")]
	public bool Active = true;
	public float ProductivityFactor = 1f;
	
	void Update () {
		powerSource.CurrentOutput = 0f;

		if (Active) {
			// Keeps the factor between 0 and 1, so output never exceeds MaxPower.
			ProductivityFactor = Mathf.Clamp01(ProductivityFactor);

			// Check if connected to storage
			if (storageConnector.ConnectedTo != null) {
				// Take the fuel
				bool IsValid = storageConnector.ConnectedTo.Modify(16, -FuelConsumption * ProductivityFactor * Time.deltaTime, true);

				if (IsValid) {
                    // For example, MaxPower 100 at factor 0.5 gives 50.
                    powerSource.CurrentOutput = MaxPower * ProductivityFactor;
				} else {
					storageConnector.ShowWarningNotEnoughResource();
				}
			} else {
				storageConnector.ShowWarningNotConnected();
			}
		}
	}
	
	public object[] Save() {
		return new object[] {
			04,//0
			Active,//1
			ProductivityFactor, //2
			FuelConsumption//3
		};
	}
	
	/// <summary>
	/// Index 0 is not read. The unboxing casts need the entries to be exactly bool and float, or an
	/// InvalidCastException is thrown.
	/// </summary>
	public void Load(object[] LoadInfo) {
		Active = (bool)LoadInfo[1];
		ProductivityFactor = (float)LoadInfo[2];
		FuelConsumption = (float)LoadInfo[3];
	}
}
