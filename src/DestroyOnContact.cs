/*
 * On any collision, clears Invulnerable on every HitPoints under the other object's root and deals
 * each one its full CurHP as damage.
 */
using UnityEngine;

public class DestroyOnContact : MonoBehaviour
{
    void OnCollisionEnter(Collision other)
    {
        HitPoints[] hitPoints = other.transform.root.GetComponentsInChildren<HitPoints>();

        foreach (HitPoints hitPoint in hitPoints) {
            hitPoint.Invulnerable = false;
            hitPoint.TakingDamage(hitPoint.CurHP, false, 0);
        }
    }
}
