/*
 * Labels one star-system sector on screen. Its name is fixed once in Start, while its position,
 * owner faction and protection level are refreshed every frame from StarSystem and FactionManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SectorGUI : MonoBehaviour 
{
    public int AssignedSectorID;

    public Text SectorName;
    public Text OwnerName;
    public Text ProtectionLevel;

	void Start ()
    {
        string SectorLiteral = "A";
        int LocalSectorID = AssignedSectorID;

        // IDs from 16 up move into series B; ID 3 shows "4-A" and ID 18 shows "3-B".
        if (LocalSectorID >= 16)
        {
            LocalSectorID -= 16;
            SectorLiteral = "B";
        }

        SectorName.text = (LocalSectorID + 1) + "-" + SectorLiteral;
	}


    void Update () 
    {
        Vector3 SectorCenterPos = StarSystem.Global.Sectors[AssignedSectorID].CenterPos;

        // Simply move with sector
        transform.position = GameUtility.WorldToScreenPoint(SectorCenterPos);


        int OwnerFactionID =
            StarSystem.Global.Sectors[AssignedSectorID].OwnedByFaction;

        OwnerName.text = FactionManager.Global.Factions[OwnerFactionID].Name;
        OwnerName.color = FactionManager.Global.Factions[OwnerFactionID].color;

        ProtectionLevel.text =
            StarSystem.Global.Sectors[AssignedSectorID].ProtectionLevel.ToString();
    }
}
