/*
 * Handles dragging part icons between parts storages and opening storage panels. Each frame it
 * reads the GUI element under the cursor from GuiRaycaster and the scene object from
 * SelectionManager. A left click on an icon starts a drag with a clone that follows the cursor. A
 * left click over another storage in the same system transfers parts, and a right click cancels
 * the drag. Separately, right-clicking a storage that is the player's, neutral, or on the active
 * ship opens or closes its PartsStorageCP panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class ControlPanelRenderer : MonoBehaviour {

	public ProductionWindow ProductionWindowClass;
	public PartsStorageCP PartsStorageCpPrefab;
	public Transform CanvasGameUI;

	[Header ("Icon Manipulator")]
	public PartIcon HoveredIcon;
	public PartIcon DraggedIcon;
	public PartIcon DraggedIconClone;
	public PartsStorage HoveredStorage;
	public PartsStorageCP HoveredStoragePanel;

	void Update () 
	{
		if (DraggedIcon == null){ReleaseDrag();} //Завершаем перенос если перетаскиваемая деталь была удалена
		
		// Hover is tracked only while nothing is being dragged, so a new drag cannot start during
		// one.
		if (GuiRaycaster.CursorOn != null && DraggedIcon == null)
		{
			HoveredIcon = GuiRaycaster.CursorOn.GetComponent<PartIcon>();
		}
		else
		{
			HoveredIcon = null;	
		}

		//Обновляем информацию об иконке детали для панели в верхнем левом углу экрана
		if (DraggedIcon == null)
		{
			PartInfoPanelInventory.Global.partIcon = HoveredIcon;
		}
		else
		{
			PartInfoPanelInventory.Global.partIcon = null;
		}



		//Завершение переноса детали
		if (DraggedIcon && Input.GetMouseButtonDown(0) && HoveredStorage != null)
		{
			PartsStorage FromStorage = DraggedIcon.ConnectedTo.ConnectedTo;

			// By default the whole stack is moved. Shift limits it to 1, Ctrl to 10 and Alt to
			// 100, and a later key overrides an earlier one. The result is capped at the stack
			// size. Example: a stack of 37 moves 10 with Ctrl; with Alt, 100 is capped to 37.
			int PartTransferCount = (int)DraggedIcon.PartCount;
			int PartTransferCountMax = PartTransferCount;

			if (UserInputs.GetShifts()){PartTransferCountMax = 1;}
			if (Input.GetKey(KeyCode.LeftControl)){PartTransferCountMax = 10;}
			if (Input.GetKey(KeyCode.LeftAlt)){PartTransferCountMax = 100;}

			if (PartTransferCountMax > PartTransferCount){PartTransferCountMax = PartTransferCount;}
			FromStorage.TransferTo(HoveredStorage, DraggedIcon.PartID, PartTransferCountMax);

			// The drag ends only when the whole stack was sent; after a partial transfer the drag
			// continues, so further clicks move more.
			if (PartTransferCountMax == PartTransferCount)
			{
				ReleaseDrag();
			}
			


		}

		//Отмена переноса детали нажатием ПКМ
		if (DraggedIcon && Input.GetMouseButtonDown(1))
		{
			ReleaseDrag();
		}

		//Начало переноса детали
		if (HoveredIcon && Input.GetMouseButtonDown(0))
		{
			// HoveredIcon was set to null at the top of the frame if a drag was active, so this
			// cannot restart a drag in the same frame as a drop.
			DraggedIcon = HoveredIcon;
			DraggedIconClone = Instantiate(DraggedIcon);
			DraggedIconClone.transform.SetParent(CanvasGameUI, false);
			// The clone is forced to a fixed 64x64 size regardless of the source icon's size.
			DraggedIconClone.GetComponent<RectTransform>().sizeDelta = new Vector2(64,64);
		}

		//Обработка переноса в процессе
		if (DraggedIcon)
		{
			//Перемещаем перетаскиваемый объект к курсору
			DraggedIconClone.transform.position = Input.mousePosition + new Vector3(20, - 84, 0);
			
			//Проверка во что мы прицелились
			HoveredStorage = null;
			
			// The drop target is first taken from the hovered world object. A storage panel under
			// the cursor then takes priority over it.
			if (SelectionManager.HoverOn != null)
			{
				HoveredStorage = SelectionManager.HoverOn.GetComponentInChildren<PartsStorage>();
			}
		
			HoveredStoragePanel = null;
			
			if (GuiRaycaster.CursorOn != null)
			{
				HoveredStoragePanel = GuiRaycaster.CursorOn.GetComponentInParent<PartsStorageCP>();
			}
			
			if (HoveredStoragePanel != null)
			{
				HoveredStorage = HoveredStoragePanel.ConnectedTo;
			}
			
			// The source storage and storages outside the source's system
			// (Storage.isBelongToOneSystem) are rejected as targets.
			if (HoveredStorage == DraggedIcon.ConnectedTo.ConnectedTo)
			{
				HoveredStorage = null;
			}
			
			if (HoveredStorage != null && !Storage.isBelongToOneSystem(DraggedIcon.ConnectedTo.ConnectedTo.transform, HoveredStorage.transform))
			{
				HoveredStorage = null;
			}
			
			if (HoveredStorage != null && HoveredStorage.ConnectedCP != null)
			{
				// Highlights the target's open panel so the user sees where the parts will go.
				HoveredStorage.ConnectedCP.HighlightIntensity = 1;
			}
		}

		//При нажатии ПКМ на хранилище, показываем его интерфейс 
		if (SelectionManager.HoverOn != null)
		{
			PartsStorage FoundStorage = SelectionManager.HoverOn.GetComponentInChildren<PartsStorage>();
			if (FoundStorage != null)
			{
				// Ownership and faction are read from the ModuleCore on the storage's parent
				// object.
				bool IsMine = FoundStorage.transform.parent.GetComponent<ModuleCore>().isMine;
				bool IsNeutral = FoundStorage.transform.parent.GetComponent<ModuleCore>().Faction == ModuleCore.ModuleFaction.Neutral;

				bool IsOnMyShip = Storage.isBelongToOneSystem(ShipSwitcher.Global.ActiveShipCore.transform, FoundStorage.transform);
				
				if (IsMine || IsNeutral || IsOnMyShip)
				{
					// Shows the localised hover hint with text ID 168 while the storage is
					// accessible.
					OnHoverInfoDisplayer.Global.SetText(LocalizationCore.GetTextByID(168));
					
					if (Input.GetMouseButtonDown(1))
					{
						// A right click toggles the panel. It closes an existing one, or spawns a
						// new one that is linked in both directions to the storage, so the next
						// right click finds it through ConnectedCP.
						if (FoundStorage.ConnectedCP != null)
						{
							FoundStorage.ConnectedCP.Close();
						}
						else
						{
							PartsStorageCP SpawnedStorageCP = Instantiate(PartsStorageCpPrefab);
							SpawnedStorageCP.transform.SetParent(CanvasGameUI, false);
							SpawnedStorageCP.transform.position = Input.mousePosition + new Vector3(20, 20, 0);
							SpawnedStorageCP.ConnectedTo = FoundStorage;
							FoundStorage.ConnectedCP = SpawnedStorageCP;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Can be called when nothing is dragged; the null check skips destroying a clone that does not
	/// exist.
	/// </summary>
	void ReleaseDrag()
	{
		DraggedIcon = null;
		if (DraggedIconClone != null)
		{
			Destroy(DraggedIconClone.gameObject);
			DraggedIconClone = null;
		}
	}

}
