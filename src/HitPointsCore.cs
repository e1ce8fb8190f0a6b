/*
 * A singleton holding what the hit-point display shares: the bar and debris prefabs, a holder
 * transform and the shield colour range. Global is set only once Awake has run.
 */
using UnityEngine;

public class HitPointsCore : MonoBehaviour
{
	public static HitPointsCore Global;
	public HPBar HPBarPrefab;
	public Debris DebrisPrefab;
	public Transform Holder;
	public Color MinColorForShield;
	public Color MaxColorForShield;

	void Awake ()
	{
		Global = this;
	}
}
