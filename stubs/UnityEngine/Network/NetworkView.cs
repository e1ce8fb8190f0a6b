// Stand-in for the Unity engine (UnityEngine): the legacy NetworkView and its value types (NetworkViewID,
// NetworkPlayer, NetworkMessageInfo, BitStream, the RPC attribute). An RPC reaches this process at once when
// its target includes it (All, AllBuffered, Server while server, this process's NetworkPlayer); Others and
// OthersBuffered reach nobody, there is nobody.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public sealed class RPCAttribute : Attribute { }

    public struct NetworkPlayer
    {
        internal int index;
        internal NetworkPlayer(int index) { this.index = index; }
        bool IsMe { get { return index >= 0 && index == Network.player.index; } }
        /// <summary>
        /// Only this process's own player gets values here: a fixed loopback address, the listen
        /// port and guid "0". Every other player gets empty strings and port 0. In Unity, each
        /// connected player reports its real address, port and GUID.
        /// </summary>
        public string ipAddress { get { return IsMe ? "127.0.0.1" : ""; } }
        public int port { get { return IsMe ? Network.listenPort : 0; } }
        public string guid { get { return IsMe ? "0" : ""; } }
        public string externalIP { get { return ipAddress; } }
        public int externalPort { get { return port; } }
        public override string ToString() { return index.ToString(); }
        public override bool Equals(object other) { return other is NetworkPlayer && ((NetworkPlayer)other).index == index; }
        public override int GetHashCode() { return index.GetHashCode(); }
        public static bool operator ==(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index == rhs.index; }
        public static bool operator !=(NetworkPlayer lhs, NetworkPlayer rhs) { return lhs.index != rhs.index; }
    }

    public struct NetworkViewID
    {
        internal int id;
        int ownerIndex;
        internal NetworkViewID(int id, int ownerIndex) { this.id = id; this.ownerIndex = ownerIndex; }
        public static NetworkViewID unassigned { get { return default(NetworkViewID); } }
        // Every view in this one process is this process's own.
        public bool isMine { get { return true; } }
        public NetworkPlayer owner { get { return new NetworkPlayer(ownerIndex); } }
        public override string ToString() { return id == 0 ? "SceneID: 0 Level Prefix: 0" : "AllocatedID: " + id; }
        public override bool Equals(object other) { return other is NetworkViewID && ((NetworkViewID)other).id == id; }
        public override int GetHashCode() { return id; }
        public static bool operator ==(NetworkViewID lhs, NetworkViewID rhs) { return lhs.id == rhs.id; }
        public static bool operator !=(NetworkViewID lhs, NetworkViewID rhs) { return lhs.id != rhs.id; }
    }

    public struct NetworkMessageInfo
    {
        double m_TimeStamp;
        NetworkPlayer m_Sender;
        NetworkView m_View;
        internal NetworkMessageInfo(double timestamp, NetworkPlayer sender, NetworkView view) { m_TimeStamp = timestamp; m_Sender = sender; m_View = view; }
        public double timestamp { get { return m_TimeStamp; } }
        public NetworkPlayer sender { get { return m_Sender; } }
        public NetworkView networkView { get { return m_View; } }
    }

    // The stream of OnSerializeNetworkView: values are written in order and read back in the same order.
    public class BitStream
    {
        readonly List<object> m_Data = new List<object>();
        int m_Read;
        bool m_Writing = true;
        public bool isWriting { get { return m_Writing; } }
        public bool isReading { get { return !m_Writing; } }
        internal void StartReading() { m_Writing = false; m_Read = 0; }
        void Pass<T>(ref T value)
        {
            if (m_Writing) m_Data.Add(value);
            else if (m_Read < m_Data.Count) value = (T)m_Data[m_Read++];
        }
        public void Serialize(ref bool value) { Pass(ref value); }
        public void Serialize(ref char value) { Pass(ref value); }
        public void Serialize(ref short value) { Pass(ref value); }
        public void Serialize(ref int value) { Pass(ref value); }
        public void Serialize(ref float value) { Pass(ref value); }
        public void Serialize(ref float value, float maxDelta) { Pass(ref value); }
        public void Serialize(ref Vector3 value) { Pass(ref value); }
        public void Serialize(ref Vector3 value, float maxDelta) { Pass(ref value); }
        public void Serialize(ref Quaternion value) { Pass(ref value); }
        public void Serialize(ref Quaternion value, float maxDelta) { Pass(ref value); }
        public void Serialize(ref NetworkPlayer value) { Pass(ref value); }
        public void Serialize(ref NetworkViewID value) { Pass(ref value); }
    }

    public sealed class NetworkView : Behaviour
    {
        static readonly Dictionary<int, NetworkView> s_Views = new Dictionary<int, NetworkView>();
        static readonly Dictionary<string, MethodInfo[]> s_Methods = new Dictionary<string, MethodInfo[]>();

        NetworkViewID m_ViewID;
        public Component observed;
        public NetworkStateSynchronization stateSynchronization = NetworkStateSynchronization.ReliableDeltaCompressed;
        public int group;

        public NetworkViewID viewID
        {
            get { return m_ViewID; }
            set { m_ViewID = value; if (value.id != 0) s_Views[value.id] = this; }
        }
        public bool isMine { get { return m_ViewID.isMine; } }
        public NetworkPlayer owner { get { return m_ViewID.owner; } }

        public static NetworkView Find(NetworkViewID viewID)
        {
            NetworkView v;
            if (s_Views.TryGetValue(viewID.id, out v) && v != null && v.m_ViewID == viewID) return v;
            foreach (NetworkView w in FindObjectsOfType<NetworkView>())
                if (w.m_ViewID == viewID) return w;
            return null;
        }

        internal static void HostReset() { s_Views.Clear(); }

        /// <summary>
        /// The body is empty, so the call changes nothing. In Unity, setting relevancy to false
        /// stops this view's state updates and RPCs from reaching that player.
        /// </summary>
        public void SetScope(NetworkPlayer player, bool relevancy) { }

        public void RPC(string name, RPCMode mode, params object[] args)
        {
            if (mode == RPCMode.All || mode == RPCMode.AllBuffered || (mode == RPCMode.Server && Network.isServer))
                Receive(name, args);
        }

        public void RPC(string name, NetworkPlayer target, params object[] args)
        {
            if (target.index >= 0 && target == Network.player) Receive(name, args);
        }

        // Calls the [RPC] method of that name on every script of this GameObject, binding the arguments to
        // its parameters and filling an optional last NetworkMessageInfo.
        void Receive(string name, object[] args)
        {
            if (this == null) return;
            if (args == null) args = new object[0];
            bool found = false;
            foreach (MonoBehaviour script in GetComponents<MonoBehaviour>())
            {
                if (script == null) continue;
                MethodInfo[] ms = RpcMethods(script.GetType(), name);
                if (ms.Length == 0) continue;
                found = true;
                MethodInfo m = Array.Find(ms, x => Arity(x) == args.Length) ?? ms[0];
                ParameterInfo[] ps = m.GetParameters();
                int n = Arity(m);
                if (n != args.Length)
                {
                    Debug.LogError("Sending RPC '" + name + "' failed because the number of supplied parameters doesn't match the rpc declaration. Expected " + n + " but got " + args.Length + " parameters.");
                    continue;
                }
                object[] call = new object[ps.Length];
                string bad = null;
                for (int i = 0; i < n && bad == null; i++)
                    if (!Bind(args[i], ps[i].ParameterType, out call[i]))
                        bad = "Sending RPC '" + name + "' failed because parameter " + i + " doesn't match the rpc declaration. Expected '" + ps[i].ParameterType.Name + "' but got '" + (args[i] == null ? "null" : args[i].GetType().Name) + "'.";
                if (bad != null) { Debug.LogError(bad); continue; }
                // The timestamp here is Time.time, unlike Unity, where it is measured on the
                // Network.time clock.
                if (n < ps.Length) call[n] = new NetworkMessageInfo(Time.time, Network.player, this);
                try { m.Invoke(script, call); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            if (!found)
                Debug.LogError("RPC call failed because the function '" + name + "' does not exist in any script attached to '" + gameObject.name + "'");
        }

        // The value the receiving parameter gets: the same value (arrays copied, as they cross the network),
        // or a number converted to the parameter's number type.
        static bool Bind(object arg, Type type, out object value)
        {
            value = arg;
            if (arg == null) return !type.IsValueType;
            if (type.IsInstanceOfType(arg))
            {
                Array a = arg as Array;
                if (a != null) value = a.Clone();
                return true;
            }
            if (type.IsPrimitive && arg.GetType().IsPrimitive && type != typeof(bool) && !(arg is bool))
            {
                value = Convert.ChangeType(arg, type);
                return true;
            }
            return false;
        }

        // Parameters the sender supplies: all but an optional last NetworkMessageInfo.
        static int Arity(MethodInfo m)
        {
            ParameterInfo[] ps = m.GetParameters();
            return ps.Length > 0 && ps[ps.Length - 1].ParameterType == typeof(NetworkMessageInfo) ? ps.Length - 1 : ps.Length;
        }

        static MethodInfo[] RpcMethods(Type type, string name)
        {
            string key = type.AssemblyQualifiedName + ":" + name;
            MethodInfo[] r;
            if (s_Methods.TryGetValue(key, out r)) return r;
            List<MethodInfo> list = new List<MethodInfo>();
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.IsDefined(typeof(RPCAttribute), false) && !list.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
                        list.Add(m);
            return s_Methods[key] = list.ToArray();
        }
    }
}
