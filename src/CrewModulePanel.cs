/*
 * A screen panel that follows a crew module's position and holds one CrewSlot icon per module
 * slot; it destroys itself once the module is gone.
 */
using UnityEngine;

public class CrewModulePanel : MonoBehaviour
{
    public CrewModule ConnectedCrewModule;
    public Transform IconsGroup;

    // Use this for initialization
    void Start()
    {
        // Update runs first, so the panel sits over the module before its icons are created.
        Update();
        Generate();
    }

    // Update is called once per frame
    void Update()
    {
        if (ConnectedCrewModule == null)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = GameUtility.WorldToScreenPoint(ConnectedCrewModule.transform.position);
    }

    void Generate()
    {
        for (int i = 0; i < ConnectedCrewModule.Slots.Length; i++)
        {
            CrewSlot Icon = Instantiate(CrewCore.Global.CrewSlotPrefab);
            Icon.transform.SetParent(IconsGroup, false);
            Icon.Index = i;
            Icon.ConnectedCrewModulePanel = this;
        }
    }
}
