/*
 * Custom dropdown: Regenerate replaces the option objects under MenuList with one DropDownOption
 * per string, each holding its index. Picking an option calls SetState, which updates the label,
 * hides the list and sends EventName with the index to EventObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class DropDownButton : MonoBehaviour
{
	public int State = 0;
	public Text Label;
	public Transform MenuList;
	public DropDownOption OptionPrefab;

	public string[] Options;

	public GameObject EventObject;
	public string EventName;

	void Start()
	{
		Regenerate();
	}

	public void Regenerate()
	{
		foreach (Transform op in MenuList)
		{
			// Destroy is deferred to the end of the frame, so old and new options share MenuList
			// briefly.
			Destroy(op.gameObject);
		}
		for (int i = 0; i < Options.Length; i++)
		{
			DropDownOption op = Instantiate(OptionPrefab);
			op.transform.SetParent(MenuList,false);
			op.ConnectedButton = this;
			op.Index = i;
			op.NameLabel.text = Options[i];
		}
	}

	public void SetState(int NewState)
	{
		// An out-of-range index only logs; State, label and menu stay unchanged.
		if(NewState < 0 || NewState >= Options.Length)
		{
			Debug.LogError("ID is our of range: "+NewState+", but size is: "+Options.Length, gameObject);
			return;
		}
		State = NewState;
		Label.text = Options[State];
		MenuList.gameObject.SetActive(false);
		// Call event
		if(EventObject != null)
		{
			// SendMessage calls the method named EventName on any component of EventObject,
			// passing the chosen index.
			EventObject.SendMessage(EventName,State);
		}
	}

	public void SwitchMenuList()
	{
		MenuList.gameObject.SetActive(!MenuList.gameObject.activeSelf);
	}
}
