/*
 * Moves the camera around the origin on a path fixed by two random directions chosen at start. Its
 * distance swells and shrinks slowly, and it keeps looking at the origin.
 */
using UnityEngine;

public class SENBDLCameraAnimation : MonoBehaviour
{
    private Vector3 randomRotation;
    private Vector3 randomModRotation;

    void Start()
    {
        randomRotation = new Vector3( Random.Range(-1.0f,1.0f),
                                    Random.Range(-1.0f,1.0f),
                                    Random.Range(-1.0f,1.0f));
        randomRotation = Vector3.Normalize(randomRotation);
        randomModRotation = new Vector3( Random.Range(-1.0f,1.0f),
                                    Random.Range(-1.0f,1.0f),
                                    Random.Range(-1.0f,1.0f));
        randomModRotation = Vector3.Normalize(randomModRotation);
    }

    // Update is called once per frame
    void Update()
    {
        // Cos goes through one full cycle every 30 seconds. Its mapped value in 0..1 is cubed and
        // scaled, so the distance runs from 15 to 50 and lingers near 15.
        float distanceFromScene = 15+Mathf.Pow(Mathf.Cos(Time.time*Mathf.PI/15)*0.5f+0.5f,3)*35;

        // The Euler angles grow by 25 degrees per second along randomRotation, which turns the up
        // vector around the scene.
        Vector3 newPosition = Quaternion.Euler(randomRotation*Time.time*25) * (Vector3.up * distanceFromScene);
        transform.position = newPosition;

        transform.LookAt(Vector3.zero);
    }
}
