/*
 * Each physics step casts a ray two units ahead. On a hit it spawns an impact effect, damages
 * either a shield generator or the nearest HitPoints owner, pushes the struck body, and removes
 * the projectile. Running past Lifetime also removes it, and its effect fades over the last half
 * second. The server destroys the object at once, while a client hides RenderObjects and destroys
 * it one second later.
 */
using UnityEngine;

public class Projectile : MonoBehaviour {

    public float CurrentLifetime;
    public float Lifetime = 10f;
    float TravelPerFrame;
    public Rigidbody ImpactEffect;
    public float Damage = 1f;
    public Transform LaunchedFrom;
    public Renderer Effect;
    public int LaunchedByFaction;
    public float RecoilForce;
    /// <summary>
    /// Set by DoDestroy, so a projectile that lingers on a client stops raycasting and cannot hit
    /// twice.
    /// </summary>
    bool AlreadyHitSomething;
    public GameObject[] RenderObjects;

    void Update()
    {
        CurrentLifetime += Time.deltaTime;
        if (CurrentLifetime > Lifetime)
        {
            DoDestroy();
        }
        if (Effect != null)
        {
            float LifeLeft = Lifetime - CurrentLifetime;
            if (LifeLeft < 0.5f)
            {
                // Alpha equals the remaining life, so it fades from 0.5 to 0 as the projectile
                // expires.
                Effect.material.SetColor("_TintColor", new Color(0.5f, 0.5f, 0.5f, LifeLeft));
            }
        }
    }

    void FixedUpdate()
    {
        if (AlreadyHitSomething == true) return;
        // The reach is fixed at two units per step, regardless of speed.
        TravelPerFrame = 1f;
        RaycastHit Hit;
        bool IsRayHit = Physics.Raycast(transform.position, transform.forward, out Hit, TravelPerFrame * 2f, GameManager.Global.ProjectileLayerMask.value);
        if (IsRayHit == true)
        {
            Vector3 HitPoint = Hit.point;
            Rigidbody HitRoot = Hit.transform.root.GetComponent<Rigidbody>();
            Rigidbody hitEffectInst = Instantiate(ImpactEffect, HitPoint, Quaternion.identity);
            hitEffectInst.transform.LookAt(HitPoint + Hit.normal);
            // The impact effect moves along with the struck root body.
            hitEffectInst.velocity = HitRoot.velocity;

            if (Hit.collider.gameObject.layer == GameManager.Global.ShieldLayerID)
            {
                ShieldGenerator shieldGenerator = Hit.collider.gameObject.GetComponentInParent<ShieldGenerator>();

                // Bars are shown only for hits made by the local player's faction.
                if (LaunchedByFaction == GameManager.Global.MyFactionID) shieldGenerator.ShowBar = true;
                shieldGenerator.Impact(HitPoint, Damage);
            }
            else
            {
                HitPoints HP = Hit.collider.GetComponentInParent<HitPoints>();
                if (HP != null)
                {
                    if (LaunchedByFaction == GameManager.Global.MyFactionID) HP.ShowBar = true;
                    // The push acts along the projectile's heading at the hit point.
                    HitRoot.AddForceAtPosition(transform.forward * RecoilForce, Hit.point);
                    HP.TakingDamage(Damage, false, LaunchedByFaction);

                    if (Network.isClient)
                    {
                        HP.RequestPushSync();
                    }
                }
            }
            DoDestroy();
        }
    }


    void DoDestroy()
    {
        AlreadyHitSomething = true;
        if (Network.isServer) Destroy(gameObject);
        // On a client the object stays for one more second with its visuals hidden.
        if (Network.isClient) 
        {
            Destroy(gameObject, 1f);
            foreach (GameObject go in RenderObjects)
            {
                go.SetActive(false);
            }
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawLine(transform.position, transform.position + (transform.forward * TravelPerFrame));
    }
}
