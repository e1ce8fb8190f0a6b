/*
 * Lets a UI window be dragged by the pointer while keeping it entirely on screen. PointerDown
 * stores the cursor offset, and Drag, which must come after it, reuses that offset. ClampInScreen
 * applies the same bounds to wherever the window already is.
 */
using UnityEngine;

public class Dragable : MonoBehaviour
{
	// Use it to redirect movement to another window
	public Transform WindowRoot;
	private Vector3 ClickPos;

	/// <summary>
	/// With no WindowRoot assigned, the object drags itself.
	/// </summary>
	void Awake()
	{
		if(WindowRoot == null)
		{
			WindowRoot = transform;
		}
	}

	public void PointerDown()
	{
		if(WindowRoot != null)
		{
			// Storing the offset keeps the grabbed point under the cursor instead of snapping the
			// pivot to it.
			ClickPos = WindowRoot.position - Input.mousePosition;
		}
	}

	public void Drag()
	{
		if(WindowRoot != null)
		{
			Vector3 newPos = Input.mousePosition + ClickPos;
			RectTransform rect = WindowRoot.GetComponent<RectTransform>();

			// Splits the size around the pivot, e.g. width 200 with pivot 0.5 gives 100 each side,
			// so x is clamped to [100, Screen.width - 100]; sizeDelta is used and scale is
			// ignored.
			float SizeX_left = rect.sizeDelta.x * rect.pivot.x;
			float SizeX_right = rect.sizeDelta.x - SizeX_left;

			float SizeY_bottom = rect.sizeDelta.y * rect.pivot.y;
			float SizeY_top = rect.sizeDelta.y - SizeY_bottom;

			newPos.x = Mathf.Clamp(newPos.x, SizeX_left, Screen.width - SizeX_right);
			newPos.y = Mathf.Clamp(newPos.y, SizeY_bottom, Screen.height - SizeY_top);

			WindowRoot.position = newPos;
		}
	}

	public void ClampInScreen()
	{
		if(WindowRoot != null)
		{
			// Same bounds as Drag, applied to the current position, for windows that were moved by
			// other code.
			Vector3 newPos = WindowRoot.position;
			RectTransform rect = WindowRoot.GetComponent<RectTransform>();

			float SizeX_left = rect.sizeDelta.x * rect.pivot.x;
			float SizeX_right = rect.sizeDelta.x - SizeX_left;

			float SizeY_bottom = rect.sizeDelta.y * rect.pivot.y;
			float SizeY_top = rect.sizeDelta.y - SizeY_bottom;

			newPos.x = Mathf.Clamp(newPos.x, SizeX_left, Screen.width - SizeX_right);
			newPos.y = Mathf.Clamp(newPos.y, SizeY_bottom, Screen.height - SizeY_top);

			WindowRoot.position = newPos;
		}
	}
}
