/*
 * Copies the connected planet's values into UI text every frame, showing "--" for fields that do
 * not apply to a star. TogglePolarGrid is a UI hook that switches that planet's polar grid on or
 * off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PlanetGUI : MonoBehaviour 
{
	public Planet ConnectedPlanet;
	public Text Type;
	public Text PlanetRadius;
	public Text AtmosphereRadius;
	public Text InfluenceRadius;
	public Text Mass;
	public Text OrbitalPeriod;
	public Text OrbitalPhase;
    public Text OrbitHeight;

	void Update () 
	{
		PlanetRadius.text = ConnectedPlanet.Radius.ToString();
		// Example: a mass of 123456 shows as 12.346.
		Mass.text = Math.Round( ( ConnectedPlanet.Mass / 10000f), 3).ToString();

        if(!ConnectedPlanet.isStar)
        { 
        AtmosphereRadius.text = ConnectedPlanet.AtmosphereRadius.ToString();
		InfluenceRadius.text = ConnectedPlanet.GravityRadius.ToString();
            // The distance from the world origin, rounded, stands in as orbit height.
            // OrbitalPeriod is written only for stars.
            OrbitHeight.text = Mathf.Round(ConnectedPlanet.transform.position.magnitude).ToString();
        }
        else
        {
            AtmosphereRadius.text = "--";
            InfluenceRadius.text = "--";
            OrbitalPeriod.text = "--";
            OrbitHeight.text = "--";
        }
	}

    public void TogglePolarGrid()
    {
        Debug.Log("Toggle polar grid");
        ConnectedPlanet.DisplayPolarGrid();
    }
}
