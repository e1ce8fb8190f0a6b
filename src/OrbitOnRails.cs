/*
 * Moves a kinematic rigidbody along a circle around CenterPlanet, adding the centre's NewPos when
 * the centre also has this component. Start places the body, FixedUpdate advances Phase each step,
 * SetOrbitRadius derives the angular speed, and Save and Load round-trip Phase and radius.
 */
using UnityEngine;

public class OrbitOnRails : MonoBehaviour
{
    public float Phase;
    public float PhasePerSecond;
    public float Period;
    public float OrbitRadius;

    public Planet CenterPlanet;
    public OrbitOnRails CenterPlanetOrbitOnRails;
    public Vector3 NewPos;
    
    public Rigidbody rigidbody;

    // Start is called before the first frame update
    public void Start()
    {
        rigidbody = GetComponent<Rigidbody>();
        rigidbody.isKinematic = true;
        CenterPlanetOrbitOnRails = CenterPlanet.GetComponent<OrbitOnRails>();
        Vector3 WorldGalaxyCenter = Vector3.zero;
        if (CenterPlanetOrbitOnRails != null)
        {
            WorldGalaxyCenter = CenterPlanetOrbitOnRails.NewPos;
        }

        NewPos = WorldGalaxyCenter + Utility.RadianToVector3(Phase) * OrbitRadius;
        transform.position = NewPos;
    }

    void FixedUpdate()
    {
        Phase -= (PhasePerSecond * Time.deltaTime);
        NewPos = Utility.RadianToVector3(Phase) * OrbitRadius;
        Vector3 WorldGalaxyCenter = Vector3.zero;
        if (CenterPlanetOrbitOnRails != null)
        {
            WorldGalaxyCenter = CenterPlanetOrbitOnRails.NewPos;
        }
        rigidbody.MovePosition(WorldGalaxyCenter + NewPos);
    }

    public void SetOrbitRadius(float NewOrbitRadius){
        OrbitRadius = NewOrbitRadius;
        // One full turn per orbital period, so a period of 10 seconds gives about 0.63 radians per
        // second.
        Period = Utility.GetOrbitalPeriod(OrbitRadius, CenterPlanet.Mass);
        PhasePerSecond = 2 * Mathf.PI / Period;
    }

    public object Save()
    {
        object[] Data = new object[2];
        Data[0] = Phase;
        Data[1] = OrbitRadius;
        return Data;
    }

    public void Load(object Data)
    {
        // Expects the array built by Save, with Phase first and radius second, and recomputes the
        // speed through SetOrbitRadius.
        object[] Objarray = (object[])Data;
        Phase = (float)Objarray[0];
        SetOrbitRadius((float)Objarray[1]);
    }

}
