/*
 * Draws a line graph from a list of values as a chain of UI line segments. Start makes
 * LinesCount-1 segments from a prefab. Each Update places segment i at point i and stretches and
 * turns it toward point i+1, scaled by ScaleX and ScaleY. AddValue slides the window by one value
 * and refreshes MaxValue, which a controller can read to set ScaleY.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphRendererGUI : MonoBehaviour
{
    public int LinesCount;

    public RectTransform LinePrefab;
    public RectTransform[] Lines;

    public List<float> Values;
    public Color LineColor;

    public float MaxValue;
    public float ScaleX = 1;
    public float ScaleY = 1;

    void Start ()
    {
        // Each segment joins two neighbouring points, so LinesCount points need LinesCount-1
        // segments.
        Lines = new RectTransform[(LinesCount - 1)];
        for (int i = 0; i < LinesCount - 1; i++)
        {
            RectTransform NewLine = Instantiate(LinePrefab);
            Lines[i] = NewLine;
            NewLine.SetParent(transform, false);
            NewLine.GetComponentInChildren<Image>().color = LineColor;
        }
    }
	
    void Update ()
    {
        // Values must hold at least LinesCount entries, because index i+1 reaches LinesCount-1.
        for (int i = 0; i < LinesCount - 1; i++)
        {
            Vector3 baseV = new Vector3(i * ScaleX, Values[i] * ScaleY, 0);
            Vector3 nextV = new Vector3((i + 1) * ScaleX, Values[i + 1] * ScaleY, 0);
            float Mag = Vector3.Distance(baseV, nextV);
            Lines[i].localPosition = baseV;
            // The segment is stretched along local z in proportion to the gap between the points:
            // points (0,0) and (3,4) at scale 1 give Mag 5 and a z scale of 0.05.
            Lines[i].localScale = new Vector3(1, 1, Mag / 100);
            Lines[i].LookAt(transform.position + nextV);
        }
    }

    public void AddValue(float NewValue)
    {
        // Adding one value and removing the oldest keeps the list length fixed, which the index
        // range in Update depends on.
        Values.Add(NewValue);
        Values.RemoveAt(0);
        MaxValue = Mathf.Max(Values.ToArray());
    }
}
