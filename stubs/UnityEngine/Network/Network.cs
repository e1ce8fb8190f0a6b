// Stand-in for the Unity engine (UnityEngine): the legacy one-process Network API. One process and no
// peers: InitializeServer makes this process the server, Connect fails on the next frame (no other game
// runs here), connections stay empty, Disconnect ends the session.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Tracks a single peer state (Disconnected, Server or Connecting) in static fields and reports
    /// changes by sending Unity's network messages to every GameObject that has a MonoBehaviour.
    /// HostUpdate must run each frame for a pending Connect to fail, and HostReset clears all of
    /// this state between tests.
    /// </summary>
    public enum RPCMode { Server = 0, Others = 1, All = 2, OthersBuffered = 5, AllBuffered = 6 }
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkDisconnection { LostConnection = 20, Disconnected = 19 }
    public enum NetworkStateSynchronization { Off = 0, ReliableDeltaCompressed = 1, Unreliable = 2 }
    public enum NetworkConnectionError
    {
        InternalDirectConnectFailed = -5, EmptyConnectTarget = -4, IncorrectParameters = -3,
        CreateSocketOrThreadFailure = -2, AlreadyConnectedToAnotherServer = -1, NoError = 0,
        ConnectionFailed = 15, AlreadyConnectedToServer = 16, TooManyConnectedPlayers = 18,
        RSAPublicKeyMismatch = 21, ConnectionBanned = 22, InvalidPassword = 23,
        NATTargetNotConnected = 69, NATTargetConnectionLost = 71, NATPunchthroughFailed = 73
    }

    public static partial class Network
    {
        static NetworkPeerType s_PeerType;
        static int s_Port;
        static int s_NextViewID = 1;
        static int s_ConnectFrame = -1;
        static readonly NetworkPlayer[] s_NoConnections = new NetworkPlayer[0];

        public static string incomingPassword = "";
        public static int maxConnections;
        public static float sendRate = 15f;

        public static NetworkPeerType peerType { get { return s_PeerType; } }
        public static bool isServer { get { return s_PeerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return s_PeerType == NetworkPeerType.Client; } }
        // This process's player: 0 as the server, -1 when not connected.
        public static NetworkPlayer player { get { return new NetworkPlayer(isServer ? 0 : -1); } }
        public static NetworkPlayer[] connections { get { return s_NoConnections; } }
        internal static int listenPort { get { return s_Port; } }

        /// <summary>
        /// useNat is ignored and no socket is opened on listenPort, whereas Unity binds the port
        /// and can use NAT punchthrough.
        /// </summary>
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (s_PeerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            maxConnections = connections;
            s_Port = listenPort;
            s_PeerType = NetworkPeerType.Server;
            SendToAll("OnServerInitialized", null);
            return NetworkConnectionError.NoError;
        }
        public static NetworkConnectionError InitializeServer(int connections, int listenPort)
        {
            return InitializeServer(connections, listenPort, false);
        }

        /// <summary>
        /// Empty here; in Unity this turns on encryption for later connections.
        /// </summary>
        public static void InitializeSecurity() { }

        // The attempt starts (peerType Connecting) and fails on the next frame: nobody listens here.
        public static NetworkConnectionError Connect(string IP, int remotePort, string password = "")
        {
            if (s_PeerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            s_PeerType = NetworkPeerType.Connecting;
            s_ConnectFrame = Time.frameCount;
            return NetworkConnectionError.NoError;
        }

        /// <summary>
        /// timeout is ignored; Unity uses it to wait for the disconnect notice to reach peers, and
        /// here there are none.
        /// </summary>
        public static void Disconnect(int timeout = 200)
        {
            NetworkPeerType was = s_PeerType;
            s_PeerType = NetworkPeerType.Disconnected;
            s_ConnectFrame = -1;
            // A server with no peers has no OnPlayerDisconnected to send; it gets OnDisconnectedFromServer itself.
            if (was == NetworkPeerType.Server || was == NetworkPeerType.Client)
                SendToAll("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which drops the connection to target; no connection
        /// exists.
        /// </summary>
        public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) { }

        public static NetworkViewID AllocateViewID() { return new NetworkViewID(s_NextViewID++, player.index); }

        public static int GetAveragePing(NetworkPlayer player) { return player == Network.player ? 0 : -1; }
        public static int GetLastPing(NetworkPlayer player) { return GetAveragePing(player); }

        public static void SetSendingEnabled(int group, bool enabled) { }
        public static void SetSendingEnabled(NetworkPlayer player, int group, bool enabled) { }
        public static void SetReceivingEnabled(NetworkPlayer player, int group, bool enabled) { }

        // Buffered RPCs have nobody to be replayed to.
        public static void RemoveRPCs(NetworkPlayer playerID) { }
        public static void RemoveRPCs(NetworkViewID viewID) { }
        public static void RemoveRPCsInGroup(int group) { }

        public static void Destroy(NetworkViewID viewID)
        {
            NetworkView view = NetworkView.Find(viewID);
            if (view != null) Object.Destroy(view.gameObject);
        }
        public static void Destroy(GameObject gameObject) { if (gameObject != null) Object.Destroy(gameObject); }

        // Called by EngineHost once per frame, before Update.
        public static void HostUpdate()
        {
            if (s_ConnectFrame >= 0 && Time.frameCount > s_ConnectFrame)
            {
                s_ConnectFrame = -1;
                s_PeerType = NetworkPeerType.Disconnected;
                SendToAll("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
            }
        }

        // Called by EngineHost.Reset between tests.
        public static void HostReset()
        {
            s_PeerType = NetworkPeerType.Disconnected;
            s_Port = 0;
            s_NextViewID = 1;
            s_ConnectFrame = -1;
            incomingPassword = "";
            maxConnections = 0;
            sendRate = 15f;
            NetworkView.HostReset();
        }

        // A network message goes to every MonoBehaviour, as Unity sends it.
        static void SendToAll(string message, object value)
        {
            HashSet<GameObject> seen = new HashSet<GameObject>();
            foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour>())
            {
                if (b == null || !seen.Add(b.gameObject)) continue;
                if (value == null) b.gameObject.SendMessage(message, SendMessageOptions.DontRequireReceiver);
                else b.gameObject.SendMessage(message, value, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
