/*
 * Label placed on screen at a world Position through the main camera. It destroys itself at a
 * physics step unless SetText was called since the previous step.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointLabel : MonoBehaviour
{
	private bool Active = false;
	public Vector3 Position;
	public Text TextLabel;

	public void Update()
	{
		transform.position = Camera.main.WorldToScreenPoint(Position);
	}

	void FixedUpdate()
	{
		if(!Active)
		{
			Destroy(gameObject);
			return;
		}
		// Clearing the flag means each physics step needs a fresh SetText call to keep the label
		// alive.
		Active = false;
	}

	public void SetText(string text)
	{
		TextLabel.text = text;
		Active = true;
	}
}
