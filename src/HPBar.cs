/*
 * Draws a screen-space health bar for one shield generator or hit-points component. UpdateHP
 * recomputes the fill and colour and restarts the timer. LateUpdate then keeps the bar above the
 * target and destroys it once the target is gone or time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

// Screen bar over a damaged module or shield; stays shown for ShowTime seconds after the last UpdateHP
public class HPBar : MonoBehaviour
{
	public ShieldGenerator ConnectedShieldGenerator;
	public HitPoints ConnectedHitPoints;
	public Color ColorMin = Color.red;
	public Color ColorMax = Color.green;
	public Transform Bar;
	public Image BarImage;
	public float ShowTime = 3;
	public float Factor;
	float Timer;
	bool Shown;

	public void UpdateHP ()
	{
		// A connected shield takes precedence over hit points, and its factor is current HP over
		// maximum HP.
		if (ConnectedShieldGenerator != null) Factor = ConnectedShieldGenerator.CurrentHP / ConnectedShieldGenerator.MaximumHP;
		else if (ConnectedHitPoints != null) Factor = ConnectedHitPoints.Factor;
		// Clamped to 0..1. A factor of 0.5 gives half width and the colour halfway from ColorMin
		// to ColorMax.
		Factor = Mathf.Clamp01(Factor);
		if (Bar != null) Bar.localScale = new Vector3(Factor, 1, 1);
		if (BarImage != null) BarImage.color = Color.Lerp(ColorMin, ColorMax, Factor);
		Timer = ShowTime;
		Shown = true;
	}

	void LateUpdate ()
	{
		if (!Shown) return;
		Component Target = ConnectedShieldGenerator != null ? (Component)ConnectedShieldGenerator : ConnectedHitPoints;
		Timer -= Time.deltaTime;
		if (Target == null || Timer <= 0)
		{
			Destroy(gameObject);
			return;
		}
		// Placed 30 units above the target's screen point.
		transform.position = GameUtility.WorldToScreenPoint(Target.transform.position) + new Vector3(0, 30, 0);
	}
}
