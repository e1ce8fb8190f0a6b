/*
 * Keeps a capped, timed list of messages and renders them into one Label as colour-tagged rich
 * text. MakeNotificationCallRPC sends a message to every peer, and each peer shows it only if its
 * own faction matches. Update counts entries down on unscaled time, so they expire even while the
 * game is paused.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
	public static NotificationManager Global;

	public Text Label;
	public Color color = Color.white; //Tint of the next notification
	public Color DefaultColor = Color.white;
	public int MaxShown = 6;
	public List<Notification> Shown;

	[System.Serializable]
	public class Notification
	{
		public string Title;
		public string Text;
		public Color color;
		public float TimeLeft;
		public GameObject Source;
	}

	void Awake()
	{
		Global = this;
	}

	// A new notification from the same source replaces that source's live one.
	public void MakeNotification(string Title, string Text, float Seconds = 5f, GameObject Source = null)
	{
		if (Source != null)
		{
			Shown.RemoveAll(n => n.Source == Source);
		}
		Notification New = new Notification();
		New.Title = Title;
		New.Text = Text;
		New.color = color;
		New.TimeLeft = Seconds;
		New.Source = Source;
		Shown.Add(New);
		// Same-source entries are removed first, so with MaxShown 6 a seventh distinct entry drops
		// the oldest one, at index 0.
		if (Shown.Count > MaxShown)
		{
			Shown.RemoveAt(0);
		}
		// The tint is one-shot: set color, then call, and the following message falls back to
		// DefaultColor.
		color = DefaultColor;
		UpdateLabel();
	}

	public void MakeNotificationCallRPC(string Title, string Text, int Seconds, int FactionID)
	{
		// Offline the message is handled locally; online the RPC also reaches this peer, which
		// then filters by faction.
		if (Network.peerType == NetworkPeerType.Disconnected)
		{
			MakeNotificationRPC(Title, Text, Seconds, FactionID);
		}
		else
		{
			GetComponent<NetworkView>().RPC("MakeNotificationRPC", RPCMode.All, Title, Text, Seconds, FactionID);
		}
	}

	[RPC]
	void MakeNotificationRPC(string Title, string Text, int Seconds, int FactionID)
	{
		if (GameManager.Global.MyFactionID == FactionID)
		{
			MakeNotification(Title, Text, Seconds);
		}
	}

	void Update()
	{
		// Walks backwards so that RemoveAt does not shift entries not yet visited.
		for (int i = Shown.Count - 1; i >= 0; i--)
		{
			Shown[i].TimeLeft -= Time.unscaledDeltaTime;
			if (Shown[i].TimeLeft <= 0)
			{
				Shown.RemoveAt(i);
			}
		}
		UpdateLabel();
	}

	void UpdateLabel()
	{
		string Result = string.Empty;
		foreach (Notification n in Shown)
		{
			// Title and text give a bold title over the text, a title alone gives just the bold
			// title, and no title gives the text alone.
			string Body = string.IsNullOrEmpty(n.Title) ? n.Text : string.IsNullOrEmpty(n.Text) ? "<b>" + n.Title + "</b>" : "<b>" + n.Title + "</b>\n" + n.Text;
			Result += (Result == string.Empty ? "" : "\n\n") + Utility.PaintText(Body, n.color);
		}
		Label.text = Result;
		Label.enabled = Shown.Count > 0;
	}
}
