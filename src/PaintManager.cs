/*
 * Paints a module: SetColor sends the module's ObjectID and colour channels to every peer, and
 * each peer tints all MeshRenderers under that module.
 */
using UnityEngine;

public class PaintManager : MonoBehaviour
{
	public static PaintManager Global;

	public Color PickedColor = Color.white;

	void Awake()
	{
		Global = this;
	}

	public void SetColor(Color NewColor, ModuleCore Module)
	{
		GetComponent<NetworkView>().RPC("SetColorRPC", RPCMode.All, Module.GetComponent<ObjectID>().ID, NewColor.r, NewColor.g, NewColor.b, NewColor.a);
	}

	[RPC]
	void SetColorRPC(int ModuleID, float R, float G, float B, float A)
	{
		ObjectID Module = NetworkUtility.FindObjectWithID(ModuleID);
		// A module that is not found on this peer is silently skipped.
		if (Module == null)
		{
			return;
		}
		foreach (MeshRenderer Renderer in Module.GetComponentsInChildren<MeshRenderer>())
		{
			Renderer.material.color = new Color(R, G, B, A);
		}
	}
}
