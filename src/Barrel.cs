/*
 * Moves a barrel back along local z when Recoil is called, then eases it back to rest over
 * RecoilTime seconds.
 */
using UnityEngine;

public class Barrel : MonoBehaviour {

    public float PositionFactor;
    public float RecoilDistance;
    public float RecoilTime = 0.5f;
    public Vector3 DefaultPos;
    public Vector3 RecoiledPosition;

	void Awake ()
    {
        DefaultPos = transform.localPosition;
        RecoiledPosition = DefaultPos;
        RecoiledPosition.z -= RecoilDistance;
	}

    void Update()
    {
        transform.localPosition = Vector3.Lerp(DefaultPos, RecoiledPosition, PositionFactor);
        // The factor falls linearly from 1, so RecoilTime 0.5 returns the barrel in half a second.
        if (PositionFactor > 0f) PositionFactor -= Time.deltaTime / RecoilTime; else PositionFactor = 0f;
    }

    public void Recoil()
    {
        PositionFactor = 1f;
    }
}
