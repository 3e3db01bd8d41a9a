// Stand-in for Unity's legacy networking (Network, NetworkView RPCs, MasterServer and their messages), carried as text lines over TCP on 127.0.0.1.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    public enum NetworkPeerType { Disconnected = 0, Server = 1, Client = 2, Connecting = 3 }
    public enum NetworkConnectionError { NoError = 0, CreateSocketOrThreadFailure = -2, ConnectionFailed = 15, AlreadyConnectedToAnotherServer = -1, TooManyConnectedPlayers = 18 }
    public enum NetworkDisconnection { Disconnected = 19, LostConnection = 20 }
    /// <summary>
    /// Unity also has OthersBuffered and AllBuffered, which replay a call to players who join
    /// later; this stub has neither and keeps no buffer.
    /// </summary>
    public enum RPCMode { Server = 0, Others = 1, All = 2 }
    public enum MasterServerEvent { RegistrationSucceeded = 3, HostListReceived = 4 }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RPC : Attribute
    {
    }

    /// <summary>
    /// This stub carries only an index, while Unity's NetworkPlayer also reports the peer's
    /// ipAddress and port.
    /// </summary>
    public struct NetworkPlayer
    {
        internal int index;
    }

    public sealed class HostData
    {
        public string gameName;
        public string[] ip;
        public int port;
    }

    public sealed class NetworkView : Behaviour
    {
        // Unity's rules: All runs here at once and goes to everyone else; Others goes to everyone else; Server runs on the server only.
        // A client sends to the server, which runs All/Others calls too and passes them on to the other clients.
        public void RPC(string name, RPCMode mode, params object[] args)
        {
            // Encode handles only int, float, bool and string; any other argument fails at its
            // string cast, whereas Unity's RPCs also carry Vector3, Quaternion, NetworkPlayer and
            // NetworkViewID.
            string line = "rpc " + mode + " " + name + string.Concat(args.Select(a => " " + Encode(a)));
            if (mode == RPCMode.All || (mode == RPCMode.Server && Network.isServer))
                Invoke(line.Split(' '));
            if (mode != RPCMode.Server || !Network.isServer)
                foreach (Link link in Network.links) link.Write(line);
        }

        // Calls the [RPC] method of that name on the scripts beside every network view.
        internal static void Invoke(string[] words)
        {
            object[] args = words.Skip(3).Select(Decode).ToArray();
            // Every NetworkView in the scene is tried, with no view ID, so a matching [RPC] method
            // runs beside each view that has one. Unity delivers a call only to the view whose
            // NetworkViewID matches, and can also pass a NetworkMessageInfo.
            foreach (NetworkView view in FindObjectsOfType<NetworkView>())
                foreach (MonoBehaviour mb in view.gameObject.components.OfType<MonoBehaviour>().ToList())
                {
                    MethodInfo m = Engine.FindMethod(mb.GetType(), words[2]);
                    if (m == null || !m.IsDefined(typeof(RPC), true)) continue;
                    try { m.Invoke(mb, args); }
                    catch (TargetInvocationException e) { Engine.Report(e.InnerException); }
                }
        }

        static string Encode(object a)
        {
            if (a is int i) return "i" + i.ToString(CultureInfo.InvariantCulture);
            if (a is float f) return "f" + f.ToString("R", CultureInfo.InvariantCulture);
            if (a is bool b) return b ? "b1" : "b0";
            return "s" + Uri.EscapeDataString((string)a);
        }

        static object Decode(string word)
        {
            string v = word.Substring(1);
            switch (word[0])
            {
                case 'i': return int.Parse(v, CultureInfo.InvariantCulture);
                case 'f': return float.Parse(v, CultureInfo.InvariantCulture);
                case 'b': return v == "1";
                default: return Uri.UnescapeDataString(v);
            }
        }
    }

    // One TCP connection: a background thread reads its lines into the queue that Network.Poll empties on the engine's frame.
    internal sealed class Link
    {
        public NetworkPlayer player;
        readonly TcpClient client;
        readonly StreamWriter writer;

        public Link(TcpClient client, Action<Link, string> receive, Action<Link> lost)
        {
            this.client = client;
            writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
            var reader = new StreamReader(client.GetStream());
            new Thread(() =>
            {
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        string received = line;
                        Network.inbox.Enqueue(() => receive(this, received));
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                Network.inbox.Enqueue(() => lost(this));
            }) { IsBackground = true }.Start();
        }

        public void Write(string line)
        {
            try { writer.WriteLine(line); }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
        }

        public void Close() { client.Close(); }
    }

    public static class Network
    {
        internal static readonly ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
        internal static readonly List<Link> links = new List<Link>();   // the server's clients, or the client's server
        internal static int listenPort;
        static TcpListener listener;
        static int maxConnections, lastIndex, lastFrame;

        public static NetworkPeerType peerType { get; private set; }
        public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
        public static bool isClient { get { return peerType == NetworkPeerType.Client; } }

        // listenPort 0 takes a free port.
        public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            // useNat is ignored here, whereas Unity uses it for NAT punchthrough.
            TcpListener server = new TcpListener(IPAddress.Loopback, listenPort);
            try { server.Start(); }
            catch (SocketException) { return NetworkConnectionError.CreateSocketOrThreadFailure; }
            listener = server;
            Network.listenPort = ((IPEndPoint)server.LocalEndpoint).Port;
            maxConnections = connections;
            lastIndex = 0;
            peerType = NetworkPeerType.Server;
            new Thread(() =>
            {
                try { while (true) { TcpClient client = server.AcceptTcpClient(); inbox.Enqueue(() => Accept(server, client)); } }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }) { IsBackground = true }.Start();
            inbox.Enqueue(() => Broadcast("OnServerInitialized"));
            return NetworkConnectionError.NoError;
        }

        public static NetworkConnectionError Connect(HostData host)
        {
            if (peerType != NetworkPeerType.Disconnected) return NetworkConnectionError.AlreadyConnectedToAnotherServer;
            try
            {
                links.Add(new Link(new TcpClient(host.ip[0], host.port), Receive, Lost));
                peerType = NetworkPeerType.Connecting;
            }
            catch (SocketException)
            {
                inbox.Enqueue(() => Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed));
            }
            return NetworkConnectionError.NoError;
        }

        public static void Disconnect()
        {
            if (peerType == NetworkPeerType.Disconnected) return;
            Close();
            inbox.Enqueue(() => Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected));
        }

        static void Close()
        {
            if (listener != null) listener.Stop();
            listener = null;
            foreach (Link link in links) link.Close();
            links.Clear();
            peerType = NetworkPeerType.Disconnected;
        }

        static void Accept(TcpListener server, TcpClient client)
        {
            if (server != listener)
            {
                client.Close();
                return;
            }
            var link = new Link(client, Receive, Lost);
            if (links.Count >= maxConnections)
            {
                link.Write("full");
                link.Close();
                return;
            }
            link.player.index = ++lastIndex;
            links.Add(link);
            link.Write("welcome");
            Broadcast("OnPlayerConnected", link.player);
        }

        static void Receive(Link link, string line)
        {
            if (!links.Contains(link)) return;
            string[] words = line.Split(' ');
            switch (words[0])
            {
                case "welcome":
                    peerType = NetworkPeerType.Client;
                    Broadcast("OnConnectedToServer");
                    break;
                case "full":
                    Close();
                    Broadcast("OnFailedToConnect", NetworkConnectionError.TooManyConnectedPlayers);
                    break;
                case "rpc":
                    if (isServer && words[1] != "Server")
                        foreach (Link other in links) if (other != link) other.Write(line);
                    NetworkView.Invoke(words);
                    break;
            }
        }

        static void Lost(Link link)
        {
            if (!links.Remove(link)) return;
            if (isServer)
            {
                Broadcast("OnPlayerDisconnected", link.player);
                return;
            }
            bool wasConnected = isClient;
            Close();
            if (wasConnected) Broadcast("OnDisconnectedFromServer", NetworkDisconnection.LostConnection);
            else Broadcast("OnFailedToConnect", NetworkConnectionError.ConnectionFailed);
        }

        // Sends a network message to every active script, as Unity does.
        internal static void Broadcast(string message, object arg = null)
        {
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>()) Engine.Send(mb, message, arg);
        }

        // Each frame: what arrived is handled on the engine's thread. A frame count that went back means Engine.Reset: all is closed.
        internal static void Poll()
        {
            if (Time.frameCount <= lastFrame)
            {
                Close();
                MasterServer.Reset();
                inbox.Clear();
            }
            lastFrame = Time.frameCount;
            while (inbox.TryDequeue(out Action received)) received();
        }
    }

    // The master server (stubs/MasterServer) keeps the hosted games; lines: "register TYPE PORT NAME", "unregister", "list TYPE".
    public static class MasterServer
    {
        public static string ipAddress;
        public static int port;
        static Link link;
        static HostData[] hosts = new HostData[0];

        public static void RegisterHost(string gameTypeName, string gameName)
        {
            Send("register " + gameTypeName + " " + Network.listenPort + " " + Uri.EscapeDataString(gameName));
        }

        public static void UnregisterHost()
        {
            if (link != null) link.Write("unregister");
        }

        public static void RequestHostList(string gameTypeName) { Send("list " + gameTypeName); }
        public static HostData[] PollHostList() { return hosts; }
        public static void ClearHostList() { hosts = new HostData[0]; }

        internal static void Reset()
        {
            if (link != null) link.Close();
            link = null;
            hosts = new HostData[0];
        }

        static void Send(string line)
        {
            if (link == null)
            {
                try { link = new Link(new TcpClient(ipAddress, port), Receive, lost => { if (link == lost) link = null; }); }
                catch (Exception e) when (e is SocketException || e is ArgumentException)
                {
                    Network.inbox.Enqueue(() => Network.Broadcast("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed));
                    return;
                }
            }
            link.Write(line);
        }

        // "registered", or "hosts" followed by NAME IP PORT for each game of the type asked.
        static void Receive(Link from, string line)
        {
            if (from != link) return;
            string[] words = line.Split(' ');
            if (words[0] == "registered")
            {
                Network.Broadcast("OnMasterServerEvent", MasterServerEvent.RegistrationSucceeded);
                return;
            }
            var list = new List<HostData>();
            for (int i = 1; i + 2 < words.Length; i += 3)
                list.Add(new HostData { gameName = Uri.UnescapeDataString(words[i]), ip = new[] { words[i + 1] }, port = int.Parse(words[i + 2]) });
            hosts = list.ToArray();
            Network.Broadcast("OnMasterServerEvent", MasterServerEvent.HostListReceived);
        }
    }
}
