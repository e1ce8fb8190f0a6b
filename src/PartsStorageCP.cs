/*
 * Mirrors a PartsStorage as a row of PartIcons. Every frame it grows or shrinks the icon list to
 * match the storage and then refreshes each icon by index. It also fades the highlight alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

// Panel of an open PartsStorage: one PartIcon per stored part, highlighted while it is the drop target
public class PartsStorageCP : MonoBehaviour
{
	public PartsStorage ConnectedTo;
	public PartIcon PartIconPrefab;
	public Transform IconsHolder;
	public Image Highlight;
	public float HighlightIntensity;
	List<PartIcon> Icons = new List<PartIcon>();

	void Update ()
	{
		// A storage that was never assigned leaves the panel idle, while a destroyed one makes
		// Unity's == null true, so the panel closes itself.
		if (ReferenceEquals(ConnectedTo, null)) return;
		if (ConnectedTo == null)
		{
			Destroy(gameObject);
			return;
		}
		int Count = ConnectedTo.PartIDs.Count;
		while (Icons.Count > Count)
		{
			Destroy(Icons[Icons.Count - 1].gameObject);
			Icons.RemoveAt(Icons.Count - 1);
		}
		while (Icons.Count < Count)
		{
			PartIcon Icon = Instantiate(PartIconPrefab, IconsHolder != null ? IconsHolder : transform, false);
			Icon.ConnectedTo = this;
			Icons.Add(Icon);
		}
		for (int i = 0; i < Count; i++) Icons[i].Set(ConnectedTo.PartIDs[i], ConnectedTo.PartCounts[i]);

		if (Highlight != null)
		{
			Color C = Highlight.color;
			C.a = HighlightIntensity;
			Highlight.color = C;
		}
		// The alpha is applied before it decays at 4 per second, so an intensity of 1 fades out in
		// 0.25 s.
		HighlightIntensity = Mathf.MoveTowards(HighlightIntensity, 0, Time.unscaledDeltaTime * 4);
	}

	public void Close ()
	{
		ConnectedTo.ConnectedCP = null;
		Destroy(gameObject);
	}
}
