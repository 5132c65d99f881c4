// Stand-in for the PLC client library Opc.Ua.Reference.Client: no network. The PLC is the tag table
// Plc (values by NodeId) in this process; a test or a try sets tags there as the PLC would and sees
// what the PC wrote. Groups read and write the table, subscriptions are told of every change (first
// with the current values), in order, on one background thread, as a PLC's publish loop would.
using Opc.Ua.Reference.Client.Device;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Opc.Ua.Reference.Client
{
    /// <summary>The PLC's tag table.</summary>
    public static class Plc
    {
        static readonly ConcurrentDictionary<string, object> tags = new ConcurrentDictionary<string, object>();
        static readonly List<OpcuaSubscription> subscriptions = new List<OpcuaSubscription>();
        static readonly BlockingCollection<Action> publish = new BlockingCollection<Action>();

        static Plc()
        {
            new Thread(() => { foreach (var a in publish.GetConsumingEnumerable()) a(); }) { IsBackground = true, Name = "Plc publish" }.Start();
        }

        /// <summary>Raised for each tag the PC writes (nodeId, value).</summary>
        public static event Action<string, object> PcWrote;

        public static object Get(string nodeId) => nodeId != null && tags.TryGetValue(nodeId, out var v) ? v : null;

        /// <summary>The PLC sets a tag; subscribers are told.</summary>
        public static void Set(string nodeId, object value)
        {
            tags[nodeId] = value;
            OpcuaSubscription[] subs;
            lock (subscriptions) subs = subscriptions.ToArray();
            // Every Set reaches the subscribers, even when the value is the same as before,
            // whereas an OPC UA server under the default status-and-value trigger reports only a
            // change.
            foreach (var s in subs) s.Changed(nodeId, value);
        }

        /// <summary>Forgets all tags and subscriptions (a fresh PLC).</summary>
        public static void Reset()
        {
            lock (subscriptions) subscriptions.Clear();
            tags.Clear();
        }

        internal static void Define(Item item)
        {
            if (item.NodeId != null)
                tags.TryAdd(item.NodeId, item.Type == "Boolean" ? false : item.Byte == 2 ? (object)0 : (short)0);
        }

        internal static void Write(string nodeId, object value)
        {
            Set(nodeId, value);
            PcWrote?.Invoke(nodeId, value);
        }

        internal static void Publish(Action a) => publish.Add(a);

        internal static void Add(OpcuaSubscription s) { lock (subscriptions) subscriptions.Add(s); }

        internal static void Remove(IOpcuaSession session) { lock (subscriptions) subscriptions.RemoveAll(s => s.Session == session); }
    }

    public delegate void ConnectCompleteEventHandler(bool Status);
    public delegate void AsyncCompleteEventHandler(Item[] ItemValues, object requestHandle);
    public delegate void DataChangeEventHandler(Item[] values, object requestHandle);

    public interface IOpcuaSession : IDisposable
    {
        event ConnectCompleteEventHandler ConnectComplete;
        void Create();
        IOpcuaGroup CreateGroup(Group group);
        IOpcuaGroup CreateGroup(List<Item> items, string name);
    }

    public interface IOpcuaGroup
    {
        List<Item> Items { get; }
        event AsyncCompleteEventHandler AsyncWriteComplete;
        event AsyncCompleteEventHandler AsyncReadComplete;
        void AsyncWrite(Item[] items, int requestHandle);
        void AsyncRead(Item[] items, int requestHandle);
    }

    public interface IOpcuaSubscription
    {
    }

    public class OpcuaConfig
    {
        public Server Server { get; }
        public OpcuaConfig(Server server) { Server = server; }
    }

    public class OpcuaSession : IOpcuaSession
    {
        public event ConnectCompleteEventHandler ConnectComplete;
        protected readonly Server server;
        internal bool Connected;

        public OpcuaSession(OpcuaConfig config, Server server, string name) { this.server = server; }

        public void Create()
        {
            foreach (var i in server?.Groups?.Where(g => g.Items != null).SelectMany(g => g.Items) ?? Enumerable.Empty<Item>()) Plc.Define(i);
            Connected = true;
            ConnectComplete?.Invoke(true);
        }

        public IOpcuaGroup CreateGroup(Group group) => CreateGroup(group.Items, group.Name);

        public IOpcuaGroup CreateGroup(List<Item> items, string name) => new OpcuaGroup(this, items);

        public void Dispose()
        {
            Connected = false;
            Plc.Remove(this);
        }
    }

    public class ZJSession : OpcuaSession
    {
        public ZJSession(Server server) : base(null, server, "") { }
    }

    class OpcuaGroup : IOpcuaGroup
    {
        readonly OpcuaSession session;
        public List<Item> Items { get; }
        public event AsyncCompleteEventHandler AsyncWriteComplete;
        public event AsyncCompleteEventHandler AsyncReadComplete;

        public OpcuaGroup(OpcuaSession session, List<Item> items)
        {
            this.session = session;
            Items = items.Select(i => i.Copy()).ToList();
            Items.ForEach(Plc.Define);
        }

        public void AsyncWrite(Item[] items, int requestHandle)
        {
            var values = items.Select(i => i.Copy()).ToArray();
            foreach (var v in values)
            {
                v.ResultID = session.Connected && v.NodeId != null && Plc.Get(v.NodeId) != null;
                v.StatusCode = v.ResultID ? "Good" : "BadNodeIdUnknown";
                if (v.ResultID) Plc.Write(v.NodeId, v.Value);
            }
            Task.Run(() => AsyncWriteComplete?.Invoke(values, requestHandle));
        }

        public void AsyncRead(Item[] items, int requestHandle)
        {
            var values = items.Select(i => i.Copy()).ToArray();
            foreach (var v in values)
            {
                v.Value = Plc.Get(v.NodeId);
                v.ResultID = session.Connected && v.Value != null;
                v.StatusCode = v.ResultID ? "Good" : "BadNodeIdUnknown";
            }
            Task.Run(() => AsyncReadComplete?.Invoke(values, requestHandle));
        }
    }

    public class OpcuaSubscription : IOpcuaSubscription
    {
        internal readonly IOpcuaSession Session;
        readonly List<Item> items;
        readonly DataChangeEventHandler callback;

        public OpcuaSubscription(IOpcuaSession session, List<Item> items, string groupName, DataChangeEventHandler callback)
        {
            Session = session;
            this.items = items.Select(i => i.Copy()).ToList();
            this.callback = callback;
            this.items.ForEach(Plc.Define);
            var first = this.items.Select(i => { var v = i.Copy(); v.Value = Plc.Get(i.NodeId); v.ResultID = true; return v; }).ToArray();
            Plc.Publish(() => callback(first, 0));
            Plc.Add(this);
        }

        internal void Changed(string nodeId, object value)
        {
            var changed = items.Where(i => i.NodeId == nodeId).Select(i => { var v = i.Copy(); v.Value = value; v.ResultID = true; return v; }).ToArray();
            if (changed.Length > 0) Plc.Publish(() => callback(changed, 0));
        }
    }

    public class ZJSubscription : OpcuaSubscription
    {
        public ZJSubscription(IOpcuaSession session, List<Item> items, string groupName, DataChangeEventHandler callback) : base(session, items, groupName, callback) { }
    }
}
