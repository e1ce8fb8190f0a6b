using UnityEngine;

/// <summary>
/// Spawns welding sparks at random points on the local X/Z plane within plus or minus Size, every
/// Rate seconds.
/// </summary>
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
        Timer -= Time.deltaTime;
        if (Timer <= 0f)
        {
            // The timer resets to Rate rather than carrying over the overshoot, so at most one
            // effect spawns per frame.
            Timer = Rate;
            SpawnEffect();
        }
    }
    private void SpawnEffect()
    {
        ParticleSystem _prefab = null;
        if (!OrangeEffect)
        {
            _prefab = (ParticleSystem)Instantiate(WeldingPrefabBlue);
        }
        else
        {
            _prefab = (ParticleSystem)Instantiate(WeldingPrefabOrange);
        }
        _prefab.transform.parent = transform;
        float _x = Random.Range(-Size.x, Size.x);
        float _y = Random.Range(-Size.y, Size.y);
        _prefab.transform.localPosition = new Vector3(_x, 0f, _y);
        // The integer overload of Random.Range gives 0 to 359 whole degrees.
        _prefab.transform.localEulerAngles = new Vector3(0f, Random.Range(0, 360), 0f);
        float _genDuration = Random.Range(MinDuration, MaxDuration);
        // Each spark lives a random time between MinDuration and MaxDuration before it is
        // destroyed.
        Destroy(_prefab.gameObject, _genDuration);
    }
}
