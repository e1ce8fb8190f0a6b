/*
 * Registers itself as the manager of every turret under each part connected to the root ShipCore,
 * and keeps aim targets as positions local to its own transform.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour 
{
	public Vector3 LocalTargetPos;
	// Use this for initialization
	void Start () 
	{
		UpdateParts();
	}//Start
	
	public void UpdateParts()
	{
		if(transform.root.GetComponent<ShipCore>() != null)
		{
			foreach(ShipCore ConnectedShip in transform.root.GetComponent<ShipCore>().ConnectedParts)
			{
				TurretController[] AllTurretController = ConnectedShip.GetComponentsInChildren<TurretController>();
				foreach(TurretController obj in AllTurretController)
				{
					obj.weaponManager = this;
				}
				
			}
			
			
			
		}
	}//void
	/// <summary>
	/// The RPC attribute lets Unity's legacy networking call this method remotely.
	/// </summary>
	[RPC]
	public void SetLocalTargetPos(Vector3 GlobalTargetPos)
	{
		// Converts a world position into this object's local space.
		LocalTargetPos = base.transform.InverseTransformPoint(GlobalTargetPos);
	}
	
}
