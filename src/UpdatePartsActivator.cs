/*
 * Two frames after Awake, broadcasts UpdateParts to this object and its children once, then
 * removes itself.
 */
using UnityEngine;

public class UpdatePartsActivator : MonoBehaviour
{
    int StartFrame;
    void Awake()
    {
        StartFrame = Time.frameCount;
    }
    void Update()
    {
        int Difference = Time.frameCount - StartFrame;

        if (Difference >= 2)
        {
            BroadcastMessage("UpdateParts",SendMessageOptions.DontRequireReceiver);
            Destroy(this);
        }
    }
}
