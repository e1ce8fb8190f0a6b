/*
 * Sets the static MobilePlatform flag in Awake on Android or iOS, or when forced; nothing here
 * sets it back to false.
 */
using UnityEngine;

public class RunningPlatform : MonoBehaviour {
	
	public static bool MobilePlatform 			= false;

	public bool ForceMobilePlatform				= false;


	void Awake(){
		RuntimePlatform platform = Application.platform;
		if(platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer)
			MobilePlatform = true;
		
		if(ForceMobilePlatform)
			MobilePlatform = true;
	}
}
