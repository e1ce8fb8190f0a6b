/*
 * Draws a two-point world-space line each frame and scrolls its texture on unscaled time.
 */
using UnityEngine;

// A straight line From -> To with a scrolling texture.
public class PointLineRenderer : MonoBehaviour
{
	public LineRenderer ConnectedLineRenderer;
	public Vector3 From;
	public Vector3 To;
	public float TextureScrollSpeed;

	void Awake()
	{
		// Falls back to a LineRenderer on the same object.
		if (ConnectedLineRenderer == null)
		{
			ConnectedLineRenderer = GetComponent<LineRenderer>();
		}
		ConnectedLineRenderer.useWorldSpace = true;
		ConnectedLineRenderer.SetVertexCount(2);
	}

	public void Update()
	{
		ConnectedLineRenderer.SetPosition(0, From);
		ConnectedLineRenderer.SetPosition(1, To);
		// The offset grows without bound, so the texture keeps moving at TextureScrollSpeed units
		// per second.
		ConnectedLineRenderer.material.SetTextureOffset("_MainTex", new Vector2(Time.unscaledTime * TextureScrollSpeed, 0));
	}
}
