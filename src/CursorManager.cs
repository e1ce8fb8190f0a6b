using UnityEngine;


public class CursorManager : MonoBehaviour 
{
    public static CursorManager Global;

    public Texture2D[] Cursors;
    public Vector2 [] Offsets;


    // Current cursor type
    // 0 - default (normal)
    // 1 - attack (red)
    // 2 - pointer

    // 3 - alt move
    // 4 - alt rotate
    // 5 - alt attack
    public int CursorType = 0;

    public bool UseSystemCursor = false;


    void Awake()
    {
        Global = this;
    }

    /// <summary>
    /// Sets the cursor and then resets CursorType to 0. Scripts must set it every frame to keep a
    /// cursor. Cursors and Offsets share indices.
    /// </summary>
    void Update()
    {
        if (UseSystemCursor) return;

        Cursor.SetCursor(Cursors[CursorType], Offsets[CursorType],
                CursorMode.Auto);

        CursorType = 0; // reset
    }
}
