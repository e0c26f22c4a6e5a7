// Stand-in for the Impact Manager web service (/imws/services/ImpactManager/): SOAP 1.1 over HTTP on 127.0.0.1.
// Cells keep their event classes (with inherited slots) and events in memory; Connect, Disconnect,
// SendEvent (new and modified events), QueryEvents with its MC query, RetrieveQueryResults in pages,
// EndQuery and QueryClassDefinitions do the work the pack calls. Errors come back as SOAP faults.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;

namespace ImpactManager.Server
{
    public class EventClass
    {
        public string Name, Parent;
        public List<string[]> Slots = new List<string[]>(); // name, type, default
    }

    public class ImEvent
    {
        public string Class;
        public Dictionary<string, object> Slots = new Dictionary<string, object>();
    }

    public class ImServer : IDisposable
    {
        static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/", E = "http://blueprint.bmc.com/ImapiElems",
            T = "http://blueprint.bmc.com/ImapiTypes", B = "http://blueprint.bmc.com/BasicTypes", Ev = "http://blueprint.bmc.com/Event";

        readonly HttpListener _listener = new HttpListener();
        readonly object _lock = new object();
        readonly Dictionary<string, EventClass> _classes = new Dictionary<string, EventClass>();
        readonly Dictionary<string, List<ImEvent>> _cells = new Dictionary<string, List<ImEvent>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<long, string> _connections = new Dictionary<long, string>();
        readonly Dictionary<string, List<ImEvent>> _queries = new Dictionary<string, List<ImEvent>>();
        long _next;

        public int Port { get; }
        public int PageSize { get; set; } = 50;
        public IEnumerable<string> Cells { get { lock (_lock) return _cells.Keys.ToList(); } }

        public ImServer(int port = 0)
        {
            Port = port != 0 ? port : FreePort();
            _listener.Prefixes.Add($"http://127.0.0.1:{Port}/imws/services/ImpactManager/");
        }

        static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            var port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public ImServer Start()
        {
            _listener.Start();
            new Thread(() =>
            {
                while (_listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = _listener.GetContext(); } catch { return; }
                    ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
                }
            }) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() { _listener.Close(); }

        /// <summary>Loads cells and event classes: {"cells": [...], "classes": [{"name", "parent", "slots": [{"name", "type", "default"}]}]}.</summary>
        public void Load(string json)
        {
            var seed = JObject.Parse(json);
            lock (_lock)
            {
                foreach (var cell in seed["cells"] ?? new JArray()) _cells[(string)cell] = new List<ImEvent>();
                foreach (var c in seed["classes"] ?? new JArray())
                {
                    var ec = new EventClass { Name = (string)c["name"], Parent = (string)c["parent"] };
                    foreach (var s in c["slots"] ?? new JArray()) ec.Slots.Add(new[] { (string)s["name"], (string)s["type"], (string)s["default"] });
                    _classes[ec.Name] = ec;
                }
            }
        }

        /// <summary>The events a cell holds, for a look from the side.</summary>
        public List<ImEvent> Events(string cell) { lock (_lock) return _cells[cell].ToList(); }

        void Handle(HttpListenerContext ctx)
        {
            XElement result;
            var status = 200;
            try
            {
                var body = XDocument.Load(ctx.Request.InputStream).Root.Element(Soap + "Body").Elements().First();
                lock (_lock) result = Dispatch(body);
                // The output element answers in the namespace the request element came in (clients differ on the wrapper's).
                result.Name = body.Name.Namespace + result.Name.LocalName;
            }
            catch (Exception ex)
            {
                status = 500;
                result = new XElement(Soap + "Fault", new XElement("faultcode", "soapenv:Server"), new XElement("faultstring", ex.Message),
                    new XElement("detail", new XElement(E + "execution_fault", new XElement(E + "IMFailure", ex.Message))));
            }
            var doc = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soapenv", Soap), new XElement(Soap + "Body", result)));
            var bytes = Encoding.UTF8.GetBytes(doc.ToString(SaveOptions.DisableFormatting));
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "text/xml; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }

        static string Val(XElement e, string name) { return e.Elements().FirstOrDefault(x => x.Name.LocalName == name)?.Value; }

        XElement Dispatch(XElement request)
        {
            switch (request.Name.LocalName)
            {
                case "Connect":
                    {
                        var cell = Val(request, "imname");
                        if (cell == null || !_cells.ContainsKey(cell)) throw new InvalidOperationException($"Cell {cell} is not known.");
                        _connections[++_next] = cell;
                        return new XElement(E + "Connect_output", new XElement(E + "connectionId", _next));
                    }
                case "Disconnect":
                    if (!_connections.Remove(long.Parse(Val(request, "connection")))) throw new InvalidOperationException("Unknown connection.");
                    return new XElement(E + "NoValue_output");
                case "SendEvent":
                    return new XElement(E + "SendEvent_output", new XElement(E + "response", SendEvent(request)));
                case "QueryEvents":
                    {
                        var cell = CellOf(Val(request, "imname"));
                        var query = McQuery.Parse(Val(request, "query"));
                        var found = cell.Where(ev => IsA(ev.Class, query.Class) && query.Matches(ev.Slots)).ToList();
                        var handle = "q" + (++_next);
                        _queries[handle] = found;
                        return new XElement(E + "QueryResultHandle_output", new XElement(E + "resultHandle", handle), new XElement(E + "resultCount", found.Count));
                    }
                case "RetrieveQueryResults":
                    {
                        if (!_queries.TryGetValue(Val(request, "retrieveResultHandle") ?? "", out var found)) throw new InvalidOperationException("Unknown result handle.");
                        var start = int.Parse(Val(request, "startIndex")) - 1;
                        var page = found.Skip(start).Take(Math.Min(PageSize, int.Parse(Val(request, "num_of_events")))).ToList();
                        return new XElement(E + "RetrieveQueryResults_output", new XElement(E + "num_of_events", page.Count),
                            new XElement(E + "results", page.Select(ev => new XElement(Ev + "Event_element", ev.Slots.Select(s => NameValue(ev.Class, s.Key, s.Value))))));
                    }
                case "EndQuery":
                    if (!_queries.Remove(Val(request, "resultHandle") ?? "")) throw new InvalidOperationException("Unknown result handle.");
                    return new XElement(E + "NoValue_output");
                case "QueryClassDefinitions":
                    return new XElement(E + "QueryClassDefinitions_output", new XElement(E + "classDefs", ClassDefinitions(request)));
                default:
                    throw new NotSupportedException($"Operation {request.Name.LocalName} is not served by this stand-in.");
            }
        }

        List<ImEvent> CellOf(string cell)
        {
            if (cell == null || !_cells.TryGetValue(cell, out var events)) throw new InvalidOperationException($"Cell {cell} is not known.");
            return events;
        }

        bool IsA(string cls, string ancestor)
        {
            for (var c = cls; c != null; c = _classes.TryGetValue(c, out var ec) ? ec.Parent : null)
                if (c == ancestor) return true;
            return false;
        }

        /// <summary>All slots of a class, inherited ones first.</summary>
        List<string[]> SlotsOf(string cls)
        {
            if (!_classes.TryGetValue(cls, out var ec)) throw new InvalidOperationException($"Class {cls} is not defined.");
            var slots = ec.Parent == null ? new List<string[]>() : SlotsOf(ec.Parent);
            slots.AddRange(ec.Slots);
            return slots;
        }

        string SendEvent(XElement request)
        {
            if (!_connections.TryGetValue(long.Parse(Val(request, "connection")), out var cellName)) throw new InvalidOperationException("Unknown connection.");
            var cell = _cells[cellName];
            var cls = Val(request, "messageClass");
            var defs = SlotsOf(cls).ToDictionary(s => s[0]);
            var given = new Dictionary<string, object>();
            foreach (var nv in request.Elements().First(x => x.Name.LocalName == "message").Elements().Where(x => x.Name.LocalName == "NameValue_element"))
            {
                var name = Val(nv, "name");
                if (!defs.ContainsKey(name)) throw new InvalidOperationException($"Slot {name} is not defined in class {cls}.");
                given[name] = Parse(nv.Elements().First(x => x.Name.LocalName == "value").Elements().First());
            }
            var now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            if (Val(request, "messageType") == "MSG_TYPE_MOD_EVENT")
            {
                given.TryGetValue("mc_ueid", out var id);
                var ev = cell.FirstOrDefault(x => Equals(x.Slots["mc_ueid"], id) && IsA(x.Class, cls))
                    ?? throw new InvalidOperationException($"No event of class {cls} with mc_ueid {id}.");
                foreach (var kv in given) ev.Slots[kv.Key] = kv.Value;
                ev.Slots["mc_date_modification"] = now;
                return (string)ev.Slots["mc_ueid"];
            }
            var created = new ImEvent { Class = cls };
            foreach (var def in defs.Values) created.Slots[def[0]] = given.TryGetValue(def[0], out var v) ? v : Default(def[1], def[2]);
            created.Slots["mc_ueid"] = $"mc.{cellName}.{++_next:x}";
            created.Slots["event_handle"] = cell.Count + 1;
            created.Slots["date_reception"] = created.Slots["mc_date_modification"] = now;
            cell.Add(created);
            return (string)created.Slots["mc_ueid"];
        }

        static object Parse(XElement value)
        {
            var items = value.Elements().Select(x => x.Value).ToArray();
            switch (value.Name.LocalName)
            {
                case "int_value": return int.Parse(value.Value, CultureInfo.InvariantCulture);
                case "long_value": return long.Parse(value.Value, CultureInfo.InvariantCulture);
                case "double_value": return double.Parse(value.Value, CultureInfo.InvariantCulture);
                case "StringArray": return items;
                case "IntArray": return items.Select(i => int.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                case "DoubleArray": return items.Select(i => double.Parse(i, CultureInfo.InvariantCulture)).ToArray();
                default: return value.Value;
            }
        }

        static object Default(string type, string text)
        {
            var list = type.StartsWith("LIST_OF", StringComparison.Ordinal);
            var parts = list ? (text ?? "[]").Trim('[', ']').Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries) : null;
            if (type.EndsWith("INTEGER", StringComparison.Ordinal))
                return list ? (object)parts.Select(int.Parse).ToArray() : int.Parse(text ?? "0", CultureInfo.InvariantCulture);
            if (type.EndsWith("REAL", StringComparison.Ordinal))
                return list ? (object)parts.Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray() : double.Parse(text ?? "0", CultureInfo.InvariantCulture);
            return list ? (object)parts : text ?? "";
        }

        static XElement NameValue(string cls, string name, object value)
        {
            XElement v;
            string type;
            switch (value)
            {
                case int i: v = new XElement(B + "int_value", i); type = "INT"; break;
                case long l: v = new XElement(B + "long_value", l); type = "LONG"; break;
                case double d: v = new XElement(B + "double_value", d.ToString("R", CultureInfo.InvariantCulture)); type = "DOUBLE"; break;
                case string[] s: v = new XElement(B + "StringArray", s.Select(x => new XElement(B + "string_element", x))); type = "STRING_ARRAY"; break;
                case int[] a: v = new XElement(B + "IntArray", a.Select(x => new XElement(B + "int_element", x))); type = "INT_ARRAY"; break;
                case double[] a: v = new XElement(B + "DoubleArray", a.Select(x => new XElement(B + "double_element", x.ToString("R", CultureInfo.InvariantCulture)))); type = "DOUBLE_ARRAY"; break;
                default: v = new XElement(B + "string_value", value); type = "STRING"; break;
            }
            return new XElement(B + "NameValue_element", new XElement(B + "name", name), new XElement(B + "value", v), new XElement(B + "value_type", type));
        }

        IEnumerable<XElement> ClassDefinitions(XElement request)
        {
            var className = Val(request, "className");
            var baseClass = Val(request, "baseClass");
            var names = !string.IsNullOrEmpty(className) ? new List<string> { className }
                : _classes.Keys.Where(c => string.IsNullOrEmpty(baseClass) || IsA(c, baseClass)).ToList();
            if (!string.IsNullOrEmpty(className) && !_classes.ContainsKey(className)) throw new InvalidOperationException($"Class {className} is not defined.");
            if (Val(request, "classOnly") != "true" && !string.IsNullOrEmpty(className))
                names.AddRange(_classes.Keys.Where(c => c != className && IsA(c, className)));
            return names.Select(n =>
            {
                var slots = SlotsOf(n);
                var children = names.Select((c, i) => new { c, i }).Where(x => _classes[x.c].Parent == n).Select(x => x.i).ToList();
                return new XElement(T + "ClassDefInfo_element",
                    new XElement(T + "class_parent_idx", names.IndexOf(_classes[n].Parent ?? "")),
                    new XElement(T + "class_child_cnt", children.Count),
                    new XElement(T + "class_name", n),
                    new XElement(T + "child_idx", children.Select(i => new XElement(B + "int_element", i))),
                    new XElement(T + "slots_count", slots.Count),
                    new XElement(T + "slots_list", slots.Select(s => new XElement(T + "items",
                        new XElement(T + "slot_name", s[0]), new XElement(T + "slot_type", s[1]), new XElement(T + "slot_rep_type", s[1]),
                        new XElement(T + "slot_flags", ""), new XElement(T + "slot_def_val", s[2] ?? "")))));
            });
        }
    }
}
