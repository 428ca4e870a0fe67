// Stand-in for Doozy Signals and Nody (Doozy.Runtime.Signals, Doozy.Runtime.Nody): signal streams and flow controllers, as src calls them.
using System;
using System.Collections.Generic;
using System.Linq;
using Doozy.Runtime.Signals;
using Doozy.Runtime.UIManager.Containers;
using UnityEngine;

namespace Doozy.Runtime.Signals
{
    public class Signal
    {
        public SignalStream stream { get; private set; }
        public string message { get; private set; }
        internal static event Action<Signal> sent;

        /// <summary>Reaches at once every receiver connected to the stream, then the flow controllers.</summary>
        public static void Send(string streamCategory, string streamName, string message = "")
        {
            var signal = new Signal { stream = SignalStream.Get(streamCategory, streamName), message = message };
            foreach (var r in signal.stream.receivers.ToList()) r.callback?.Invoke(signal);
            sent?.Invoke(signal);
        }
    }

    public class SignalStream
    {
        static readonly Dictionary<(string, string), SignalStream> streams = new Dictionary<(string, string), SignalStream>();
        public string category { get; private set; }
        public string name { get; private set; }
        internal readonly List<SignalReceiver> receivers = new List<SignalReceiver>();

        public static SignalStream Get(string category, string name) =>
            streams.TryGetValue((category, name), out var s) ? s : streams[(category, name)] = new SignalStream { category = category, name = name };
        public void ConnectReceiver(SignalReceiver receiver) { if (!receivers.Contains(receiver)) receivers.Add(receiver); }
        public void DisconnectReceiver(SignalReceiver receiver) => receivers.Remove(receiver);
    }

    public class SignalReceiver
    {
        internal Action<Signal> callback;
        public SignalReceiver SetOnSignalCallback(Action<Signal> callback) { this.callback = callback; return this; }
    }
}

namespace Doozy.Runtime.Nody
{
    public class FlowNode { public string nodeName; }
    public class FlowGraph { public FlowNode activeNode; }

    /// <summary>
    /// The graph is an asset and is not written: node N is the UIView(s) whose Id.Name is N. Activating it shows them and
    /// hides the views this controller showed before. While enabled, it takes the "加载节点" signals (signal name = node name).
    /// </summary>
    public class FlowController : MonoBehaviour
    {
        public FlowGraph flow = new FlowGraph();
        List<UIView> shown = new List<UIView>();

        void OnEnable() => Signal.sent += OnSignal;
        void OnDisable() => Signal.sent -= OnSignal;
        void OnSignal(Signal signal) { if (signal.stream.category == "加载节点") SetActiveNodeByName(signal.stream.name); }

        /// <summary>Does nothing when no view has that name (the graph has no such node).</summary>
        public void SetActiveNodeByName(string nodeName)
        {
            var views = UIView.database.Where(v => v.Id.Name == nodeName).ToList();
            if (views.Count == 0) return;
            foreach (var v in shown.Except(views)) if (v) v.Hide();
            shown = views;
            flow.activeNode = new FlowNode { nodeName = nodeName };
            foreach (var v in views) v.Show();
        }
    }
}
