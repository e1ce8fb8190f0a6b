/*
 * Drives a shield shader's hit ripples. Up to six hits are kept in a ring buffer of Vector4 values
 * in the shield mesh's local space, with strength in w, and are written to shader properties
 * _Pos_0 to _Pos_5. Hits come from collision contacts or from direct OnHit calls, and at most one
 * is accepted per ReactSpeed seconds. Update advances that timer and fades each stored strength
 * toward zero, pushing the values to the material.
 */
using UnityEngine;

[AddComponentMenu("Forge3D/Force Field/Force Field")]
public class Forcefield_Mobile : MonoBehaviour {
	private Material mat;
	private MeshFilter mesh;

	private int[] shaderPropsID;
	private Vector4[] shaderProps;
	private int curProp = 0;
	private int interpolators = 6;

	private float curTime = 0;

	public GameObject shield;

	[Header("Collision events:")]
	public bool CollisionEnter;

	[Header("Shield settings:")]
	public float DecaySpeed=2f;
	public float ReactSpeed=0.1f;

	public bool FixNonUniformScale=false;

	// Use this for initialization
	void Start () {
		// Renderer.material gives this renderer its own material instance, so the ripples affect
		// only this shield.
		mat = shield.GetComponent<Renderer>().material;
		mesh = shield.GetComponent<MeshFilter>();

		shaderPropsID = new int[interpolators];
		for (int i=0; i<interpolators; i++)
		{
			shaderPropsID[i] = Shader.PropertyToID("_Pos_"+i.ToString());
		}

		shaderProps = new Vector4[interpolators]; //world space
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
		if (CollisionEnter==true)
		foreach (var contact in collisionInfo.contacts)
		{
			OnHit(contact.point,1);
		}
	}

	/// <summary>
	/// Overload that drops the scale argument.
	/// </summary>
	public void OnHit(Vector3 hitPoint, float hitAlpha, float scale) { OnHit(hitPoint, hitAlpha); }
	public void OnHit(Vector3 hitPoint, float hitAlpha=1f)
	{
		// Hits are rate-limited, not queued: with ReactSpeed 0.1, a hit within 0.1 s of the last
		// accepted one is dropped.
		if (curTime>=ReactSpeed)
		{
			Vector4 UVhit = mesh.transform.InverseTransformPoint(hitPoint); //conversion to local space
			UVhit.w = Mathf.Clamp(hitAlpha,0,1); //store alpha strength in W component
			shaderProps[curProp] = UVhit;

			// Only when the world scale differs between axes is the local point multiplied by that
			// scale.
			if (FixNonUniformScale)
			if (!Mathf.Approximately(transform.lossyScale.x,transform.lossyScale.y) || 
				!Mathf.Approximately(transform.lossyScale.y,transform.lossyScale.z) ||
				!Mathf.Approximately(transform.lossyScale.y,transform.lossyScale.z))
			{
				shaderProps[curProp].x *= transform.lossyScale.x;
				shaderProps[curProp].y *= transform.lossyScale.y;
				shaderProps[curProp].z *= transform.lossyScale.z;
			}

			curTime=0;
			curProp++;
			// After slot 5, the next hit overwrites slot 0, which is the oldest.
			if (curProp==interpolators) curProp=0;
		}
	}

	void FadeMask()
	{
		for (var i=0;i<interpolators;i++)
			if (shaderProps[i].w>0)
			{
				// Lerping toward a slightly negative target makes w cross zero, and the clamp then
				// pins it at exactly 0; e.g. w 1, deltaTime 0.02, DecaySpeed 2 gives about 0.96.
				shaderProps[i].w = Mathf.Lerp(shaderProps[i].w,-0.0001f,Time.deltaTime*DecaySpeed);
				shaderProps[i].w = Mathf.Clamp(shaderProps[i].w,0,1);
				// The write happens after the clamp, so a slot is sent once at 0 and then skipped
				// until a new hit lands there.
				mat.SetVector(shaderPropsID[i],shaderProps[i]);
			}
	}

	// Update is called once per frame
	void Update () {
		curTime+=Time.deltaTime;
		FadeMask();
	}
}
