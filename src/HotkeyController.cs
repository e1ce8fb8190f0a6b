/*
 * Runs a ship part's actions from key presses. Each Update checks every action's KeyCombination
 * when an outside caller has set Active and the module is built and locally owned, and runs a
 * matching action through a UnityEvent or SendMessage. Active and SkipOneFrame are cleared at the
 * end of every Update, so Active must be set again each frame to keep hotkeys live.
 */
using UnityEngine;
using UnityEngine.Events;

public class HotkeyController : MonoBehaviour {

	public bool Active;
	public bool SkipOneFrame;
	
	public ModuleCore moduleCore;

	public GameObject SendMessagesOn;

	[System.Serializable]
	public class Action{
		public string 		Function;

		public int 			NameID 	= -1;
		public int 			DescriptionID = -1;

		public string 		Name;
		public string 		Description;
		
		public KeyCombination	Hotkey;
		public bool				Repeating;
	}

	public Action[] Actions;
	public UnityEvent[] Events;

	public bool DebugMode;

	void Awake(){
		if(SendMessagesOn == null){
			SendMessagesOn = gameObject;
		}
		if(moduleCore == null){
			moduleCore = GetComponentInParent<ModuleCore>();
		}
	}

	void Update(){
		if(Active == true && SkipOneFrame == false && moduleCore.Built == true && moduleCore.isMine == true){
		if(DebugMode == true){
				Debug.Log("Hello?");
			}
			for(int i=0;i<Actions.Length;i++){
				if(Actions[i].NameID != -1)
				{
						Actions[i].Name = LocalizationCore.GetTextByID(Actions[i].NameID);
				}
				if(Actions[i].DescriptionID != -1)
				{
						Actions[i].Description = LocalizationCore.GetTextByID(Actions[i].DescriptionID);
				}
				// Non-repeating actions fire once on the press frame; repeating ones fire every
				// frame the key is held.
				if(Actions[i].Repeating == false){
					if(Actions[i].Hotkey.GetKeyDown())
					{
						CallFunctionWithIndex(i);
					}
				}else{
					if(Actions[i].Hotkey.GetKey())
					{
						CallFunctionWithIndex(i);	
					}
				}
			}
		}
		SkipOneFrame = false;
		Active = false;
	}

	public void CallFunctionWithIndex(int Index){
		// An empty Function name selects the UnityEvent at the same index, so Events needs an
		// entry for each such action. Otherwise the message goes to SendMessagesOn, with no error
		// if nothing receives it.
		if(Actions[Index].Function == string.Empty){
			Events[Index].Invoke();
			return;
		}
		SendMessagesOn.SendMessage(Actions[Index].Function,SendMessageOptions.DontRequireReceiver);
	}

	public object[] Save()
	{
		object[] Hotkeys = new object[2];
		Hotkeys[0] = Actions;
		return Hotkeys;
	}
	public void Load(object[] Data){
		// Only Hotkey is copied, and only for indices present in both arrays; names and functions
		// keep their current values.
		Action[] loadData = (Action[])Data[0];
		for(int i = 0;i<Actions.Length;i++)
		{
			if(i < loadData.Length)
			{
				Actions[i].Hotkey = loadData[i].Hotkey;
			}
		}
	}
}
