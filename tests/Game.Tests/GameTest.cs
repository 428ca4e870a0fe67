// Test harness: a fresh scene on the engine stand-in, built as the start builds it (Scene), and a loopback
// server end for the game's own NetworkFactory, so requests go out through the peer and events come in through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Doozy.Runtime.UIManager.Containers;
using ExitGames.Client.Photon;
using Hope.Common.Code;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    readonly BlockingCollection<OperationRequest> received = new BlockingCollection<OperationRequest>();
    WireConnection server;

    protected GameTest()
    {
        Engine.Reset();
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        NetworkFactory.StatusCode = StatusCode.Disconnect;
    }

    public void Dispose()
    {
        Engine.Reset();
        server?.Close();
        listener.Stop();
    }

    protected static T Create<T>(string viewId = null) where T : Component
    {
        var c = Scene.Create<T>(viewId);
        Engine.RunFrames(1);
        return c;
    }

    /// <summary>A screen on a connected game, with the GameManager its colours come from; shown if asked.</summary>
    protected T Open<T>(string viewId, bool show = false) where T : Component
    {
        Connect();
        Create<GameManager>();
        var vm = Create<T>(viewId);
        if (show) vm.GetComponent<UIView>().Show();
        return vm;
    }

    protected static bool Shown(Component c) => c.GetComponent<UIView>().isVisible;

    /// <summary>Creates the game's NetworkFactory and connects it to this test's server end.</summary>
    protected NetworkFactory Connect()
    {
        var nf = NetworkFactory.Instance != null ? NetworkFactory.Instance : Create<NetworkFactory>();
        listener.Start();
        nf.Connect("127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        server = new WireConnection(listener.AcceptTcpClient());
        new Thread(() => { try { for (object m; (m = server.Read()) != null;) if (m is OperationRequest r) received.Add(r); } catch (IOException) { } }) { IsBackground = true }.Start();
        Assert.True(Engine.RunUntil(() => NetworkFactory.StatusCode == StatusCode.Connected));
        return nf;
    }

    /// <summary>The next request the client sent with that operation code, skipping others (heartbeats and the like).</summary>
    protected OperationRequest Sent(OperationCode code)
    {
        var end = DateTime.Now.AddSeconds(5);
        while (DateTime.Now < end)
        {
            Engine.RunFrames(1);
            while (received.TryTake(out var r, 10)) if (r.OperationCode == (byte)code) return r;
        }
        throw new Xunit.Sdk.XunitException("nothing sent: " + code);
    }

    /// <summary>The next operation event the client sent with that code (key 255), its arguments in keys 1..n.</summary>
    protected Dictionary<byte, object> Sent(OperationEventCode code)
    {
        for (;;)
        {
            var r = Sent(OperationCode.OperationEvent);
            if ((short)r.Parameters[255] == (short)code) return r.Parameters;
        }
    }

    /// <summary>Delivers a sub-event as the peer does: EventCode.SubEvent, the code in key 255.</summary>
    protected static void Push(SubEventCode code, params (byte key, object value)[] ps)
    {
        var e = new EventData { Code = (byte)EventCode.SubEvent };
        e.Parameters[255] = (short)code;
        foreach (var (k, v) in ps) e.Parameters[k] = v;
        NetworkFactory.Instance.OnEvent(e);
    }

    protected static void Push(EventCode code, params (byte key, object value)[] ps)
    {
        var e = new EventData { Code = (byte)code };
        foreach (var (k, v) in ps) e.Parameters[k] = v;
        NetworkFactory.Instance.OnEvent(e);
    }

    protected static void Respond(OperationCode code, short returnCode, string message, params (byte key, object value)[] ps)
    {
        var r = new OperationResponse { OperationCode = (byte)code, ReturnCode = returnCode, DebugMessage = message };
        foreach (var (k, v) in ps) r.Parameters[k] = v;
        NetworkFactory.Instance.OnOperationResponse(r);
    }

    /// <summary>A server-side dictionary (a list row and the like).</summary>
    protected static Dictionary<byte, object> D(params (byte key, object value)[] ps)
    {
        var d = new Dictionary<byte, object>();
        foreach (var (k, v) in ps) d[k] = v;
        return d;
    }

    /// <summary>The web API and the fixed hosts, answered on this machine from a table (path, or path and query → status, body); records what was asked.</summary>
    protected sealed class Web : IDisposable
    {
        readonly HttpListener http = new HttpListener();
        readonly StandInSettings before = StandInSettings.Current;
        readonly Dictionary<string, (int status, string body)> routes = new Dictionary<string, (int, string)>();
        public readonly ConcurrentQueue<string> Asked = new ConcurrentQueue<string>();

        public Web(params (string path, int status, string body)[] table)
        {
            foreach (var r in table) routes[r.path] = (r.status, r.body);
            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            var to = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            http.Prefixes.Add("http://" + to + "/");
            http.Start();
            StandInSettings.Current = new StandInSettings();
            foreach (var host in new[] { "www.game-api.example", "www.game-portal.example", "www.site.example", "www.game.example", "config.example" }) StandInSettings.Current.Hosts[host] = to;
            new Thread(Serve) { IsBackground = true }.Start();
        }

        void Serve()
        {
            try
            {
                for (;;)
                {
                    var c = http.GetContext();
                    Asked.Enqueue(c.Request.HttpMethod + " " + c.Request.Url.PathAndQuery + " " + new StreamReader(c.Request.InputStream).ReadToEnd());
                    var (status, body) = routes.TryGetValue(c.Request.Url.PathAndQuery, out var r) || routes.TryGetValue(c.Request.Url.AbsolutePath, out r) ? r : (404, "");
                    c.Response.StatusCode = status;
                    c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(body));
                    c.Response.Close();
                }
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { }
        }

        public bool Got(string request) => Engine.RunUntil(() => Asked.Contains(request), 100);

        public void Dispose()
        {
            StandInSettings.Current = before;
            http.Close();
        }
    }
}
