/*
 * A control panel that ties a radius slider to the selected warp drive and shows the drive's total
 * power. When a different drive is connected, the slider first takes that drive's radius. After
 * that, the slider sets the radius while the drive is idle and is locked to the drive's radius
 * while it charges.
 */
using UnityEngine;
using UnityEngine.UI;

public class WarpDriveCP : ControlPanel
{
    WarpDrive warpDrive;
    WarpDrive warpDrivePrev;
    public Text PowerConsumtion;
    public Text CurrentRadius;
    public Text NewRadiusText;
    public Text NewConsumptionText;
    public Slider RadiusSlider;
    public GameObject Active;
    public GameObject Inactive;
    public GameObject Charging;
    public RectTransform ChargeBar;

    void Update () 
    {
        ConnectToSelected(typeof(WarpDrive));
        if (ConnectedTo != null)
        {
            warpDrive = (WarpDrive)ConnectedTo;
            // The range comes first, so a new drive's radius is not clamped to the previous drive's.
            RadiusSlider.minValue = warpDrive.MinRadius;
            RadiusSlider.maxValue = warpDrive.MaxRadius;
            if (warpDrivePrev != warpDrive) 
            { 
                warpDrivePrev = warpDrive;
                RadiusSlider.value = warpDrive.Radius;
            }
            if (warpDrive.Charging == false)
            {
                warpDrive.Radius = RadiusSlider.value;
            }
            else
            {
                RadiusSlider.value = warpDrive.Radius;
            }
            // Shows the cost computed in the drive's most recent Update.
            PowerConsumtion.text = Mathf.Round(warpDrive.TotalPower).ToString();
        }
	}
}
