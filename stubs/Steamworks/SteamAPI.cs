// Stand-in for the Steam client API as Steamworks.NET wraps it (namespace Steamworks): SteamAPI start-up,
// the settings of the one local user, and the Callback<T>/CallResult<T> dispatch. Steam is not rebuilt: the
// user is not logged on, and every call result reports failure on the next RunCallbacks.
using System;
using System.Collections.Generic;

namespace Steamworks
{
    public static class SteamAPI
    {
        static bool s_Initialized;
        static ulong s_NextCall = 1;
        static readonly Dictionary<ulong, object[]> s_Done = new Dictionary<ulong, object[]>();
        internal static readonly List<ICallResultStandIn> s_Waiting = new List<ICallResultStandIn>();
        static readonly List<Action> s_Later = new List<Action>();

        // The settings STEAM_PERSONA_NAME and STEAM_ID (environment), with plain defaults.
        internal static string PersonaName
        {
            get { string s = Environment.GetEnvironmentVariable("STEAM_PERSONA_NAME"); return string.IsNullOrEmpty(s) ? "Player" : s; }
        }
        internal static CSteamID UserID
        {
            get { ulong id; return new CSteamID(ulong.TryParse(Environment.GetEnvironmentVariable("STEAM_ID"), out id) ? id : 76561197960265729UL); }
        }
        internal const uint AppID = 480;
        // Remote-storage files land here, relative to the working directory.
        internal const string StorageFolder = "Saves/SteamCloud";

        public static bool Init() { s_Initialized = true; return true; }
        public static bool IsSteamRunning() { return s_Initialized; }
        public static bool RestartAppIfNecessary(AppId_t unOwnAppID) { return false; }
        public static void Shutdown() { s_Initialized = false; s_Done.Clear(); s_Waiting.Clear(); s_Later.Clear(); }

        public static void RunCallbacks()
        {
            Action[] later = s_Later.ToArray();
            s_Later.Clear();
            foreach (Action a in later) a();
            // Results that completed before this run go to their CallResults; unclaimed ones are dropped.
            List<ulong> done = new List<ulong>(s_Done.Keys);
            foreach (ICallResultStandIn r in s_Waiting.ToArray())
            {
                object[] result;
                if (done.Contains(r.Handle.m_SteamAPICall) && s_Done.TryGetValue(r.Handle.m_SteamAPICall, out result))
                {
                    s_Waiting.Remove(r);
                    r.Complete(result[0], (bool)result[1]);
                }
            }
            foreach (ulong h in done) s_Done.Remove(h);
        }

        internal static void Later(Action a) { s_Later.Add(a); }

        // Starts an asynchronous call whose result (a failure) is delivered on the next RunCallbacks.
        internal static SteamAPICall_t Complete(object result, bool ioFailure)
        {
            SteamAPICall_t h = new SteamAPICall_t(s_NextCall++);
            s_Done[h.m_SteamAPICall] = new object[] { result, ioFailure };
            return h;
        }
    }

    public static class GameServer
    {
        // A Steam game server is not rebuilt: it cannot start.
        public static bool Init(uint unIP, ushort usGamePort, ushort usQueryPort, EServerMode eServerMode, string pchVersionString) { return false; }
        public static void Shutdown() { }
        public static void RunCallbacks() { SteamAPI.RunCallbacks(); }
    }

    internal interface ICallResultStandIn
    {
        SteamAPICall_t Handle { get; }
        void Complete(object result, bool ioFailure);
    }

    public sealed class CallResult<T> : ICallResultStandIn, IDisposable where T : struct
    {
        public delegate void APIDispatchDelegate(T param, bool bIOFailure);
        APIDispatchDelegate m_Func;
        SteamAPICall_t m_hAPICall = SteamAPICall_t.Invalid;

        public CallResult(APIDispatchDelegate func = null) { m_Func = func; }
        public static CallResult<T> Create(APIDispatchDelegate func = null) { return new CallResult<T>(func); }
        public SteamAPICall_t Handle { get { return m_hAPICall; } }

        public void Set(SteamAPICall_t hAPICall, APIDispatchDelegate func = null)
        {
            if (func != null) m_Func = func;
            Cancel();
            m_hAPICall = hAPICall;
            if (hAPICall != SteamAPICall_t.Invalid) SteamAPI.s_Waiting.Add(this);
        }
        public bool IsActive() { return m_hAPICall != SteamAPICall_t.Invalid; }
        public void Cancel() { SteamAPI.s_Waiting.Remove(this); m_hAPICall = SteamAPICall_t.Invalid; }
        public void Dispose() { Cancel(); }

        void ICallResultStandIn.Complete(object result, bool ioFailure)
        {
            m_hAPICall = SteamAPICall_t.Invalid;
            if (m_Func != null) m_Func(result is T ? (T)result : default(T), ioFailure || !(result is T));
        }
    }

    // Registered callbacks; Steam sends none here (no overlay, no servers, no friends).
    public sealed class Callback<T> : IDisposable where T : struct
    {
        public delegate void DispatchDelegate(T param);
        DispatchDelegate m_Func;
        public Callback(DispatchDelegate func, bool bGameServer = false) { m_Func = func; }
        public static Callback<T> Create(DispatchDelegate func) { return new Callback<T>(func); }
        public static Callback<T> CreateGameServer(DispatchDelegate func) { return new Callback<T>(func, true); }
        public void Register(DispatchDelegate func) { m_Func = func; }
        public void Unregister() { m_Func = null; }
        public void Dispose() { Unregister(); }
    }
}
