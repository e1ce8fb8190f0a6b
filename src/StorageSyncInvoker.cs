/*
 * Makes a storage sync its content on each network tick for two seconds after the last ResetTimer,
 * then removes this component.
 */
using UnityEngine;

public class StorageSyncInvoker : MonoBehaviour
{
    public Storage storage;
    private float Timer;

    // Update is called once per frame
    void Update()
    {
        // The timer starts at zero, so without a ResetTimer call first, the component destroys
        // itself on its first Update.
        Timer -= Time.deltaTime;
        if (Timer <= 0)
        {
            Destroy(this);
            return;
        }
        if (NetworkTick.Global.TickNow)
        {
            storage.SyncContent();
        }
    }
    public void ResetTimer()
    {
        Timer = 2.0f;
    }
}
