/*
 * Keeps a UI list with one ShipsListItem per entry in ShipSwitcher.Global.AllCommandModules,
 * rebuilding it from scratch whenever the two counts differ; only the count is compared. Each item
 * refreshes its module's name every frame and forwards its buttons to the module or to the
 * selection manager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShipsListGUI : MonoBehaviour
{
    public List<ShipsListItem> InstantiatedList;

    public ShipsListItem ShipsListItemPrefab;

    public Transform ListRoot;

	// Update is called once per frame
	void Update () {
		if(ShipSwitcher.Global.AllCommandModules.Count != InstantiatedList.Count)
        {
            Regenerate();
        }
	}

    public void Regenerate()
    {
        Debug.Log("Regenerate ships list");

        //Remove old 
        foreach (ShipsListItem s in InstantiatedList)
            if (s != null)
                Destroy(s.gameObject);

        InstantiatedList = new List<ShipsListItem>();

        for (int i = 0; i < ShipSwitcher.Global.AllCommandModules.Count; i++)
        {
            // Items are parented under ListRoot on creation, so the layout under that transform
            // orders them in module order.
            ShipsListItem newItem = Instantiate<ShipsListItem>(ShipsListItemPrefab, ListRoot);
            newItem.ConnectedCommandModule = ShipSwitcher.Global.AllCommandModules[i];

            InstantiatedList.Add(newItem);
        }
    }
}

public class ShipsListItem : MonoBehaviour
{
    public Text TextName;

    public CommandModule ConnectedCommandModule;

    // Use this for initialization
    void Start () {
        Update();
	}
	
	// Update is called once per frame
	void Update () {
        // Refreshed every frame so a renamed module shows its new name.
        TextName.text = ConnectedCommandModule.Name;
    }

    public void TakeControl()
    {
        ConnectedCommandModule.TakeControl();
    }

    public void SelectMoule()
    {
        SelectionManager.Global.SelectObject(ConnectedCommandModule.transform);
    }
}
