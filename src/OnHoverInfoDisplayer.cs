/*
 * Builds a cursor tooltip from lines that callers add during a frame. LateUpdate runs after every
 * Update, so it joins all the lines added that frame, appends Text, and moves the label next to
 * the mouse. It then clears everything, so callers must set their lines again every frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Cursor tooltip: lines set during a frame are shown together at its end, then cleared.
public class OnHoverInfoDisplayer : MonoBehaviour
{
	public static OnHoverInfoDisplayer Global;

	public Text Label;
	public Vector3 CursorOffset = new Vector3(16, -16, 0);
	public Color color = Color.white; //Colour of the following lines
	public Color DefaultColor = Color.white;
	public string Text = string.Empty; //Body text under the lines

	List<string> Lines = new List<string>();

	void Awake()
	{
		Global = this;
	}

	public void SetText(string Line)
	{
		// The colour is applied when the line is added, so a change to color affects only the
		// lines that come after it.
		Lines.Add(Utility.PaintText(Line, color));
	}

	void LateUpdate()
	{
		string Result = string.Join("\n", Lines.ToArray());
		if (!string.IsNullOrEmpty(Text))
		{
			Result += (Result == string.Empty ? "" : "\n") + Text;
		}
		Label.text = Result;
		Label.enabled = Result != string.Empty;
		Label.transform.position = Input.mousePosition + CursorOffset;

		Lines.Clear();
		Text = string.Empty;
		color = DefaultColor;
	}
}
