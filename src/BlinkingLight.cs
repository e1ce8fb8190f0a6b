/*
 * Sets _Phase on this renderer's own material instance once, in Awake, so each light can carry a
 * different phase.
 */
using UnityEngine;

public class BlinkingLight : MonoBehaviour {
    public float MaxSize = 10;
    public float Phase = 0;
    public float Interval = 0;
    public float Duration = 0;
    bool Active = false;
    public MeshRenderer meshRenderer;
	// Use this for initialization
	void Awake () {
        GetComponent<MeshRenderer>().material.SetFloat("_Phase", Phase);	
	}
}
