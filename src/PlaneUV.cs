/*
 * On start, overwrites the four UVs of the shared mesh with the rectangle from A to B, which
 * changes every object using that mesh.
 */
using UnityEngine;

public class PlaneUV : MonoBehaviour
{
    public Vector2 A = new Vector2(0, 0);
    public Vector2 B = new Vector2(1, 1);

    void Start()
    {
        Vector2[] uvs = new Vector2[4];

        uvs[0] = A;
        uvs[1] = new Vector2(A.x, B.y);
        uvs[3] = B;
        uvs[2] = new Vector2(B.x, A.y);

        GetComponent<MeshFilter>().sharedMesh.uv = uvs;
    }
}
