/*
 * Flashes blinker groups 0 and 1, then groups 2 and 3 after 0.3 seconds, and repeats the cycle
 * every 5.3 seconds.
 */
using UnityEngine;
using System.Collections;

public class BlinkerController : MonoBehaviour 
{
	/// <summary>
	/// Must hold at least four entries, because indices 0 to 3 are used.
	/// </summary>
	public Blinker[] Groups;

	void Start () 
	{
		StartCoroutine(Flash());
	}

	IEnumerator Flash()
	{
		Groups[0].DoFlash();
		Groups[1].DoFlash();
		
		yield return new WaitForSeconds(0.3f);
		
		Groups[2].DoFlash();
		Groups[3].DoFlash();
		
		yield return new WaitForSeconds(5);
		
		StartCoroutine(Flash());
	}
}
