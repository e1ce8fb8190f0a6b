/*
 * Draws an elbow connector between two UI nodes every frame from three stretched rectangles: a
 * horizontal run leaving NodeA, a vertical run at the horizontal midpoint, and a horizontal run
 * leaving NodeB turned 180 degrees.
 */
using UnityEngine;

public class NodeConnector : MonoBehaviour
{
    public RectTransform NodeA;
    public RectTransform NodeB;
    public RectTransform[] Lines; // 0 = H, 1 = V, 2 = H
    public float LinesWidth = 4.0f;

    // Update is called once per frame
    void Update()
    {
        UpdateLines();
    }

    private void UpdateLines()
    {
        // Distances are absolute, so sizes never go negative; the direction of each segment comes
        // only from its rotation.
        float horizontal_distance = Mathf.Abs(NodeA.position.x - NodeB.position.x);
        float vertical_distance = Mathf.Abs(NodeA.position.y - NodeB.position.y);
        Lines[0].position = NodeA.position;
        Lines[0].eulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
        // The extra half width fills the corner joint; nodes 200 apart with width 4 give a run of
        // 102.
        Lines[0].sizeDelta = new Vector3(horizontal_distance / 2.0f + (LinesWidth / 2.0f), LinesWidth);

        Lines[1].position = NodeA.position + new Vector3(horizontal_distance / 2.0f, 0.0f, 0.0f);
        // If NodeA is higher, the sign is 1 and -90 degrees turns the segment downward toward
        // NodeB.
        Lines[1].eulerAngles = new Vector3(0.0f, 0.0f, -90.0f * Mathf.Sign(NodeA.position.y - NodeB.position.y));
        Lines[1].sizeDelta = new Vector3(vertical_distance, LinesWidth);

        Lines[2].position = NodeB.position;
        Lines[2].eulerAngles = new Vector3(0.0f, 0.0f, 180.0f);
        Lines[2].sizeDelta = new Vector3(horizontal_distance / 2.0f + (LinesWidth / 2.0f), LinesWidth);

    }
}
