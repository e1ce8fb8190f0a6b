using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reveals objects inside a trigger sphere to the owner's team and hides them when they leave.
/// </summary>
public class Radar : MonoBehaviour
{
    public ModuleCore moduleCore;
    public bool Active = true;

    [Header("Power")]
    public bool Powered;
    public PowerConsumer powerConsumer;

    [Header("Tracking")]
    public List<VisibleOnRadar> TrackedObjects;
    public float TrackingRadius;
    public float CurrentTrackingRadius;
    public float TargetCurrentTrackingRadius;
    public float TimeToNextPowerCheck;
    public SphereCollider ThisCollider;

    [Header("GUI")]
    public Transform RadiusCircle;
    bool ShowRadiusCircle, ShowRadiusCirclePrev;

    [Header("Animation")]
    public Transform TurnablePart;
    public Vector3 RotationVector;

    void Awake()
    {
        moduleCore = GetComponentInParent<ModuleCore>();
    }

    void Start()
    {
        if (!GameManager.Global.OrbitalMechanics)
        {
            // Without orbital mechanics the range is a tenth, e.g. 1000 becomes 100.
            TrackingRadius *= 0.1f;
        }
        ThisCollider.radius = TrackingRadius;
        RadiusCircle.localScale = Vector3.one * TrackingRadius; // always drawing initial detection radius (for demonstation purposes)
    }

    void Update()
    {
        if (powerConsumer != null) // power
        {
            // Consumption and target radius are reset every frame. PowerLevel goes back to 1
            // further down only while Active and not neutral, so this order must stay.
            powerConsumer.PowerLevel = 0; // not consuming while turned off
            TargetCurrentTrackingRadius = 0;

            TimeToNextPowerCheck -= Time.deltaTime;
            if (TimeToNextPowerCheck <= 0f)
            {
                // Adding instead of assigning keeps the two-second cadence when a frame
                // overshoots.
                TimeToNextPowerCheck += 2f;

                if (Active && powerConsumer.Satisfaction > 0.1f) // switched on and power is enough
                {
                    // Range scales with supply, e.g. TrackingRadius 1000 at Satisfaction 0.5 gives
                    // 500.
                    TargetCurrentTrackingRadius = TrackingRadius * powerConsumer.Satisfaction;
                    // Resizing clears the tracked list and toggles the collider, so it only
                    // happens when the target differs by more than one unit. Small swings in
                    // supply don't wipe detection every check.
                    if (Mathf.Abs(CurrentTrackingRadius - TargetCurrentTrackingRadius) > 1f)
                    {
                        SetCurrentTrackingRadius(TargetCurrentTrackingRadius);
                    }
                    Powered = true;
                }
                else // not enough power
                {
                    Powered = false;
                }
            }
        }

        if (Active && moduleCore.Faction != ModuleCore.ModuleFaction.Neutral)
        {
            if (powerConsumer != null)
            {
                powerConsumer.PowerLevel = 1;
            }
            else
            {
                // Radars without a power consumer run whenever active and not neutral.
                Powered = true; // NPCs works on ALLWAYS
            }
        }
        else if (powerConsumer == null)
        {
            Powered = false; // switched off or neutral
            ThisCollider.enabled = false;
        }

        if (powerConsumer != null)
        {
            if (Powered)
            {                
                ThisCollider.enabled = true;

                if (TurnablePart != null)
                {
                    TurnablePart.Rotate(RotationVector * Time.deltaTime);
                }

                if (moduleCore.isMine)
                {
                    ShowRadiusCircle = true; // when radar works i am enabling detection radius drawing
                }
            }
            else
            {
                ThisCollider.enabled = false;
                ShowRadiusCircle = false; // hiding detection radius on turning off
                ClearTrackedList();
            }
        }

        // This applies whether or not a power consumer exists, which covers consumer-less radars.
        if (Powered)
        {
            ThisCollider.enabled = true;

            if (TurnablePart != null)
            {
                TurnablePart.Rotate(RotationVector * Time.deltaTime);
            }

            if (moduleCore.isMine)
            {
                ShowRadiusCircle = true; // when radar works i am enabling detection radius drawing
            }
        }

        // drawing radius
        if (!GameSettings.Global.ShowRadarRadius)
        {
            ShowRadiusCircle = false;
        }

        // SetActive is called only when the state changes, not every frame.
        if (ShowRadiusCirclePrev != ShowRadiusCircle)
        {
            ShowRadiusCirclePrev = ShowRadiusCircle;
            RadiusCircle.gameObject.SetActive(ShowRadiusCircle);
        }
    }

    public void SetCurrentTrackingRadius(float NewRadius)
    {
        // The old contents are dropped and the collider is re-enabled after resizing, so the list
        // is rebuilt from objects inside the new radius.
        ClearTrackedList();
        ThisCollider.enabled = false;
        // The radius stays within 0..TrackingRadius whatever supply reports.
        NewRadius = Mathf.Clamp(NewRadius, 0, TrackingRadius);

        CurrentTrackingRadius = NewRadius;
        ThisCollider.radius = CurrentTrackingRadius;
        RadiusCircle.localScale = Vector3.one * CurrentTrackingRadius;
        ThisCollider.enabled = true;
    }

    void OnTriggerEnter(Collider OtherCollider)
    {
        if (DebugCore.Global.LogRadar) Debug.Log("OnTriggerEnter: " + OtherCollider.name + " " + OtherCollider.transform.position, OtherCollider.gameObject);
        if (!moduleCore.isMine) return; // track objects for my team only
        DetectCollider(OtherCollider);
    }

    void OnTriggerExit(Collider OtherCollider)
    {
        if (DebugCore.Global.LogRadar) Debug.Log("OnTriggerExit: " + OtherCollider.name + " " + OtherCollider.transform.position, OtherCollider.gameObject);
        if (!moduleCore.isMine) return; // ignore enemy ships triggers events because dont process object detect

        GameObject RootParent = OtherCollider.transform.root.gameObject;

        // not removing visibility for allies
        ShipCore ThisShipCore = RootParent.GetComponent<ShipCore>();
        // Ships whose first module is ours are never hidden. This assumes ConsistOfModules has at
        // least one entry.
        if (ThisShipCore != null && ThisShipCore.ConsistOfModules[0].isMine)
        {
            return;
        }

        VisibleOnRadar VOR = RootParent.GetComponent<VisibleOnRadar>();

        if (VOR != null)
        {
            if (ThisShipCore != null) // fix bug(when i am flying away from radar i see another ship)
            {
                Vector3 ShipCOM = ThisShipCore.GlobalCenterOfMass;
                float DistanceToCOM = Vector3.Distance(transform.position, ShipCOM);
                // A ship whose centre of mass is still within the trigger's current radius stays
                // visible even though one of its colliders left the trigger.
                if (DistanceToCOM < ThisCollider.radius)
                {
                    if (DebugCore.Global.LogRadar) Debug.Log("Object will not be hided. Distance to CoM: " + DistanceToCOM, ThisShipCore.gameObject);
                    return;
                }
            }

            int RadarIndex = VOR.OnRadars.IndexOf(this);
            if (RadarIndex != -1)
            {
                VOR.OnRadars.Remove(this);
                TrackedObjects.Remove(VOR);
                
                // Visibility is removed only when no radar of this team still has the object in
                // its OnRadars list.
                if (moduleCore.isMine && VOR.OnRadars.Count == 0) // lost radar detecting - for my team
                {
                    if (ThisShipCore != null) // part of ship was lost from radar
                    {
                        ThisShipCore.visibleOnRadar = null;
                        ThisShipCore.isVisible = false;

                        foreach (ModuleCore m in ThisShipCore.ConsistOfModules)
                        {
							m.SetVisibility(false);
						}
					}

					ModuleCore OtherModuleCore = OtherCollider.GetComponentInParent<ModuleCore>();
					if (OtherModuleCore != null) // something that have no shipcore but have modulecore maybe it needs also 
					{
						OtherModuleCore.SetVisibility (false);
					}
                }
            }
        }
    }

    public void SwitchActive()
    {
        GetComponent<NetworkView>().RPC("SetActiveRPC", RPCMode.All, !Active);
    }

    [RPC]
    public void SetActiveRPC(bool NewState)
    {
        Active = NewState;
        TimeToNextPowerCheck = 0; // the next Update checks power with the new state

        ClearTrackedList();
    }

    public void DetectCollider(Collider OtherCollider)
    {
        GameObject RootParent = OtherCollider.transform.root.gameObject;
        // Planets are never tracked.
        if (RootParent.GetComponent<Planet>() != null) return;

        // dont detect unknown flotsam
        AsteroidMineral AM = RootParent.GetComponent<AsteroidMineral>();
        if (AM != null && AM.Static == true)
        {
            return;
        }

        VisibleOnRadar VOR = RootParent.GetComponent<VisibleOnRadar>();

        if (VOR == null) // not detected before
        {
			// The first radar to see an object adds the component, and later radars share it.
			VOR = RootParent.AddComponent<VisibleOnRadar>(); // adding radar system detection component
            if (DebugCore.Global.LogRadar) Debug.Log("VisibleOnRadar component added: " + OtherCollider.name, OtherCollider.gameObject);
        }
        else // already detected by another radar
        {
            if (DebugCore.Global.LogRadar) Debug.Log("Object entered radar but it is already have VisibleOnRadar component", OtherCollider.gameObject);
        }

        ShipCore ThisShipCore = RootParent.GetComponent<ShipCore>();

        if (ThisShipCore != null)
        {
            ThisShipCore.visibleOnRadar = VOR;
            ThisShipCore.isVisible = true;
            
            if (DebugCore.Global.LogRadar) Debug.Log("New ship root ConsistOfModules: " + ThisShipCore.ConsistOfModules.Length, ThisShipCore.gameObject);
				foreach (ModuleCore m in ThisShipCore.ConsistOfModules)
				{
					m.SetVisibility(true);
				}           
        }

        ModuleCore OtherModuleCore = OtherCollider.GetComponentInParent<ModuleCore>();
		if (OtherModuleCore != null) // something that have no shipcore but have modulecore maybe it needs also
        {
			OtherModuleCore.SetVisibility (true);
        }
          
        // The radar is registered only once per object, so a single exit fully unregisters it.
        if (VOR.OnRadars.IndexOf(this) == -1)
        {
            VOR.OnRadars.Add(this);
            TrackedObjects.Add(VOR);
            if (DebugCore.Global.LogRadar) Debug.Log("Radar added to OnRadars list of VisibleOnRadar component", OtherCollider.gameObject);
        }
    }

    void OnDestroy()
    {
        ClearTrackedList();
    }

    void ClearTrackedList()
    {
        foreach (VisibleOnRadar O in TrackedObjects) // removing cleared objects from radar detectlist
        {
            // Tracked objects may already be destroyed, so null entries are skipped.
            if (O != null) O.OnRadars.Remove(this);
        }
        TrackedObjects.Clear();
    }
}
