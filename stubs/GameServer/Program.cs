// Stand-in for the game's server: its Photon operations and events (over the Photon stand-in's framed TCP) and its web API, answering only what a scenario file says.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using Hope.Common.Model;
using Hope.Common.Protocol;
using MongoDB.Bson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CustomTypeCodes = Hope.Common.Protocol.HopeProtocol.CustomTypeCodes;

/// <summary>
/// Listens on 127.0.0.1 only. Every operation and HTTP request is printed; what is answered, and
/// which events are pushed, comes from the scenario file alone (format in README.md).
/// </summary>
static class GameServer
{
    static JObject scenario;
    static readonly List<WireConnection> clients = new List<WireConnection>();
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    static readonly Type[] Enums = typeof(NetworkFactory).Assembly.GetTypes().Where(t => t.IsEnum).OrderBy(t => t.Namespace != "Hope.Common.Code").ToArray();

    static void Main(string[] args)
    {
        if (args.Length < 1) { Console.WriteLine("usage: GameServer <scenario.json> [photonPort=5055] [httpPort=8080]"); return; }
        scenario = JObject.Parse(File.ReadAllText(args[0]));
        int photonPort = args.Length > 1 ? int.Parse(args[1]) : 5055, httpPort = args.Length > 2 ? int.Parse(args[2]) : 8080;
        TypeRegistry.Register();
        var tcp = new TcpListener(IPAddress.Loopback, photonPort);
        tcp.Start();
        new Thread(() => { for (;;) { var c = new WireConnection(tcp.AcceptTcpClient()); new Thread(() => Serve(c)) { IsBackground = true }.Start(); } }) { IsBackground = true }.Start();
        var http = new HttpListener();
        http.Prefixes.Add($"http://127.0.0.1:{httpPort}/");
        http.Start();
        new Thread(() => { for (;;) Answer(http.GetContext()); }) { IsBackground = true }.Start();
        Console.WriteLine($"GameServer: Photon on 127.0.0.1:{photonPort}, HTTP on 127.0.0.1:{httpPort}, scenario {args[0]}");
        // A typed line "push <event name> [json params]" pushes that event to every connected client.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2 || parts[0] != "push") { Console.WriteLine("usage: push <event name> [json params]"); continue; }
            try
            {
                var ev = new JArray(new JObject { ["event"] = parts[1], ["params"] = parts.Length > 2 ? JObject.Parse(parts[2]) : null });
                lock (clients) foreach (var c in clients) Push(c, ev);
            }
            catch (Exception e) { Console.WriteLine("push failed: " + e.Message); }
        }
        Thread.Sleep(Timeout.Infinite);
    }

    /// <summary>Registers the custom types through the game's own NetworkFactory.registerTypes, so both ends read each other.</summary>
    class TypeRegistry : NetworkFactory
    {
        public static void Register() => new UnityEngine.GameObject().AddComponent<TypeRegistry>().registerTypes();
    }

    /// <summary>
    /// One client: the onConnect events, then each request is printed and, if the scenario has a
    /// line for it, answered. Operation events (OperationCode.OperationEvent) are looked up by the
    /// OperationEventCode in key 255.
    /// </summary>
    static void Serve(WireConnection c)
    {
        Console.WriteLine("client connected " + c.Client.Client.RemoteEndPoint);
        lock (clients) clients.Add(c);
        try
        {
            Push(c, scenario["onConnect"]);
            for (object m; (m = c.Read()) is OperationRequest q;)
            {
                var op = (OperationCode)q.OperationCode;
                string name = op.ToString();
                JToken line;
                if (op == OperationCode.OperationEvent && q.Parameters.TryGetValue(255, out var code) && code is short s)
                {
                    name = ((OperationEventCode)s).ToString(); // a value with several names is found under any of them
                    line = (scenario["operationEvents"] as JObject)?.Properties().FirstOrDefault(p => Enum.TryParse(p.Name, out OperationEventCode c) && (short)c == s)?.Value;
                }
                else line = scenario["operations"]?[name];
                Console.WriteLine($"{(op == OperationCode.OperationEvent ? "operation event" : "operation")} {name} {Show(q.Parameters)}{(line == null ? "  (no scenario line: ignored)" : "")}");
                if (line == null) continue;
                if (line["return"] != null)
                {
                    var r = new OperationResponse { OperationCode = q.OperationCode, ReturnCode = (short)line["return"], DebugMessage = (string)line["debug"] };
                    foreach (var kv in Dic(line["params"] as JObject)) r.Parameters[kv.Key] = kv.Value;
                    Console.WriteLine($"  response {r.ReturnCode} {Show(r.Parameters)}");
                    c.Send(r);
                }
                Push(c, line["events"]);
                if (op == OperationCode.EnterGame && (short?)line["return"] == 0) Push(c, scenario["onEnterGame"]);
            }
        }
        catch (Exception e) { Console.WriteLine("client error: " + e.Message); }
        lock (clients) clients.Remove(c);
        c.Close();
        Console.WriteLine("client gone");
    }

    /// <summary>A SubEventCode name is sent as EventCode.SubEvent with the code in key 255, an EventCode name as that event.</summary>
    static void Push(WireConnection c, JToken events)
    {
        foreach (var e in events ?? new JArray())
        {
            var name = (string)e["event"];
            object code = name.Contains('.') ? Resolve(name) : Enum.TryParse(name, out SubEventCode sub) ? sub : Enum.Parse<EventCode>(name);
            var d = new EventData { Code = code is SubEventCode ? (byte)EventCode.SubEvent : Convert.ToByte(code) };
            if (code is SubEventCode s) d.Parameters[255] = (short)s;
            foreach (var kv in Dic(e["params"] as JObject)) d.Parameters[kv.Key] = kv.Value;
            Console.WriteLine($"  push {code.GetType().Name}.{code} {Show(d.Parameters)}");
            c.Send(d);
        }
    }

    static void Answer(HttpListenerContext ctx)
    {
        var req = ctx.Request;
        var body = new StreamReader(req.InputStream, Encoding.UTF8).ReadToEnd();
        var path = req.Url.AbsolutePath;
        var line = (scenario["http"] ?? new JArray()).FirstOrDefault(h => req.HttpMethod.Equals((string)h["method"] ?? req.HttpMethod, StringComparison.OrdinalIgnoreCase)
            && ((string)h["path"] is var p && p.EndsWith('*') ? path.StartsWith(p.TrimEnd('*')) : path == p));
        Console.WriteLine($"http {req.HttpMethod} {Uri.UnescapeDataString(req.Url.PathAndQuery)} {body}{(line == null ? "  (no scenario line: 404)" : "")}");
        var res = ctx.Response;
        res.StatusCode = line == null ? 404 : (int?)line["status"] ?? 200;
        res.ContentType = "application/json";
        var text = line?["body"] is JValue { Type: JTokenType.String } raw ? (string)raw : line?["body"]?.ToString(Formatting.None) ?? "";
        res.OutputStream.Write(Encoding.UTF8.GetBytes(text));
        res.Close();
    }

    /// <summary>"Type.Member" of an enum in the game assembly, Hope.Common.Code first; the type may be nested.</summary>
    static object Resolve(string name)
    {
        int dot = name.LastIndexOf('.');
        var typeName = name.Substring(0, dot).Split('.').Last();
        var type = Enums.FirstOrDefault(t => t.Name == typeName) ?? throw new ArgumentException("no enum " + typeName);
        return Enum.Parse(type, name.Substring(dot + 1));
    }

    /// <summary>Keys are numbers or enum member names such as "ParameterCode.名字".</summary>
    static Dictionary<byte, object> Dic(JObject o) => o == null ? new Dictionary<byte, object>()
        : o.Properties().ToDictionary(p => byte.TryParse(p.Name, out var k) ? k : Convert.ToByte(Resolve(p.Name)), p => Val(p.Value));

    static object Val(JToken t)
    {
        switch (t.Type)
        {
            case JTokenType.Integer: return (int)t;
            case JTokenType.Float: return (float)t;
            case JTokenType.Boolean: return (bool)t;
            case JTokenType.Null: return null;
            case JTokenType.Array: return t.Select(Val).ToArray();
            case JTokenType.Object: return Dic((JObject)t);
        }
        var s = (string)t;
        int c = s.IndexOf(':');
        var v = c < 0 ? s : s.Substring(c + 1);
        var n = v.Split(',');
        switch (c < 0 ? "" : s.Substring(0, c))
        {
            case "b": return byte.Parse(v);
            case "h": return short.Parse(v);
            case "i": return int.Parse(v);
            case "l": return long.Parse(v);
            case "f": return float.Parse(v, Inv);
            case "d": return double.Parse(v, Inv);
            case "bool": return bool.Parse(v);
            case "s": return v;
            case "oid": return new ObjectId(v);
            case "dt": return DateTime.Parse(v, Inv);
            case "vec": return new Vector(float.Parse(n[0], Inv), float.Parse(n[1], Inv), float.Parse(n[2], Inv));
            case "unit": return new BattleUnitId(Enum.Parse<BattleCamp>(n[0]), Enum.Parse<BattleRow>(n[1]), Enum.Parse<BattleUnitOrder>(n[2]));
            case "ii": return new IntItem { Id = byte.Parse(n[0]), V = int.Parse(n[1]) };
            case "bi": return new ByteItem { Id = byte.Parse(n[0]), V = byte.Parse(n[1]) };
            case "iii": return new IntIntItem { Id = int.Parse(n[0]), V = int.Parse(n[1]) };
            case "bb": return n.Where(x => x != "").ToDictionary(x => byte.Parse(x.Split('=')[0]), x => byte.Parse(x.Split('=')[1]));
            case "mmo": return new MmoManager.MmoClientItem(new ObjectId(n[0]), Enum.Parse<MmoManager.MmoTypeCode>(n[1]), short.Parse(n[2]), byte.Parse(n[3]), n[4], n[5], bool.Parse(n[6]), bool.Parse(n[7]), byte.Parse(n[8]));
            case "e": var e = Resolve(v); return Convert.ChangeType(e, Enum.GetUnderlyingType(e.GetType()));
        }
        return s;
    }

    static readonly Dictionary<Type, string> Tags = new Dictionary<Type, string>
    {
        [typeof(byte)] = "b", [typeof(short)] = "h", [typeof(int)] = "i", [typeof(long)] = "l", [typeof(float)] = "f",
        [typeof(double)] = "d", [typeof(bool)] = "bool", [typeof(ObjectId)] = "oid", [typeof(DateTime)] = "dt",
    };

    /// <summary>A received value in the scenario's own notation.</summary>
    static string Show(object v) => v switch
    {
        null => "null",
        string s => JsonConvert.ToString(s),
        Dictionary<byte, byte> x => "bb:" + string.Join(",", x.Select(p => $"{p.Key}={p.Value}")),
        IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{k}: {Show(d[k])}")) + "}",
        IList l => "[" + string.Join(", ", l.Cast<object>().Select(Show)) + "]",
        DateTime t => "dt:" + t.ToString("s"),
        Vector x => $"vec:{x.X},{x.Y},{x.Z}",
        BattleUnitId x => $"unit:{x.Camp},{x.Row},{x.Order}",
        IntItem x => $"ii:{x.Id},{x.V}",
        ByteItem x => $"bi:{x.Id},{x.V}",
        IntIntItem x => $"iii:{x.Id},{x.V}",
        MmoManager.MmoClientItem x => $"mmo:{x.Id},{x.MmoType},{x.ModelTypeId},{x.Stage},{x.Name},{x.Title},{x.IsTeamLeader},{x.IsInBattle},{x.Star}",
        _ => (Tags.TryGetValue(v.GetType(), out var tag) ? tag : v.GetType().Name) + ":" + Convert.ToString(v, Inv),
    };
}
