/*
 * Control panel for the selected Storage: after ConnectToSelected(typeof(Storage)), the base
 * class's ConnectedTo is cast to Storage and the panel writes name, mass, volumes and a fill bar
 * each frame. Widgets that depend on whether the storage holds power are toggled only when the
 * connected storage changes. The eject button acts on the last storage connected, which stays
 * stored even after ConnectedTo becomes null.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoragePanel : ControlPanel
{
    private Storage ConnectedStoragePrev;
    private Storage ConnectedStorage;

    public Text Name;

    public Text CurrentValue;
    public Text MaxValue;

    public GameObject MassLabel;
    public Text Mass;
    
    public RectTransform Bar;

    public GameObject EjectButton;

    public Text TextMaxPowerFlow;
    public Text TextMaxPowerFlowValue;

    // Update is called once per frame
    void Update()
    {
        ConnectToSelected(typeof(Storage));

        if (ConnectedTo != null)
        {
            ConnectedStorage = (Storage)ConnectedTo;

            // Comparing with the previous storage limits the widget toggling to selection changes.
            if(ConnectedStoragePrev != ConnectedStorage)
            {
                ConnectedStoragePrev = ConnectedStorage;

                // Power storages hide eject and mass widgets and show the power flow line instead.
                bool Power = ConnectedStorage.ForContentType == ContentTypes.Power;
                EjectButton.SetActive(!Power);
                MassLabel.SetActive(!Power);
                Mass.gameObject.SetActive(!Power);

                TextMaxPowerFlow.gameObject.SetActive(Power);
            }

            if (ConnectedStorage.ForContentType == ContentTypes.Power)
                TextMaxPowerFlowValue.text = ConnectedStorage.MaxPowerFlow + " " + LocalizationCore.GetTextByID(757);

            // ContentID -1 marks an empty storage; any other value indexes
            // ResourcesList.Global.AllResources.
            if (ConnectedStorage.ContentID == -1)
                Name.text = "Empty";
            else
                Name.text = ResourcesList.Global.AllResources[ConnectedStorage.ContentID].Name;

            // Mass is rounded to one decimal place before display.
            Mass.text = System.Math.Round(ConnectedStorage.ContentMass, 1).ToString();

            CurrentValue.text = ConnectedStorage.ContentVolume.ToString();
            MaxValue.text = ConnectedStorage.MaxVolume.ToString();

            // Horizontal fill is the ratio of content volume to max volume, leaving y and z at 1.
            Bar.localScale = new Vector3(ConnectedStorage.ContentVolume / ConnectedStorage.MaxVolume, 1, 1);
        }
    }

    public void OnEjectButtonClick()
    {
        if (ConnectedStorage != null)
            ConnectedStorage.Eject();
    }
}
