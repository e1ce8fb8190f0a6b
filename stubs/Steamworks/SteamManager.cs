// Stand-in for Steamworks.NET's sample script SteamManager (global namespace): starts the Steam API once,
// keeps it running (callbacks each frame) and shuts it down. Created on first use, as the sample does.
using UnityEngine;
using Steamworks;

[DisallowMultipleComponent]
public class SteamManager : MonoBehaviour
{
    static SteamManager s_instance;
    bool m_bInitialized;

    protected static SteamManager Instance
    {
        get { return s_instance == null ? new GameObject("SteamManager").AddComponent<SteamManager>() : s_instance; }
    }

    public static bool Initialized { get { return Instance.m_bInitialized; } }

    protected virtual void Awake()
    {
        if (s_instance != null) { Destroy(gameObject); return; }
        s_instance = this;
        DontDestroyOnLoad(gameObject);
        m_bInitialized = SteamAPI.Init();
    }

    protected virtual void OnDestroy()
    {
        if (s_instance != this) return;
        s_instance = null;
        if (m_bInitialized) SteamAPI.Shutdown();
    }

    protected virtual void Update()
    {
        if (m_bInitialized) SteamAPI.RunCallbacks();
    }
}
