using UnityEngine;

public class PistonAnimator : MonoBehaviour {

	[Tooltip("Задать в ручную")]public Transform[] Segments;//Segments, that we should Move
	[Tooltip("Длина одного сегмента - Задать в ручную")]public float SegmentLength;//Segments Length
	[Tooltip("Насколько выдвинуть сегменты")]public float ExtendLength;//Extend Length
	public float MaxExtendLength;//MaxExtendLength

	void Start () {//Calculating Max length of extended segments
		// E.g. 3 segments of 0.5 give a 1.5 maximum.
		MaxExtendLength = Segments.Length * SegmentLength;
	}

	void Update () {
		ExtendLength = Mathf.Clamp (ExtendLength, 0, MaxExtendLength);//Clamp Receaved value
		for (int i = 0; i < Segments.Length; i++) {
			// Every segment gets the same local offset; nested segments then add up to the total
			// extension.
			Segments [i].localPosition = new Vector3(0, 0, ExtendLength / Segments.Length);//Move segments to relative position
		}
	}
}
