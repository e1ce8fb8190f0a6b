/*
 * Four seconds after start, spawns ExplosionCount small explosions over random child modules, each
 * at a random delay of up to three seconds. Four seconds after that start, it spawns one large
 * explosion and destroys this object, so every small explosion fires first. Each explosion copies
 * this object's Rigidbody velocity and moves along with the wreck.
 */
using UnityEngine;

public class CinematicDistruction : MonoBehaviour
{
    public float ExplosionCount;
    private ModuleCore[] AllModules;
    public Rigidbody MiniExplosionPrefab;
    public Rigidbody LargeExplosionPrefab;

    void Start()
    {
        Invoke("Do", 4);
    }

    void Do() {
        AllModules = GetComponentsInChildren<ModuleCore>();

        for (int i = 0; i < ExplosionCount; i++) {
            Invoke("MiniExplode", Random.Range(0, 3f));
        }

        Invoke("Large", 4);
    }

    void MiniExplode() {
        int randomIndex = Random.Range(0, AllModules.Length);
        Rigidbody _new = Instantiate(MiniExplosionPrefab, AllModules[randomIndex].transform.position + new Vector3(0, 3, 0), Quaternion.identity);
        _new.velocity = GetComponent<Rigidbody>().velocity;
    }

    void Large() {
        Rigidbody _new = Instantiate(LargeExplosionPrefab, transform.position + new Vector3(0, 3, 0), Quaternion.identity);
        _new.velocity = GetComponent<Rigidbody>().velocity;

        Destroy(gameObject);
    }
}
