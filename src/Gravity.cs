using UnityEngine;

// In orbital mode pulls the body toward the planet whose gravity radius holds it (G folded into Planet.Mass)
public class Gravity : MonoBehaviour
{
	public Planet InPlanetSoI;

	public void UpdateInPlanetSoI ()
	{
		InPlanetSoI = OrbitTrajectory.GetNearestPlanet(transform.position);
	}

	void FixedUpdate ()
	{
		if (!GameManager.Global.OrbitalMechanics) return;
		UpdateInPlanetSoI();
		Rigidbody RB = GetComponent<Rigidbody>();
		if (InPlanetSoI == null || RB == null || RB.isKinematic) return;
		Vector3 ToPlanet = InPlanetSoI.transform.position - transform.position;
		ToPlanet.y = 0;
		float Distance = ToPlanet.magnitude;
		if (Distance < 0.01f) return;
		RB.AddForce(ToPlanet / Distance * (InPlanetSoI.Mass / (Distance * Distance)), ForceMode.Acceleration);
		// A planet's body also keeps to the planet's frame: the star's pull that carries the planet on its orbit
		Planet Star = StarSystem.Global.Planets[0];
		if (InPlanetSoI == Star) return;
		Vector3 ToStar = Star.transform.position - InPlanetSoI.transform.position;
		ToStar.y = 0;
		RB.AddForce(ToStar.normalized * (Star.Mass / ToStar.sqrMagnitude), ForceMode.Acceleration);
	}
}
