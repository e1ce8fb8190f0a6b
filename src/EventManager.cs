/*
 * Holds named events for one frame: SubmitEvent appends, GetEventState checks membership, and
 * LateUpdate clears everything.
 */
using UnityEngine;
using System.Collections.Generic;

public class EventManager : MonoBehaviour 
{
	public static EventManager Global;

	public List <string> Events;

	void Awake () 
	{
		Global = this;
	}

	void LateUpdate () 
	{
		Events.Clear();
	}

	public void SubmitEvent (string EventName) 
	{
		Events.Add (EventName);
	}

	public bool GetEventState (string EventName) 
	{
		if (Events.IndexOf (EventName) != -1) 
		{
			return true;
		}
		
		return false;
	}
}
