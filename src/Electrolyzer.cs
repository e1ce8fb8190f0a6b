/*
 * While Active, turns input drawn through IceConnector into two outputs each frame and takes power
 * from powerConnector. ProductionSpeed times deltaTime is taken from the input and split two
 * thirds to the hydrogen connector and one third to the oxygen connector. The four bool fields
 * show which connectors passed this frame's check.
 */
using UnityEngine;

public class Electrolyzer : MonoBehaviour {
	
	public bool Active = false;
	public float PowerConsumption;
	public float ProductionSpeed;
	public Connector IceConnector;
	public Connector powerConnector;
	public Connector HydrogenConnector;
	public Connector OxygenConnector;

	public bool IceConnected;
	public bool PowerConnected;
	public bool Output1Connected;
	public bool Output2Connected;

	void Update () {
		// Inputs and outputs are first tried one by one. The calls with true run only when all
		// four succeeded this frame.
		// When inactive, the flags keep their last values.
		if (!Active)
			return;
		
		IceConnected = false;
		PowerConnected = false;
		Output1Connected = false;
		Output2Connected = false;
		
		// The input must hold content ID 13; the hydrogen and oxygen connectors accept IDs 11 and
		// 10 respectively, or -1.
		if (IceConnector.ConnectedTo != null && (IceConnector.ConnectedTo.ContentID == 13)) {
			if (IceConnector.ConnectedTo.Modify (-ProductionSpeed * Time.deltaTime, false)) {
				IceConnected = true;
			}
		} 
		if (powerConnector.ConnectedTo != null) {
			if (powerConnector.ConnectedTo.Modify(-PowerConsumption * Time.deltaTime, false)) {
				PowerConnected = true;
			}
		}
		
		if (HydrogenConnector.ConnectedTo != null) {
			if (HydrogenConnector.ConnectedTo.ContentID == 11 || HydrogenConnector.ConnectedTo.ContentID == -1) {
				// Worked example: a ProductionSpeed of 3 and a deltaTime of 0.02 take 0.06 from
				// the input and add about 0.04 here and 0.02 to oxygen.
				if (HydrogenConnector.ConnectedTo.Modify(ProductionSpeed * Time.deltaTime * 0.666666f, false)) {
					Output1Connected = true;
				}
			}
		}
		if (OxygenConnector.ConnectedTo != null) {
			if (OxygenConnector.ConnectedTo.ContentID == 10 || OxygenConnector.ConnectedTo.ContentID == -1) {
				if (OxygenConnector.ConnectedTo.Modify(ProductionSpeed * Time.deltaTime * 0.333333f, false)) {
					Output2Connected = true;
				}
			}
		}

		if (IceConnected & PowerConnected & Output1Connected & Output2Connected) {
			IceConnector.ConnectedTo.Modify (-ProductionSpeed * Time.deltaTime, true);
			powerConnector.ConnectedTo.Modify (-PowerConsumption * Time.deltaTime, true);
			
			// Outputs that were accepted with ID -1 get their fixed IDs before any amount is
			// added.
			OxygenConnector.ConnectedTo.ContentID = 10;
			HydrogenConnector.ConnectedTo.ContentID = 11;
			
			OxygenConnector.ConnectedTo.Modify(ProductionSpeed * Time.deltaTime * 0.333333f, true);
			HydrogenConnector.ConnectedTo.Modify(ProductionSpeed * Time.deltaTime * 0.666666f, true);
		}
	}
}
