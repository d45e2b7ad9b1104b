/*
 * Stand-in for the Unity engine: its networking between processes of this machine, over TCP on
 * 127.0.0.1 only. The server is player 0 and relays every RPC; buffered RPCs are kept with their
 * sender and group and sent to each client that connects later. MasterServer keeps its host list
 * in a registry file that every process on the machine reads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
   public enum RPCMode { Server, Others, All, OthersBuffered, AllBuffered }
   public enum NetworkPeerType { Disconnected, Server, Client, Connecting }
   public enum NetworkDisconnection { LostConnection, Disconnected }
   public enum NetworkConnectionError { NoError, ConnectionFailed, TooManyConnectedPlayers, InvalidPassword, CreateSocketOrThreadFailure }

   public struct NetworkPlayer
   {
      internal int id;
      public NetworkPlayer(int id) { this.id = id; }
      public static bool operator ==(NetworkPlayer a, NetworkPlayer b) { return a.id == b.id; }
      public static bool operator !=(NetworkPlayer a, NetworkPlayer b) { return a.id != b.id; }
      public override bool Equals(object o) { return o is NetworkPlayer && ((NetworkPlayer)o).id == id; }
      public override int GetHashCode() { return id; }
      public override string ToString() { return id.ToString(); }
   }

   public struct NetworkViewID
   {
      internal int id;
      public NetworkViewID(int id) { this.id = id; }
      public static NetworkViewID unassigned { get { return new NetworkViewID(0); } }
      public static bool operator ==(NetworkViewID a, NetworkViewID b) { return a.id == b.id; }
      public static bool operator !=(NetworkViewID a, NetworkViewID b) { return a.id != b.id; }
      public override bool Equals(object o) { return o is NetworkViewID && ((NetworkViewID)o).id == id; }
      public override int GetHashCode() { return id; }
      public override string ToString() { return "ViewID " + id; }
   }

   public class NetworkView : Behaviour
   {
      public NetworkViewID viewID;
      public int group;

      // A scene object's view gets its id from its place in the level, the same on every peer.
      internal override void Awake() { if(gameObject.inScene) viewID = new NetworkViewID(++Engine.sceneViewIds); }

      public void RPC(string name, RPCMode mode, params object[] args) { Network.Send(new Network.Call(this, name, mode, -1, args)); }
      public void RPC(string name, NetworkPlayer target, params object[] args) { Network.Send(new Network.Call(this, name, null, target.id, args)); }
   }

   public static class Network
   {
      internal class Call
      {
         public int sender, view, target, group;
         public string name;
         public RPCMode? mode;
         public object[] args;
         public Call() { }
         public Call(NetworkView v, string name, RPCMode? mode, int target, object[] args)
         {
            sender = player.id; view = v.viewID.id; group = v.group;
            this.name = name; this.mode = mode; this.target = target; this.args = args;
         }
         public bool Buffered { get { return mode == RPCMode.AllBuffered || mode == RPCMode.OthersBuffered; } }
      }

      class Peer
      {
         public TcpClient tcp;
         public int id;
         public bool closing;
         public void Write(byte[] data)
         {
            try
            {
               lock(this)
               {
                  NetworkStream s = tcp.GetStream();
                  s.Write(BitConverter.GetBytes(data.Length), 0, 4);
                  s.Write(data, 0, data.Length);
               }
            }
            catch(Exception) { }
         }
      }

      const byte Hello = 1, Welcome = 2, Full = 3, Rpc = 4, DestroyView = 5, Bye = 6;

      public static NetworkPlayer player = new NetworkPlayer(-1);
      public static NetworkPeerType peerType;
      public static bool isServer { get { return peerType == NetworkPeerType.Server; } }
      public static bool isClient { get { return peerType == NetworkPeerType.Client; } }
      public static bool useNat;
      public static bool isMessageQueueRunning = true;
      internal static int maxConnections, port;

      static ConcurrentQueue<Action> inbox = new ConcurrentQueue<Action>();
      static TcpListener listener;
      static List<Peer> clients = new List<Peer>();
      static Peer server;
      static List<Call> buffer = new List<Call>();
      static int nextPlayer, nextView;

      internal static int ConnectedPlayers { get { return clients.Count(c => c.id > 0) + 1; } }

      /// <summary>
      /// False here whatever addresses the machine has.
      /// </summary>
      public static bool HavePublicAddress() { return false; }
      // Not needed here: a level loads within one frame, and scene view ids differ from level to level.
      public static void SetSendingEnabled(int group, bool enabled) { }
      /// <summary>
      /// Also ignored, so view ids carry no level prefix.
      /// </summary>
      public static void SetLevelPrefix(int prefix) { }

      public static NetworkConnectionError InitializeServer(int connections, int listenPort)
      {
         TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
         try { l.Start(); }
         catch(SocketException e)
         {
            Debug.LogError("Failed to start the server on port " + listenPort + ": " + e.Message);
            return NetworkConnectionError.CreateSocketOrThreadFailure;
         }
         listener = l;
         maxConnections = connections;
         port = listenPort;
         peerType = NetworkPeerType.Server;
         player = new NetworkPlayer(0);
         nextPlayer = 1;
         buffer.Clear();
         new Thread(() =>
         {
            try { while(true) { TcpClient c = l.AcceptTcpClient(); Read(new Peer { tcp = c }); } }
            catch(Exception) { }
         }) { IsBackground = true }.Start();
         inbox.Enqueue(() => Engine.Broadcast("OnServerInitialized"));
         return NetworkConnectionError.NoError;
      }

      public static NetworkConnectionError Connect(string ip, int remotePort) { return Connect(new[] { ip }, remotePort); }
      public static NetworkConnectionError Connect(string[] ips, int remotePort)
      {
         peerType = NetworkPeerType.Connecting;
         foreach(string ip in ips)
         {
            IPAddress address;
            // The stand-in works on the loopback only.
            if(ip != "localhost" && !(IPAddress.TryParse(ip, out address) && IPAddress.IsLoopback(address)))
            {
               Debug.LogWarning("Not connecting to " + ip + ": only 127.0.0.1 is reached here");
               continue;
            }
            try
            {
               TcpClient tcp = new TcpClient();
               tcp.Connect(IPAddress.Loopback, remotePort);
               server = new Peer { tcp = tcp };
               server.Write(new byte[] { Hello });
               Read(server);
               return NetworkConnectionError.NoError;
            }
            catch(SocketException) { }
         }
         inbox.Enqueue(() => Fail(NetworkConnectionError.ConnectionFailed));
         return NetworkConnectionError.NoError;
      }

      static void Fail(NetworkConnectionError error)
      {
         peerType = NetworkPeerType.Disconnected;
         server = null;
         Engine.Broadcast("OnFailedToConnect", error);
      }

      public static void Disconnect() { Disconnect(200); }
      public static void Disconnect(int timeout)
      {
         if(isServer)
         {
            // The timeout is ignored: Bye is written and each socket closed at once.
            foreach(Peer c in clients) { c.closing = true; c.Write(new byte[] { Bye }); c.tcp.Close(); }
            clients.Clear();
            listener.Stop();
            buffer.Clear();
            MasterServer.Unregister();
            Engine.Broadcast("OnDisconnectedFromServer", NetworkDisconnection.Disconnected);
         }
         else if(server != null)
         {
            server.closing = true;
            server.Write(new byte[] { Bye });
            Lost(NetworkDisconnection.Disconnected);
         }
         peerType = NetworkPeerType.Disconnected;
         player = new NetworkPlayer(-1);
      }

      public static void RemoveRPCs(NetworkPlayer p) { RemoveRPCs(p, -1); }
      public static void RemoveRPCs(NetworkPlayer p, int group)
      {
         if(isServer) buffer.RemoveAll(c => c.sender == p.id && (group < 0 || c.group == group));
      }

      /// <summary>
      /// Made locally without asking the server: player 0's third allocation gives 1 * 100000 + 3 =
      /// 100003, and client 2's first gives 300001.
      /// </summary>
      public static NetworkViewID AllocateViewID() { return new NetworkViewID((player.id + 1) * 100000 + ++nextView); }

      public static void Destroy(NetworkViewID id)
      {
         // A client destroys nothing at once. The server destroys the objects and relays
         // DestroyView to every joined client, this one included, so the client's objects go one
         // round trip later, unlike Unity, which also removes them locally.
         if(isClient) server.Write(Pack(DestroyView, w => w.Write(id.id)));
         else DestroyHere(id, true);
      }

      static void DestroyHere(NetworkViewID id, bool relay)
      {
         foreach(GameObject g in Views(id.id)) Object.Destroy(g);
         if(relay && isServer) foreach(Peer c in Joined()) c.Write(Pack(DestroyView, w => w.Write(id.id)));
      }

      static IEnumerable<Peer> Joined() { return clients.Where(c => c.id > 0).ToArray(); }
      static GameObject[] Views(int id) { return Engine.Objects.Where(g => g.networkView && g.networkView.viewID.id == id).ToArray(); }

      /// <summary>Handles what has arrived, in order, while the message queue runs.</summary>
      internal static void Poll()
      {
         Action a;
         while(isMessageQueueRunning && inbox.TryDequeue(out a)) a();
      }

      internal static void Send(Call call)
      {
         if(isServer) Route(call, null);
         else if(isClient)
         {
            // Sent before the local run, so that what the run sends in turn reaches the server after it.
            if(call.target != player.id) server.Write(Pack(Rpc, w => WriteCall(w, call)));
            if(call.mode == RPCMode.All || call.mode == RPCMode.AllBuffered || call.target == player.id) Execute(call);
         }
         else Debug.LogError("Can't send RPC " + call.name + ": no connection was started");
      }

      // On the server: keep, pass on and run an RPC from this peer (from == null) or from a client.
      static void Route(Call call, Peer from)
      {
         if(call.Buffered) buffer.Add(call);
         byte[] data = Pack(Rpc, w => WriteCall(w, call));
         if(call.mode == null)
         {
            if(call.target == 0) Execute(call);
            else foreach(Peer c in Joined()) if(c.id == call.target) c.Write(data);
            return;
         }
         if(call.mode != RPCMode.Server)
            foreach(Peer c in Joined()) if(c != from) c.Write(data);
         if(call.mode != RPCMode.Others && call.mode != RPCMode.OthersBuffered || from != null) Execute(call);
      }

      static void Execute(Call call)
      {
         bool found = false;
         foreach(GameObject g in Views(call.view))
            foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
            {
               MethodInfo m = Engine.FindMethod(b.GetType(), call.name, call.args.Length);
               if(m != null && m.GetCustomAttribute<RPC>() != null) found |= b.Invoke(call.name, call.args);
            }
         if(!found) Debug.LogError("RPC call failed because the function '" + call.name + "' does not exist on view " + call.view);
      }

      static void Read(Peer peer)
      {
         new Thread(() =>
         {
            try
            {
               BinaryReader r = new BinaryReader(peer.tcp.GetStream());
               while(true)
               {
                  byte[] data = r.ReadBytes(r.ReadInt32());
                  inbox.Enqueue(() => Handle(peer, data));
               }
            }
            catch(Exception) { }
            inbox.Enqueue(() => Closed(peer));
         }) { IsBackground = true }.Start();
      }

      static void Handle(Peer peer, byte[] data)
      {
         BinaryReader r = new BinaryReader(new MemoryStream(data));
         switch(r.ReadByte())
         {
            case Hello:
               if(!isServer) return;
               if(Joined().Count() >= maxConnections) { peer.closing = true; peer.Write(new byte[] { Full }); peer.tcp.Close(); return; }
               peer.id = nextPlayer++;
               clients.Add(peer);
               peer.Write(Pack(Welcome, w => w.Write(peer.id)));
               foreach(Call c in buffer) peer.Write(Pack(Rpc, w => WriteCall(w, c)));
               MasterServer.Update();
               Engine.Broadcast("OnPlayerConnected", new NetworkPlayer(peer.id));
               break;
            case Welcome:
               player = new NetworkPlayer(r.ReadInt32());
               peerType = NetworkPeerType.Client;
               Engine.Broadcast("OnConnectedToServer");
               break;
            case Full:
               peer.closing = true;
               Fail(NetworkConnectionError.TooManyConnectedPlayers);
               break;
            case Rpc:
               Call call = ReadCall(r);
               if(isServer) Route(call, peer);
               else if(peer == server) Execute(call);
               break;
            case DestroyView:
               DestroyHere(new NetworkViewID(r.ReadInt32()), isServer);
               break;
            case Bye:
               peer.closing = true;
               if(isServer) Left(peer);
               else if(peer == server) Lost(NetworkDisconnection.Disconnected);
               break;
         }
      }

      static void Closed(Peer peer)
      {
         if(peer.closing) return;
         peer.closing = true;
         if(isServer) Left(peer);
         else if(peer == server)
         {
            if(peerType == NetworkPeerType.Connecting) Fail(NetworkConnectionError.ConnectionFailed);
            else Lost(NetworkDisconnection.LostConnection);
         }
      }

      static void Left(Peer peer)
      {
         if(!clients.Remove(peer)) return;
         MasterServer.Update();
         Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer(peer.id));
      }

      static void Lost(NetworkDisconnection how)
      {
         server.tcp.Close();
         server = null;
         peerType = NetworkPeerType.Disconnected;
         player = new NetworkPlayer(-1);
         Engine.Broadcast("OnDisconnectedFromServer", how);
      }

      static byte[] Pack(byte kind, Action<BinaryWriter> body)
      {
         MemoryStream m = new MemoryStream();
         BinaryWriter w = new BinaryWriter(m);
         w.Write(kind);
         body(w);
         return m.ToArray();
      }

      static void WriteCall(BinaryWriter w, Call c)
      {
         w.Write(c.sender); w.Write(c.view); w.Write(c.name); w.Write(c.mode.HasValue ? (int)c.mode.Value : -1);
         w.Write(c.target); w.Write(c.group); w.Write(c.args.Length);
         foreach(object a in c.args)
         {
            if(a is string) { w.Write((byte)1); w.Write((string)a); }
            else if(a is int) { w.Write((byte)2); w.Write((int)a); }
            else if(a is float) { w.Write((byte)3); w.Write((float)a); }
            else if(a is bool) { w.Write((byte)4); w.Write((bool)a); }
            else if(a is Vector3) { Vector3 v = (Vector3)a; w.Write((byte)5); w.Write(v.x); w.Write(v.y); w.Write(v.z); }
            else if(a is Quaternion) { Quaternion q = (Quaternion)a; w.Write((byte)6); w.Write(q.x); w.Write(q.y); w.Write(q.z); w.Write(q.w); }
            else if(a is NetworkPlayer) { w.Write((byte)7); w.Write(((NetworkPlayer)a).id); }
            else if(a is NetworkViewID) { w.Write((byte)8); w.Write(((NetworkViewID)a).id); }
            else throw new ArgumentException("RPC argument of type " + a.GetType() + " can't be sent");
         }
      }

      static Call ReadCall(BinaryReader r)
      {
         Call c = new Call { sender = r.ReadInt32(), view = r.ReadInt32(), name = r.ReadString() };
         int mode = r.ReadInt32();
         c.mode = mode < 0 ? (RPCMode?)null : (RPCMode)mode;
         c.target = r.ReadInt32(); c.group = r.ReadInt32();
         c.args = new object[r.ReadInt32()];
         for(int i = 0; i < c.args.Length; i++)
            switch(r.ReadByte())
            {
               case 1: c.args[i] = r.ReadString(); break;
               case 2: c.args[i] = r.ReadInt32(); break;
               case 3: c.args[i] = r.ReadSingle(); break;
               case 4: c.args[i] = r.ReadBoolean(); break;
               case 5: c.args[i] = new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
               case 6: c.args[i] = new Quaternion(r.ReadSingle(), r.ReadSingle(), r.ReadSingle(), r.ReadSingle()); break;
               case 7: c.args[i] = new NetworkPlayer(r.ReadInt32()); break;
               default: c.args[i] = new NetworkViewID(r.ReadInt32()); break;
            }
         return c;
      }
   }

   public class HostData
   {
      public string gameName;
      public int connectedPlayers, playerLimit, port;
      public string[] ip;
      public bool useNat;
   }

   /// <summary>The host list lives in a file (one host a line) that every process on the machine reads.</summary>
   public static class MasterServer
   {
      public static string registry = Environment.GetEnvironmentVariable("MASTERSERVER") ?? Path.Combine(Path.GetTempPath(), "masterserver.txt");
      static string type, game;
      static HostData[] hosts = new HostData[0];
      static int pid = Environment.ProcessId;

      static MasterServer() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Unregister(); }

      public static void RegisterHost(string gameType, string gameName)
      {
         if(!Network.isServer) { Debug.LogError("Can't register a host that is not a running server"); return; }
         type = gameType;
         game = gameName;
         Update();
      }

      public static void RequestHostList(string gameType)
      {
         hosts = Edit(lines => lines).Select(l => l.Split('\t')).Where(f => f[1] == gameType).Select(f => new HostData
         {
            gameName = f[2], connectedPlayers = int.Parse(f[3]), playerLimit = int.Parse(f[4]),
            port = int.Parse(f[5]), ip = new[] { "127.0.0.1" }
         }).ToArray();
      }

      public static HostData[] PollHostList() { return hosts; }

      internal static void Unregister()
      {
         if(type == null) return;
         type = null;
         Edit(lines => lines.Where(l => l.Split('\t')[0] != pid.ToString()).ToList());
      }

      /// <summary>Rewrites this server's entry with the players connected now.</summary>
      internal static void Update()
      {
         if(type == null) return;
         Edit(lines =>
         {
            lines = lines.Where(l => l.Split('\t')[0] != pid.ToString()).ToList();
            lines.Add(string.Join("\t", pid, type, game, Network.ConnectedPlayers, Network.maxConnections, Network.port));
            return lines;
         });
      }

      // Reads the registry under a lock, drops the hosts of processes that have ended, and writes back what edit returns.
      static List<string> Edit(Func<List<string>, List<string>> edit)
      {
         for(int tries = 0; ; tries++)
         {
            try
            {
               using(FileStream f = new FileStream(registry, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
               {
                  List<string> lines = new StreamReader(f).ReadToEnd().Split('\n').Where(l => l.Split('\t').Length == 6 && Alive(l)).ToList();
                  lines = edit(lines);
                  f.SetLength(0);
                  StreamWriter w = new StreamWriter(f);
                  foreach(string l in lines) w.Write(l + "\n");
                  w.Flush();
                  return lines;
               }
            }
            catch(IOException) when(tries < 100) { Thread.Sleep(10); }
         }
      }

      static bool Alive(string line)
      {
         try { return !Process.GetProcessById(int.Parse(line.Split('\t')[0])).HasExited; }
         catch(Exception) { return false; }
      }
   }
}
