/*
 * Draws a circle gizmo that follows a transform for as long as DisplayFor keeps being called. Each
 * call sets Display, and each Update clears it, so a frame with no call removes both this
 * component and its circle instance.
 */
using UnityEngine;

public class CircleDisplayer : MonoBehaviour {
	public Transform Circle;
	public float radius;
	public float color;
	public float width;
	public bool Display;

	void Update()
	{
		if(!Display)
		{
			Destroy(this);
			Destroy(Circle.gameObject);
		}
		Display = false;

		// The circle copies the target's position and rotation, then is turned 90 degrees about
		// its X axis relative to that orientation.
		Circle.position = this.transform.position;
		Circle.rotation = transform.rotation;
		Circle.Rotate (90f,0,0);
	}

	void OnDestroy()
	{
		if(Circle != null)
		{
			Destroy(Circle.gameObject);
		}
	}

	public static void DisplayFor(Transform target, Color color, float SizeX, float SizeY)
	{

		CircleDisplayer cd = target.GetComponent<CircleDisplayer>();
		if(cd == null)
		{
			cd = target.gameObject.AddComponent<CircleDisplayer>();
		}
		if(cd.Circle == null)
		{
			cd.Circle = GameObject.Instantiate(IngameGizmosCore.Global.Circle);
		}
		cd.Display = true;

		cd.Circle.GetComponent<LineRenderer>().materials[0].SetColor ("_Color", color);

		cd.Circle.localScale = new Vector3(SizeX,SizeY,1);
	}
}
