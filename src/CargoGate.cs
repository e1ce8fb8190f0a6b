/*
 * Collects debris that touches a module's trigger, but only on the client that owns the module.
 * Debris that holds a resource is offered to the ship's CargoManager. If the CargoManager accepts
 * it, the cargo change and the debris removal go out to every peer by RPC and a pickup notice
 * appears; if not, a notice reports what was refused. Empty debris is just destroyed everywhere.
 */
using UnityEngine;

public class CargoGate : MonoBehaviour {

	public ModuleCore moduleCore;
	
	void OnTriggerEnter(Collider collider)
	{
		if(!moduleCore.isMine){return;}
		// GetComponentInParent lets a hit on any child collider of the debris find its Debris
		// component.
		Debris d = collider.GetComponentInParent<Debris>();
		if(d != null)
		{
			if(d.Content.Amount != 0)
			{
				string ResourceName = ResourcesList.Global.AllResources[d.Content.ID].Name;

				CargoManager cm = transform.root.GetComponentInChildren<CargoManager>();
				bool canMod = cm.ModifyResource(d.Content.ID, d.Content.Amount, true);
				if(canMod)
				{

					cm.GetComponent<NetworkView>().RPC("ModifyResourceRPC",RPCMode.All,d.Content.ID, d.Content.Amount);
					d.GetComponent<NetworkView>().RPC("DestroyDebris",RPCMode.All);
					if(moduleCore.isMine)
					{
						NotificationManager.Global.MakeNotification("", d.Content.Amount + " " + ResourceName + " " + LocalizationCore.GetTextByID(234), 4);
					}
				}
				else
				{
					if(moduleCore.isMine)
					{
						NotificationManager.Global.MakeNotification("", LocalizationCore.GetTextByID(235) + " " + d.Content.Amount + " " + ResourceName, 4);
					}

				}

			}
			else
			{
				d.GetComponent<NetworkView>().RPC("DestroyDebris",RPCMode.All);
			}
		}
	}

}
