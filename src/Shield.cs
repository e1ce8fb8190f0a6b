/*
 * Turns the shield collider on while Active and spawns an impact effect for each collision it
 * receives.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    public bool Active;
    public bool ShieldUp;
    public float PowerConsumption = 1;

    public Storage ConnectedPowerStorage;

    public Transform ShieldCollider;
    public Transform ImpactEffectPrefab;

    private void Update ()
    {
        // The collider is only turned on here, never off.
        if (Active)
        {
            ShieldCollider.gameObject.SetActive (true);
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // The effect is centred on the collider's parent, reset to identity, then turned to face
        // the object that hit it.
        Transform Ob = Instantiate(ImpactEffectPrefab);
        Ob.parent = ShieldCollider.parent;
        Ob.localEulerAngles = Vector3.zero;
        Ob.localPosition = Vector3.zero;
        Ob.localScale = Vector3.one;
        
        Ob.LookAt(collision.transform.position);
        // The tint equals the impact speed; a hit at 12 units per second gives Tint 12.
        Ob.GetComponent<ShieldEffect>().Tint = collision.relativeVelocity.magnitude;
    }
}
