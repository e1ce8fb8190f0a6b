/*
 * Each physics step, casts rays along the edges of a Segments-sided polygon whose corners are
 * Utility.RadianToVector points at evenly spaced angles in local space. It reports whether any
 * edge crosses a collider in layerMask. OnDrawGizmos draws the same polygon.
 */
using UnityEngine;

public class CircleRaycaster : MonoBehaviour
{
	public bool HitSomething=false;
    public GameObject HitObject;
    public int Segments;
    public LayerMask layerMask;

	void FixedUpdate ()
    {
        HitSomething=false;
        float Delta=((Mathf.PI * 2) / Segments);
        
        for (int i = 0; i < Segments; i++)
        {
            Vector3 localP1 = Utility.RadianToVector(Delta * i);
            Vector3 localP2 = Utility.RadianToVector(Delta * (i + 1));
            
            Vector3 P1 = transform.TransformPoint(localP1);
            Vector3 P2 = transform.TransformPoint(localP2);

            Vector3 Dir = P2 - P1;

            RaycastHit hit;
            // The ray length equals the edge length, so only hits on the edge itself count; when
            // several edges hit, HitObject keeps the collider from the last one.
            bool hitSomething = Physics.Raycast(P1, Dir, out hit, Dir.magnitude,layerMask.value);
			if (hitSomething)
			{
                HitSomething = true;
                HitObject = hit.collider.gameObject;
			}
        }
		
	}
    void OnDrawGizmos()
    {
        float Delta = ((Mathf.PI * 2) / Segments);

        for (int i = 0; i < Segments; i++)
        {
            Vector3 localP1 = Utility.RadianToVector(Delta * i);
            Vector3 localP2 = Utility.RadianToVector(Delta * (i + 1));

            Gizmos.color=new Color(0.5f, 1, 0);

            Gizmos.DrawLine(transform.TransformPoint(localP1), transform.TransformPoint(localP2));
        }
    }
        
}
