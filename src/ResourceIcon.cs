/*
 * Shows a resource's symbol and amount and tints its texts and images with that resource's colour
 * from ResourcesList. Update runs every frame and is also called from Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ResourceIcon : MonoBehaviour
{
	public int ResourceID;
	public float ResourceCount;
	[Header("GUI")]
	public Text Symbol;
	public Text Count;
	public Image TextureA;
	public Image TextureB;

	void Start()
	{
		Update();
	}

	public void Update()
	{
		Symbol.text = ResourcesList.Global.AllResources[ResourceID].Symbol;
		// Above 100, the amount is rounded to whole numbers (1234.56 shows 1235); above 1, to one
		// decimal (12.34 shows 12.3); otherwise it is shown raw. Math.Round rounds midpoints to
		// even.
		if(ResourceCount > 100)
		{
			Count.text = Math.Round(ResourceCount).ToString();
		}else
		if(ResourceCount > 1)
		{
			Count.text = Math.Round(ResourceCount,1).ToString();
		}else
		{
			Count.text = ResourceCount.ToString();
		}

		Color ItemColor = ResourcesList.Global.AllResources[ResourceID].color;
		Symbol.color = ItemColor;
		TextureA.color = ItemColor;
		TextureB.color = ItemColor;
	}
}
