using UnityEngine;

public class BlinkingLightManager : MonoBehaviour {

    public BlinkingLight[] lights;
	
	// Update is called once per frame
	void Update () {
        foreach (BlinkingLight light in lights)
        {
        }

	}
}
