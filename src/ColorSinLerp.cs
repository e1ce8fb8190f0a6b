/*
 * Fades an Image between ColorA and ColorB on a cosine, using unscaled time so it keeps running
 * while time is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorSinLerp : MonoBehaviour {
    public float Speed;
    public Color ColorA;
    public Color ColorB;
    public Image image;
	void Update () {
        image.color = Color.Lerp(ColorA, ColorB, (Mathf.Cos(Time.unscaledTime * Speed) + 1) / 2);
	}
}
