/*
 * Holds debug switches that other code reads, such as LogRadar in GameUtility.SetMeshRenderers,
 * plus two static helpers that print fixed warning and error messages.
 */
using UnityEngine;

public class DebugCore : MonoBehaviour
{
    public static DebugCore Global;

    public UnityEngine.UI.Text DebugInfoText;

    float CounterFromStart;
    public float TimeToNextTimeUpdate;

    [Header("Debug Log settings")]
    public bool LogShipEditor;
    public bool LogRadar;
    public bool LogSaveLoad;
    public bool LogFaction;

    public int OverrideShipIDForQuest = -1;

    public static void DebugLogErrorOnlyForServer()
    {
        Debug.LogWarning("Only server can do this");
    }

    public static void DebugLogErrorCantBeNull()
    {
        Debug.LogError("Argument can't be null");
    }

    void Awake()
    {
        Global = this;
    }

    public void Update()
    {

    }

}
