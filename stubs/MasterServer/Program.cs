// Stand-in for Unity's master server (a game server): keeps the list of hosted games. Lines over TCP on 127.0.0.1:
// "register TYPE PORT NAME" -> "registered"; "unregister"; "list TYPE" -> "hosts" + " NAME IP PORT" for each game. A game leaves the list when its connection closes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

public static class MasterServerProgram
{
    class Host
    {
        public TcpClient owner;
        public string type, name, ip;
        public int port;
    }

    static readonly List<Host> hosts = new List<Host>();

    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 23466;
        Start(port);
        Console.WriteLine("Master server listening on 127.0.0.1:" + port);
        Thread.Sleep(Timeout.Infinite);
    }

    // Serves in the background until the listener is stopped (tests start it in-process this way).
    public static TcpListener Start(int port)
    {
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(() =>
        {
            try
            {
                while (true)
                {
                    TcpClient client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(TcpClient client)
    {
        string ip = ((IPEndPoint)client.Client.RemoteEndPoint).Address.ToString();
        var reader = new StreamReader(client.GetStream());
        var writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\n" };
        try
        {
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                Console.WriteLine(ip + ": " + line);
                string[] words = line.Split(' ');
                lock (hosts)
                {
                    if (words[0] == "register" || words[0] == "unregister")
                        hosts.RemoveAll(h => h.owner == client);
                    if (words[0] == "register" && words.Length == 4)
                    {
                        hosts.Add(new Host { owner = client, type = words[1], port = int.Parse(words[2]), name = words[3], ip = ip });
                        writer.WriteLine("registered");
                    }
                    if (words[0] == "list" && words.Length == 2)
                        writer.WriteLine("hosts" + string.Concat(hosts.FindAll(h => h.type == words[1]).ConvertAll(h => " " + h.name + " " + h.ip + " " + h.port)));
                }
            }
        }
        catch (IOException) { }
        lock (hosts) hosts.RemoveAll(h => h.owner == client);
        client.Close();
    }
}
