/*
 * Collects every Unity log message through Application.logMessageReceived into a rolling list.
 * Each frame it shows or hides the window, and it redraws the text only while the window is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// In-game log view: shown while Active, or after an error when ShowIfError.
public class DebugLogMonitor : MonoBehaviour
{
	public static DebugLogMonitor Global;

	public bool ShowIfError;
	public bool Active;
	public GameObject Window;
	public Text LogText;
	public int MaxLines = 30;

	List<string> Lines = new List<string>();
	bool ErrorLogged;

	void Awake()
	{
		Global = this;
		Application.logMessageReceived += OnLogMessage;
	}

	void OnDestroy()
	{
		// Unsubscribing stops the static event from holding on to this destroyed component.
		Application.logMessageReceived -= OnLogMessage;
	}

	void OnLogMessage(string Message, string StackTrace, LogType Type)
	{
		bool Error = Type == LogType.Error || Type == LogType.Exception || Type == LogType.Assert;
		// Once an error is seen the flag stays set, so ShowIfError keeps the window up from then
		// on.
		ErrorLogged |= Error;
		Lines.Add(Error ? Utility.PaintText(Message, Color.red) : Message);
		// Drops the oldest line, which holds the list at MaxLines.
		if (Lines.Count > MaxLines)
		{
			Lines.RemoveAt(0);
		}
	}

	void Update()
	{
		bool Show = Active || (ShowIfError && ErrorLogged);
		Window.SetActive(Show);
		if (Show)
		{
			LogText.text = string.Join("\n", Lines.ToArray());
		}
	}
}
