/*
 * Tooltip for the module in ConnectedModule, which other code sets. While it is set, the panel
 * follows the cursor, is clamped on screen, and is refilled every frame with the module's name,
 * description, price, reputation requirement, tip lines, build points and required resources.
 * RegenerateValueLines is separate: it rebuilds the name/value rows from the module's info lists
 * when called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ModuleInfoPanel : MonoBehaviour
{
	public static ModuleInfoPanel Global;
	public ModuleCore ConnectedModule;
	[Header("GUI")]
	public Transform Root;

	public Text PartName;
	public Text Description;
	public Text Tip;
	public Text BuildTime;

	public Text[] ResourceName;
	public Text[] ResourceAmount;

	public Text Price;

	public GameObject RequiredLevelRoot;
	public Text RequiredLevelValue;

	[Header("Module info")]
	public Transform ValueLinesHolder;
	public ValueLine ValueLinePrefab;
	public List<ValueLine> ValueLines;

	void Awake ()
	{
		Global = this;
	}

	void Update ()
	{
		// Unity's bool conversion is false for null or destroyed objects, so either case hides the
		// panel.
		Root.gameObject.SetActive(ConnectedModule);

		if(ConnectedModule != null)
		{
			// The cursor offset is applied first; the first Dragable under Root then clamps its
			// window so the tooltip shifts inward near screen edges.
			Root.position = Input.mousePosition + new Vector3(20,-20,0);
			if(Root.GetComponentInChildren<Dragable>() != null)
			{
				Root.GetComponentInChildren<Dragable>().ClampInScreen();
			}

			ConnectedModule.UpdateNameLocalization();
			PartName.text = LocalizationCore.GetTextByID(ConnectedModule.NameTextID);
			Description.text = ConnectedModule.Description;
			Price.text = ConnectedModule.Price+" "+LocalizationCore.GetTextByID(581);//$

			bool open = false;
			// The requirement row shows only when the threshold exceeds current reputation outside
			// sandbox mode, e.g. reputation 7.6 and threshold 10 show "8 / 10".
			if(ConnectedModule.LevelThreshold > GameManager.Global.Reputation && !GameManager.Global.SandboxMode)
			{
				open = true;
			}
			RequiredLevelRoot.SetActive(open);
			RequiredLevelValue.text = Mathf.Round(GameManager.Global.Reputation)+" / "+ConnectedModule.LevelThreshold;

			// Each '#'-separated part gets a leading newline, so "a#b" becomes "\na\nb", starting
			// with an empty line.
			string[] TipParts = ConnectedModule.Tip.Split('#');
			string FullTip = string.Empty;
			foreach (var part in TipParts)
			{
				FullTip += "\n"+part;
			}
			Tip.text = FullTip;

			BuildTime.text = ConnectedModule.MaxBuildPoints.ToString();

			// All name rows are hidden first and one is re-enabled per required resource; the
			// module may need no more resources than there are rows.
			foreach (var item in ResourceName)
			{
				item.gameObject.SetActive(false);
			}
			int ResCount = ConnectedModule.RequiredResources.Length;
			for (int i = 0; i < ResCount; i++)
			{
				int ResourceID = ConnectedModule.RequiredResources[i].ID;
				float ResourceAmountCount = ConnectedModule.RequiredResources[i].Amount;

				ResourceName[i].gameObject.SetActive(true);
				ResourceName[i].text = ResourcesList.Global.AllResources[ResourceID].Name;
				ResourceAmount[i].text = ResourceAmountCount.ToString();
				ResourceName[i].color = ResourcesList.Global.AllResources[ResourceID].color;
				ResourceAmount[i].color = ResourcesList.Global.AllResources[ResourceID].color;
			}
		}
	}

	public void RegenerateValueLines()
	{
		// Refreshes InfoName and InfoValue before reading them; ConnectedModule must be set.
		ConnectedModule.UpdateModuleInfo();

		foreach (var item in ValueLines)
		{
			Destroy(item.gameObject);
		}
		ValueLines = new List<ValueLine>();
		// InfoValue is read at the same indexes, so it needs at least as many entries as InfoName.
		for (int i=0,l=ConnectedModule.InfoName.Count;i<l;i++)
		{
			ValueLine line = Instantiate(ValueLinePrefab);
			line.transform.SetParent(ValueLinesHolder,false);
			line.TextLeft.text = ConnectedModule.InfoName[i];
			line.TextRight.text = ConnectedModule.InfoValue[i];
			ValueLines.Add(line);
		}
	}
}
