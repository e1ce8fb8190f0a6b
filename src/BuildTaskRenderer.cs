/*
 * Draws an engineering bay's task queue as a chain: a marker at every task, a line from the bay to
 * the first task, then a line from each task to the next. The marker and line objects are rebuilt
 * whenever the task count changes, and the renderer destroys itself once its bay is gone.
 */
using UnityEngine;

public class BuildTaskRenderer : MonoBehaviour
{
    public EngineeringBay engineeringBay;
    int TaskCount;
    int PreviousTaskCount;
    public LineRenderer[] Lines;
    public LineRenderer LinePrefab;
    public Transform[] Points;
    public Transform PointPrefab;

    // Update is called once per frame
    void Update()
    {
        if (engineeringBay != null)
        {
            TaskCount = engineeringBay.Tasks.Count;
            if (PreviousTaskCount != TaskCount)
            {
                PreviousTaskCount = TaskCount;
                Regenerate();
            }

            for (int i = 0; i < TaskCount; i++)
            {
                Vector3 FromPosition = engineeringBay.Tasks[i].transform.position;
                Vector3 ToPosition = engineeringBay.transform.position;

                // Line i starts at task i-1, or at the bay itself for i = 0; with three tasks the
                // lines run bay to 0, 0 to 1 and 1 to 2.
                if (i - 1 >= 0)
                {
                    ToPosition = engineeringBay.Tasks[i - 1].transform.position;
                }

                Points[i].position = FromPosition;

                Lines[i].SetPosition(0, ToPosition);
                Lines[i].SetPosition(1, FromPosition);
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Destroys every existing marker and line, then creates exactly TaskCount of each as children
    /// of this object, so array index i always matches task i.
    /// </summary>
    void Regenerate()
    {
        foreach (Transform point in Points)
        {
            Destroy(point.gameObject);
        }

        foreach (LineRenderer line in Lines)
        {
            Destroy(line.gameObject);
        }

        Lines = new LineRenderer[TaskCount];
        Points = new Transform[TaskCount];

        for (int i = 0; i < TaskCount; i++)
        {
            Points[i] = Instantiate(PointPrefab);
            Points[i].parent = transform;

            Lines[i] = Instantiate(LinePrefab);
            Lines[i].transform.parent = transform;
        }
    }
}
