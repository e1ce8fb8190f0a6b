/*
 * Spawns short-lived welding spark particle effects at random points around this object on a fixed
 * interval, using the orange prefab when OrangeEffect is set and the blue one otherwise.
 */
using UnityEngine;

public class BuildEffect : MonoBehaviour
{
    public EngineeringBay BelongsTo;
    public ParticleSystem WeldingPrefabBlue;
    public ParticleSystem WeldingPrefabOrange;
    public bool OrangeEffect;
    public Vector2 Size;
    public float Rate;
    public float MinDuration;
    public float MaxDuration;
    public float Timer;


    private void Update()
    {
        // Timer counts down each frame and is reset to Rate when it reaches zero, so one effect
        // spawns every Rate seconds; a Rate of zero or less spawns one every frame.
        Timer -= Time.deltaTime;
        if (Timer <= 0f)
        {
            Timer = Rate;
            SpawnEffect();
        }
    }
    private void SpawnEffect()
    {
        ParticleSystem Sparks = null;
        if (!OrangeEffect)
        {
            Sparks = Instantiate(WeldingPrefabBlue);
        }
        else
        {
            Sparks = Instantiate(WeldingPrefabOrange);
        }
        Sparks.transform.parent = transform;
        // Each offset is uniform within plus or minus Size.x on local X and plus or minus Size.y
        // on local Z, with no height offset.
        Sparks.transform.localPosition = new Vector3(Random.Range(-Size.x, Size.x), 0f, Random.Range(-Size.y, Size.y));
        Sparks.transform.localEulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
        Destroy(Sparks.gameObject, Random.Range(MinDuration, MaxDuration));
    }
}
