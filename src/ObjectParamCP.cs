/*
 * Each frame, connects to the selected ModuleCore and fills in its name, mass and owner, plus the
 * ship name, total mass and moment of inertia when the module belongs to a ship. The ship's main
 * command module found here is kept, so EditShipName can open the rename dialog for it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ObjectParamCP : ControlPanel {

	public Text ShipName;
	public Text ModuleName;
	public Text OwnerName;
	public Text ModuleMass;
	public Text TotalMass;
	public Text MomentOfInertia;

	public GameObject EditNameButton;
	CommandModule commandModule = null;
	public ShipNameChanger shipNameChanger;
	
	void Update () {
		ConnectToSelected(typeof(ModuleCore));
		if (ConnectedTo != null)
		{
			ModuleCore connectedModule = (ModuleCore)ConnectedTo;
			// Ship-level fields are reset to "--" and the command module cleared first, so they stay
			// blank when the module is not part of a ship.
			ShipName.text = "--";
			TotalMass.text = "--";
			MomentOfInertia.text = "--";
			commandModule = null;
			
			if (connectedModule.PartOf != null)
			{
				// The command module is cached for EditShipName.
				commandModule = connectedModule.PartOf.GetMainCommandModule();
				if (commandModule != null)
				{
					ShipName.text = commandModule.Name;
				}
				
				ShipCore shipCore = connectedModule.PartOf;
				if (shipCore != null)
				{
					TotalMass.text = Mathf.Round(shipCore.Mass).ToString();
					// Shows the y component of the ship's Rigidbody inertia tensor, rounded.
					MomentOfInertia.text = Mathf.Round(shipCore.GetComponent<Rigidbody>().inertiaTensor.y).ToString();
				}
			}

			int faction = connectedModule.Faction;

			// The owner name and colour both come from FactionManager for the module's faction.
			OwnerName.text = FactionManager.Global.GetName(faction);
			OwnerName.color = FactionManager.Global.GetColor(faction);

			ModuleName.text = connectedModule.name;
			ModuleMass.text = Mathf.Round(connectedModule.Mass).ToString();
			

			// The rename button is shown only for the player's own modules.
			EditNameButton.SetActive(connectedModule.isMine);
		}
	}

	/// <summary>
	/// Opens the ShipNameChanger targeted at the cached command module, pre-filled with its current
	/// name and focused. Does nothing if the last Update found no command module.
	/// </summary>
	public void EditShipName()
	{
		Debug.Log("Rename ship button pressed");
		if (commandModule != null)
		{
			shipNameChanger.gameObject.SetActive(true);
			shipNameChanger.ChangeFor = commandModule;
			shipNameChanger.NewNameInputField.text = commandModule.Name;
			shipNameChanger.NewNameInputField.Select();
		}
		
	}

}
