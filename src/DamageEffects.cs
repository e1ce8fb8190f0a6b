/*
 * Debug key controls for a fire effect: G starts the particle system and its sound, and H stops
 * both.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DamageEffects : MonoBehaviour {
    public ParticleSystem Fire;


    void Update()
    {
        if (Input.GetKeyDown(KeyCode.G))
        {
            StartFire();
        }
        if (Input.GetKeyDown(KeyCode.H))
        {
            Fire.Stop();
            // The AudioSource is looked up on the Fire particle object itself.
            Fire.GetComponent<AudioSource>().Stop();
        }
    }
    void StartFire()
    {
        Fire.Play();
        Fire.GetComponent<AudioSource>().Play();
    }
}
