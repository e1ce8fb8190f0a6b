/*
 * Marks a hinge's second part; destroying it tears down the owning hinge's joint and links.
 */
using UnityEngine;

public class HingeTip : MonoBehaviour
{
    public Hinge BelongsTo;

    private void OnDestroy ()
    {
        if (BelongsTo != null)
        {
            BelongsTo.OnDestroy();
        }
    }
}
