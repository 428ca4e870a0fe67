// Stand-in for the Photon client library (ExitGames.Client.Photon): peer, messages and a framed TCP wire format, as src calls them.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace ExitGames.Client.Photon
{
    public enum ConnectionProtocol : byte { Udp, Tcp }

    public enum DebugLevel : byte { OFF, ERROR, WARNING, INFO, ALL }

    /// <summary>Connect and Connected name the same state: the connection is open.</summary>
    public enum StatusCode { Connect = 1, Connected = 1, Disconnect = 2, ExceptionOnConnect = 3, DisconnectByServer = 4 }

    public delegate byte[] SerializeMethod(object customObject);

    public delegate object DeserializeMethod(byte[] serializedCustomObject);

    public interface IPhotonPeerListener
    {
        void DebugReturn(DebugLevel level, string message);
        void OnOperationResponse(OperationResponse operationResponse);
        void OnStatusChanged(StatusCode statusCode);
        void OnEvent(EventData eventData);
    }

    public class ParameterDictionary : Dictionary<byte, object> { }

    public struct SendOptions
    {
        public byte Channel;
        public bool Reliability;
    }

    public class OperationRequest
    {
        public byte OperationCode;
        public Dictionary<byte, object> Parameters = new Dictionary<byte, object>();
    }

    public class OperationResponse
    {
        public byte OperationCode;
        public short ReturnCode;
        public string DebugMessage;
        public ParameterDictionary Parameters = new ParameterDictionary();
        public object this[byte key] { get => Parameters.TryGetValue(key, out var v) ? v : null; set => Parameters[key] = value; }
    }

    public class EventData
    {
        public byte Code;
        public ParameterDictionary Parameters = new ParameterDictionary();
        public object this[byte key] { get => Parameters.TryGetValue(key, out var v) ? v : null; set => Parameters[key] = value; }
    }

    /// <summary>
    /// The one wire format of both ends. A value is a type tag then its data; arrays, List and
    /// Dictionary carry their element types, registered custom types go through their delegates.
    /// A frame is an int32 length, then kind (0 request, 1 response, 2 event), code, [return code,
    /// debug message,] parameters.
    /// </summary>
    public static class WireSerializer
    {
        static readonly Type[] Simple = { null, typeof(byte), typeof(bool), typeof(short), typeof(int), typeof(long), typeof(float), typeof(double), typeof(string), typeof(object) };
        const byte BytesTag = 20, ArrayTag = 21, ListTag = 22, DictTag = 23, CustomTag = 24;
        static readonly Dictionary<Type, (byte code, SerializeMethod ser)> byType = new Dictionary<Type, (byte, SerializeMethod)>();
        static readonly Dictionary<byte, (Type type, DeserializeMethod de)> byCode = new Dictionary<byte, (Type, DeserializeMethod)>();

        /// <summary>False if the type or the code is taken already.</summary>
        public static bool RegisterType(Type type, byte code, SerializeMethod ser, DeserializeMethod de)
        {
            if (byType.ContainsKey(type) || byCode.ContainsKey(code)) return false;
            byType[type] = (code, ser);
            byCode[code] = (type, de);
            return true;
        }

        public static byte[] Serialize(object value)
        {
            var ms = new MemoryStream();
            WriteObj(new BinaryWriter(ms), value);
            return ms.ToArray();
        }

        public static object Deserialize(byte[] data) => ReadObj(new BinaryReader(new MemoryStream(data)));

        /// <summary>Writes one OperationRequest, OperationResponse or EventData as a frame.</summary>
        public static void Write(Stream s, object message)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(0);
            switch (message)
            {
                case OperationRequest q: w.Write((byte)0); w.Write(q.OperationCode); WriteParams(w, q.Parameters); break;
                case OperationResponse p: w.Write((byte)1); w.Write(p.OperationCode); w.Write(p.ReturnCode); WriteObj(w, p.DebugMessage); WriteParams(w, p.Parameters); break;
                case EventData e: w.Write((byte)2); w.Write(e.Code); WriteParams(w, e.Parameters); break;
            }
            ms.Position = 0;
            w.Write((int)ms.Length - 4);
            lock (s) s.Write(ms.GetBuffer(), 0, (int)ms.Length);
        }

        /// <summary>Blocks for the next frame; null when the stream ended.</summary>
        public static object Read(Stream s)
        {
            var head = new byte[4];
            if (s.ReadAtLeast(head, 4, false) < 4) return null;
            var body = new byte[BitConverter.ToInt32(head)];
            s.ReadExactly(body);
            var r = new BinaryReader(new MemoryStream(body));
            switch (r.ReadByte())
            {
                case 0: var q = new OperationRequest { OperationCode = r.ReadByte() }; ReadParams(r, q.Parameters); return q;
                case 1: var p = new OperationResponse { OperationCode = r.ReadByte(), ReturnCode = r.ReadInt16(), DebugMessage = (string)ReadObj(r) }; ReadParams(r, p.Parameters); return p;
                default: var e = new EventData { Code = r.ReadByte() }; ReadParams(r, e.Parameters); return e;
            }
        }

        static void WriteParams(BinaryWriter w, Dictionary<byte, object> p)
        {
            w.Write(p.Count);
            foreach (var kv in p) { w.Write(kv.Key); WriteObj(w, kv.Value); }
        }

        static void ReadParams(BinaryReader r, Dictionary<byte, object> p)
        {
            for (int n = r.ReadInt32(); n > 0; n--) p[r.ReadByte()] = ReadObj(r);
        }

        static void WriteType(BinaryWriter w, Type t)
        {
            int i = Array.IndexOf(Simple, t);
            if (i > 0) w.Write((byte)i);
            else if (t == typeof(byte[])) w.Write(BytesTag);
            else if (byType.TryGetValue(t, out var c)) { w.Write(CustomTag); w.Write(c.code); }
            else if (t.IsArray) { w.Write(ArrayTag); WriteType(w, t.GetElementType()); }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) { w.Write(ListTag); WriteType(w, t.GetGenericArguments()[0]); }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>)) { w.Write(DictTag); WriteType(w, t.GetGenericArguments()[0]); WriteType(w, t.GetGenericArguments()[1]); }
            else throw new InvalidDataException("Photon cannot serialize type " + t);
        }

        static Type ReadType(BinaryReader r)
        {
            byte tag = r.ReadByte();
            if (tag < Simple.Length) return Simple[tag];
            switch (tag)
            {
                case BytesTag: return typeof(byte[]);
                case CustomTag: return byCode[r.ReadByte()].type;
                case ArrayTag: return ReadType(r).MakeArrayType();
                case ListTag: return typeof(List<>).MakeGenericType(ReadType(r));
                case DictTag: return typeof(Dictionary<,>).MakeGenericType(ReadType(r), ReadType(r));
            }
            throw new InvalidDataException("Unknown Photon type tag " + tag);
        }

        static void WriteObj(BinaryWriter w, object v)
        {
            if (v == null) { w.Write((byte)0); return; }
            WriteType(w, v.GetType());
            switch (v)
            {
                case byte x: w.Write(x); break;
                case bool x: w.Write(x); break;
                case short x: w.Write(x); break;
                case int x: w.Write(x); break;
                case long x: w.Write(x); break;
                case float x: w.Write(x); break;
                case double x: w.Write(x); break;
                case string x: w.Write(x); break;
                case byte[] x: w.Write(x.Length); w.Write(x); break;
                default:
                    if (byType.TryGetValue(v.GetType(), out var c)) { var b = c.ser(v); w.Write(b.Length); w.Write(b); }
                    else if (v is IDictionary d) { w.Write(d.Count); foreach (DictionaryEntry e in d) { WriteObj(w, e.Key); WriteObj(w, e.Value); } }
                    else { var l = (IList)v; w.Write(l.Count); foreach (var e in l) WriteObj(w, e); }
                    break;
            }
        }

        static object ReadObj(BinaryReader r)
        {
            var t = ReadType(r);
            if (t == null) return null;
            if (byType.TryGetValue(t, out var c)) return byCode[c.code].de(r.ReadBytes(r.ReadInt32()));
            switch (Type.GetTypeCode(t))
            {
                case TypeCode.Byte: return r.ReadByte();
                case TypeCode.Boolean: return r.ReadBoolean();
                case TypeCode.Int16: return r.ReadInt16();
                case TypeCode.Int32: return r.ReadInt32();
                case TypeCode.Int64: return r.ReadInt64();
                case TypeCode.Single: return r.ReadSingle();
                case TypeCode.Double: return r.ReadDouble();
                case TypeCode.String: return r.ReadString();
            }
            if (t == typeof(byte[])) return r.ReadBytes(r.ReadInt32());
            int n = r.ReadInt32();
            if (t.IsArray)
            {
                var a = Array.CreateInstance(t.GetElementType(), n);
                for (int i = 0; i < n; i++) a.SetValue(ReadObj(r), i);
                return a;
            }
            var col = Activator.CreateInstance(t);
            for (int i = 0; i < n; i++)
                if (col is IDictionary d) d.Add(ReadObj(r), ReadObj(r));
                else ((IList)col).Add(ReadObj(r));
            return col;
        }
    }

    /// <summary>
    /// One framed TCP connection. PhotonPeer uses it on the client; a server accepts a TcpClient
    /// (TcpListener.AcceptTcpClient) and wraps it to read requests and send responses and events.
    /// </summary>
    public class WireConnection
    {
        public readonly TcpClient Client;
        public WireConnection(TcpClient client) { Client = client; }
        /// <summary>Blocks for the next message; null when the other side closed.</summary>
        public object Read() => WireSerializer.Read(Client.GetStream());
        public void Send(object message) => WireSerializer.Write(Client.GetStream(), message);
        public void Close() => Client.Close();
    }

    /// <summary>
    /// Client peer over TCP. A background task connects and reads; Service hands what arrived to
    /// the listener on the calling thread.
    /// </summary>
    public class PhotonPeer
    {
        readonly IPhotonPeerListener listener;
        readonly ConcurrentQueue<object> inbox = new ConcurrentQueue<object>();
        WireConnection conn;
        /// <summary>
        /// ChannelCount, TrafficStatsEnabled and DisconnectTimeout are only stored here. In Photon
        /// they set the number of channels, turn on traffic statistics, and drop a connection that
        /// stays silent for that long.
        /// </summary>
        public byte ChannelCount { get; set; }
        public bool TrafficStatsEnabled { get; set; }
        public int DisconnectTimeout { get; set; }

        public PhotonPeer(IPhotonPeerListener listener, ConnectionProtocol protocolType) { this.listener = listener; }

        public static bool RegisterType(Type customType, byte code, SerializeMethod serializeMethod, DeserializeMethod constructor)
            => WireSerializer.RegisterType(customType, code, serializeMethod, constructor);

        /// <summary>serverAddress is "host:port"; the outcome is reported through Service.</summary>
        public bool Connect(string serverAddress, string appName, object custom = null, object token = null)
        {
            // appName, custom and token are ignored here. In Photon, appName picks the application
            // the server runs for this client.
            if (conn != null) return false;
            var c = conn = new WireConnection(new TcpClient());
            int colon = serverAddress.LastIndexOf(':');
            // Only this machine is reached: the stand-in settings map the address's host, or refuse it.
            var to = UnityEngine.StandInSettings.Current.MapHost(serverAddress.Substring(0, colon), int.Parse(serverAddress.Substring(colon + 1)));
            Task.Run(async () =>
            {
                try { colon = to.LastIndexOf(':'); await c.Client.ConnectAsync(to.Substring(0, colon), int.Parse(to.Substring(colon + 1))); }
                catch { if (Drop(c)) inbox.Enqueue(StatusCode.ExceptionOnConnect); return; }
                inbox.Enqueue(StatusCode.Connect);
                try { for (object m; (m = c.Read()) != null;) inbox.Enqueue(m); } catch { }
                if (Drop(c)) inbox.Enqueue(StatusCode.DisconnectByServer);
            });
            return true;
        }

        /// <summary>Closes c if it is still the current connection; false if it was dropped already.</summary>
        bool Drop(WireConnection c)
        {
            lock (inbox) { if (conn != c) return false; conn = null; }
            c.Close();
            return true;
        }

        public void Disconnect()
        {
            var c = conn;
            if (c != null && Drop(c)) inbox.Enqueue(StatusCode.Disconnect);
        }

        /// <summary>
        /// sendOptions is ignored, and the request is written to the socket at once on the calling
        /// thread. Photon instead queues the operation, using its channel and reliability, until
        /// Service or SendOutgoingCommands sends it.
        /// </summary>
        public bool SendOperation(byte operationCode, Dictionary<byte, object> operationParameters, SendOptions sendOptions)
        {
            var c = conn;
            if (c == null || !c.Client.Connected) return false;
            c.Send(new OperationRequest { OperationCode = operationCode, Parameters = operationParameters });
            return true;
        }

        /// <summary>
        /// This only hands over what the reading task queued. In Photon, Service also sends the
        /// queued outgoing commands.
        /// </summary>
        public void Service()
        {
            while (inbox.TryDequeue(out var m))
                if (m is StatusCode s) listener.OnStatusChanged(s);
                else if (m is EventData e) listener.OnEvent(e);
                else listener.OnOperationResponse((OperationResponse)m);
        }
    }
}
