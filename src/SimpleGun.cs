/*
 * On left click, casts a ray from the main camera through the mouse up to 500 units. If it hits an
 * object with a Forcefield_Mobile, it reports a hit at that point.
 */
using UnityEngine;

public class SimpleGun : MonoBehaviour 
{
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            RaycastHit Hit = new RaycastHit();
            
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out Hit, 500))
            {
                Forcefield_Mobile ShieldComponent = Hit.transform.gameObject.GetComponent<Forcefield_Mobile>();

                if (ShieldComponent != null)
                {
                    // Drawn from -7 to 1, so about seven in eight hits pass a negative value.
                    float Damage = Random.Range(-7f, 1f);
                    ShieldComponent.OnHit(Hit.point, Damage, 1);
                }
            }
        }
    }
}
