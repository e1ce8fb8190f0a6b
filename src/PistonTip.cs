/*
 * Tells the owning piston to remove its joint and links when this tip is destroyed.
 */
using UnityEngine;

public class PistonTip : MonoBehaviour {

    public Piston BelongsTo;

    private void OnDestroy()
    {
        if (BelongsTo != null)
        {
        	BelongsTo.OnDestroy ();
        }
    }
}
