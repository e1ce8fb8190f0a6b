/*
 * Shows this object's renderer for 0.1 seconds, then hides it again, each time DoFlash is called.
 */
using UnityEngine;
using System.Collections;

public class Blinker : MonoBehaviour 
{
	public void DoFlash()
	{
		StartCoroutine(Flash());
	}
	IEnumerator Flash()
	{
        GetComponent<Renderer>().enabled = true;
		yield return new WaitForSeconds(0.1f);
        GetComponent<Renderer>().enabled = false;
	}
}
