/*
 * Each frame, finds the resource icon and storage icon under the cursor through GuiRaycaster. A
 * left click on a resource in an owned or neutral storage starts a drag, which uses a floating
 * copy of the icon. Releasing over a storage either hands both storages to ResourceTransferPanel
 * (with shift held) or asks the server for a direct transfer. The drag lives in GrabbedStorageIcon
 * and DraggedResourceIcon, and StopDragPhase clears both.
 */
using UnityEngine;
using UnityEngine.UI;

public class DragAndDropRecources : MonoBehaviour
{
	public static DragAndDropRecources Global;
	[Header("Drag and Drop")]
	public ResourceIcon HoveredResourceIcon;
	public StorageIcon HoveredStorageIcon;
	public StorageIcon GrabbedStorageIcon;
	public ResourceIcon DraggedResourceIcon;

	[Header("Audio")]
	public AudioClip GrabAudio;
	public AudioClip DropAudio;

	void Awake()
	{
		Global = this;
	}

	void Update()
	{
	// Raycasting
		HoveredResourceIcon = null;
		// Both hover fields are cleared every frame, so they only describe what is under the
		// cursor right now.
		HoveredStorageIcon = null;
		if(GuiRaycaster.CursorOn)
		{
			HoveredResourceIcon = GuiRaycaster.CursorOn.GetComponent<ResourceIcon>();
			// GetComponentInParent lets a resource icon nested inside a storage icon resolve to
			// that storage.
			HoveredStorageIcon = GuiRaycaster.CursorOn.GetComponentInParent<StorageIcon>();
		}
		// highlight
		if(HoveredStorageIcon != null)
		{
			HoveredStorageIcon.Hovered = true;
		}
		// Permissions
		bool MineOrPublic = false;
		// Only grabbing checks this flag; dropping onto a storage is not gated by it.
		if(HoveredStorageIcon != null)
		{
			ModuleCore Module = HoveredStorageIcon.ConnectedStorage.GetComponent<ModuleCore>();
			MineOrPublic = Module.isMine || Module.Faction == ModuleCore.ModuleFaction.Neutral;
		}
	// Grab resource
		if(HoveredResourceIcon != null)
		{
			if(MineOrPublic)
			{
				// Information displayer
				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(158));// Transfer resource from module
				if(Input.GetMouseButtonDown(0))
				{
					GrabbedStorageIcon = HoveredStorageIcon;
					// The copy is parented to the hovered icon's root with worldPositionStays
					// false, so it sits outside the storage list while it follows the mouse.
					DraggedResourceIcon = Instantiate(HoveredResourceIcon);
					DraggedResourceIcon.transform.SetParent(HoveredResourceIcon.transform.root,false);

					AudioManager.Global.Play(GrabAudio,1);
				}
			}
			else
			{
				OnHoverInfoDisplayer.Global.SetText("This storage is not mine");
			}
		}
	// Drag phase
		// No dragged icon
		if(DraggedResourceIcon != null && GrabbedStorageIcon == null)
		{
			// A dragged copy with no grabbed storage is left over, so it is destroyed.
			StopDragPhase();
		}
		// With dragged icon
		if(GrabbedStorageIcon != null)
		{
			if(HoveredStorageIcon != null)
			{
				// Drop into
				if(Input.GetMouseButtonUp(0))
				{
					// Shifts? Set volume
					if(UserInputs.GetShifts())
					{
						// Setting both From and To is what makes ResourceTransferPanel show its
						// window on its next Update.
						ResourceTransferPanel.Global.From = GrabbedStorageIcon.ConnectedStorage;
						ResourceTransferPanel.Global.To = HoveredStorageIcon.ConnectedStorage;
						// Else straight transfer
					}else
					{
						Debug.Log("Resource icon dragged from one container to another");
						// Without shift, the transfer is requested at once, passing -1 as the
						// amount instead of a slider value.
						GrabbedStorageIcon.ConnectedStorage.RequestServerToTransferTo(HoveredStorageIcon.ConnectedStorage,-1);
					}
					// clear target
					HoveredStorageIcon = null;

					AudioManager.Global.Play(DropAudio,1);
				}
				// Information displayer
				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(161));// Ctrl for volume
				OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(162));// Alt for amount

			}
			if(DraggedResourceIcon != null)
			{
				// Keeps the copy offset 40 units right of and 40 below the cursor.
				DraggedResourceIcon.transform.position = Input.mousePosition + new Vector3(40,-40,0);
			}


			// Any release ends the drag. The drop above runs first in the same frame, so it still
			// sees GrabbedStorageIcon; a release over empty space only destroys the copy.
			if(Input.GetMouseButtonUp(0))
			{
				StopDragPhase();
			}
		}
	}

	/// <summary>
	/// Clears the grab and destroys the floating copy if one exists; with no copy, only the grab is
	/// cleared.
	/// </summary>
	void StopDragPhase()
	{
		GrabbedStorageIcon = null;
		if(DraggedResourceIcon)
		{
			Destroy(DraggedResourceIcon.gameObject);
			DraggedResourceIcon = null;
		}
	}
}
