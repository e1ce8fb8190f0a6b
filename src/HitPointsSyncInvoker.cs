/*
 * Calls SyncHPRPC on each network tick for two seconds after the last ResetTimer, then removes
 * itself. Without a reset it is removed on its first Update.
 */
using UnityEngine;

public class HitPointsSyncInvoker : MonoBehaviour {

	public HitPoints hitPoints;

	private float Timer = 0;

	void Update () {
	
		Timer -= Time.deltaTime;
		if(Timer <= 0)
		{
			Destroy(this);
			return;
		}

		if(NetworkTick.Global.TickNow){
				hitPoints.SyncHPRPC ();
		}
	}

	public void ResetTimer(){
		Timer = 2;
	}

}
