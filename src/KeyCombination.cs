/*
 * A key plus optional Ctrl, Shift and Alt, tested against Unity input and named for display.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class KeyCombination{
	public KeyCode keyCode;
	public bool Ctrl;
	public bool Shift;
	public bool Alt;

	public bool GetKeyDown()
	{
		return GetState (0);
	}
	public bool GetKey()
	{
		return GetState (1);
	}
	public bool GetKeyUp()
	{
		return GetState (2);
	}

	private bool GetState(int State){
		bool ret = true;
		// A required modifier matches on either the left or the right key. Modifiers that are not
		// required are not checked, so a plain S binding also fires with Ctrl held.
		if(Ctrl == true && Input.GetKey(KeyCode.LeftControl) == false && Input.GetKey(KeyCode.RightControl) == false){ret = false;}
		if(Shift == true && Input.GetKey(KeyCode.LeftShift) == false && Input.GetKey(KeyCode.RightShift) == false){ret = false;}
		if(Alt == true && Input.GetKey(KeyCode.LeftAlt) == false && Input.GetKey(KeyCode.RightAlt) == false){ret = false;}
		// States 0, 1 and 2 test the press, hold and release of the main key.
		if(State == 0 && Input.GetKeyDown(keyCode) == false)
		{ret = false;}
		if(State == 1 && Input.GetKey(keyCode) == false)
		{ret = false;}
		if(State == 2 && Input.GetKeyUp(keyCode) == false)
		{ret = false;}
		return ret;
	}

	/// <summary>
	/// Builds names such as "Ctrl+Shift+A"; an unbound key gives an empty string.
	/// </summary>
	public string GetName (){
		if(keyCode == KeyCode.None)
			return string.Empty;
		string ret = string.Empty;
		if(Ctrl){ret+= "Ctrl+";}
		if(Shift){ret+= "Shift+";}
		if(Alt){ret+= "Alt+";}
		ret += keyCode.ToString();
		return ret;
	}

	public void Clear()
	{
		Ctrl 					= false;
		Shift 					= false;
		Alt 					= false;
		keyCode 				= KeyCode.None;
	}
}
