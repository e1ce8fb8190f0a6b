/*
 * Gives every graph the same vertical scale, AreaHeight divided by the larger MaxValue of the
 * first two graphs and capped at 0.5.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GraphRendererGUIController : MonoBehaviour
{
    public List<GraphRendererGUI> Graphs;
    public float AreaHeight;

    void Update()
    {
        float MaxYValue = Mathf.Max(Graphs[0].MaxValue, Graphs[1].MaxValue);
        float ScaleY = 0;
        // If neither maximum is positive, the scale stays 0 and every graph is drawn flat.
        if (MaxYValue > 0)
        {
            ScaleY = AreaHeight / MaxYValue;
        }
        if (ScaleY > 0.5f)
        {
            ScaleY = 0.5f;
        }

        foreach (GraphRendererGUI GUI in Graphs)
        {
            GUI.ScaleY = ScaleY;
        }
    }
}
