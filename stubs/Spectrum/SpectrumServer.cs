// Stand-in for the CA Spectrum OneClick RESTful web services ({base}/spectrum/restful/), in memory over HTTP on
// 127.0.0.1 with Basic auth: alarms (search with attribute filters and paging, acknowledge, update, clear), models
// (search, the is-managed attribute), devices, events and pull subscriptions on alarms.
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

namespace Spectrum.Server
{
    public class SpectrumServer : IDisposable
    {
        static readonly XNamespace R = "http://www.ca.com/spectrum/restful/schema/response";
        const string AlarmIdAttr = "0x11f9c", ClearableAttr = "0x11f9b", NameAttr = "0x1006e";

        readonly TcpListener listener;
        readonly string user, password;
        readonly object gate = new object();
        readonly Dictionary<string, Dictionary<string, string>> alarms = new Dictionary<string, Dictionary<string, string>>();
        readonly Dictionary<string, int> versions = new Dictionary<string, int>();
        readonly Dictionary<string, Dictionary<string, string>> models = new Dictionary<string, Dictionary<string, string>>();
        readonly HashSet<string> devices = new HashSet<string>();
        readonly Dictionary<string, List<string>> pages = new Dictionary<string, List<string>>();
        readonly Dictionary<string, Subscription> subscriptions = new Dictionary<string, Subscription>();
        public readonly List<XElement> Events = new List<XElement>();

        class Subscription { public XElement Request; public Dictionary<string, int> Seen; }

        public SpectrumServer(string user, string password, int port = 0)
        {
            this.user = user;
            this.password = password;
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}/spectrum/restful/";
        }

        public string Url { get; }

        public SpectrumServer Start()
        {
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => listener.Stop();

        /// <summary>Loads models and alarms from a seed document (see seed.xml).</summary>
        public void Load(string xml)
        {
            var seed = XDocument.Parse(xml).Root;
            foreach (var m in seed.Elements("model"))
                AddModel((string)m.Attribute("mh"), (bool?)m.Attribute("device") ?? false, Attrs(m));
            foreach (var a in seed.Elements("alarm"))
                AddAlarm((string)a.Attribute("id"), Attrs(a));
        }

        static Dictionary<string, string> Attrs(XElement e) => e.Elements("attribute").ToDictionary(x => (string)x.Attribute("id"), x => x.Value);

        public void AddModel(string mh, bool device, IDictionary<string, string> attributes)
        {
            lock (gate)
            {
                models[mh] = new Dictionary<string, string>(attributes);
                if (device) devices.Add(mh);
            }
        }

        public void AddAlarm(string id, IDictionary<string, string> attributes)
        {
            lock (gate)
            {
                alarms[id] = new Dictionary<string, string>(attributes) { [AlarmIdAttr] = id };
                versions[id] = 0;
            }
        }

        public Dictionary<string, string> Alarm(string id) { lock (gate) return alarms.TryGetValue(id, out var a) ? new Dictionary<string, string>(a) : null; }

        public Dictionary<string, string> Model(string mh) { lock (gate) return models.TryGetValue(mh, out var m) ? new Dictionary<string, string>(m) : null; }

        public void SetAlarmAttribute(string id, string attr, string value)
        {
            lock (gate)
            {
                alarms[id][attr] = value;
                versions[id]++;
            }
        }

        public int SubscriptionCount { get { lock (gate) return subscriptions.Count; } }

        public void RemoveAlarm(string id) { lock (gate) alarms.Remove(id); }

        // A plain HTTP/1.1 listener: Mono's HttpListener answers 411 to a PUT without a body and length, which is how
        // the pack's own alarm update and WCF's bodiless PUTs arrive.
        void Serve()
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); } catch { return; }
                new Thread(() => { using (client) Handle(client.GetStream()); }) { IsBackground = true }.Start();
            }
        }

        static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            int b;
            while ((b = stream.ReadByte()) >= 0 && b != '\n') if (b != '\r') line.Append((char)b);
            return line.ToString();
        }

        static byte[] ReadBody(Stream stream, Dictionary<string, string> headers)
        {
            var body = new MemoryStream();
            if (headers.TryGetValue("transfer-encoding", out var te) && te.Contains("chunked"))
                for (int size; (size = Convert.ToInt32(ReadLine(stream).Split(';')[0].Trim(), 16)) > 0; ReadLine(stream))
                    Copy(stream, body, size);
            else if (headers.TryGetValue("content-length", out var length))
                Copy(stream, body, int.Parse(length));
            return body.ToArray();
        }

        static void Copy(Stream from, Stream to, int count)
        {
            var buffer = new byte[count];
            for (int read = 0, n; read < count; read += n)
            {
                if ((n = from.Read(buffer, read, count - read)) <= 0) throw new EndOfStreamException();
                to.Write(buffer, read, n);
            }
        }

        void Handle(NetworkStream stream)
        {
            int status = 200;
            string text, extra = "";
            try
            {
                var start = ReadLine(stream).Split(' ');
                var headers = new Dictionary<string, string>();
                // Each header name keeps only its last value, so a repeated header is not combined
                // with the earlier ones as HTTP allows.
                for (var line = ReadLine(stream); line.Length > 0; line = ReadLine(stream))
                    headers[line.Substring(0, line.IndexOf(':')).Trim().ToLowerInvariant()] = line.Substring(line.IndexOf(':') + 1).Trim();
                if (headers.TryGetValue("expect", out var expect) && expect.StartsWith("100"))
                {
                    var go = Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n");
                    stream.Write(go, 0, go.Length);
                }
                var body = ReadBody(stream, headers);
                var uri = new Uri(new Uri(Url), start[1]);
                headers.TryGetValue("authorization", out var authorization);
                // The whole header is compared as one exact string, so a "basic" scheme in another
                // letter case is refused with 401 here, while HTTP treats the scheme name as
                // case-insensitive.
                if (authorization != "Basic " + Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + password)))
                {
                    status = 401;
                    text = "";
                    extra = "WWW-Authenticate: Basic realm=\"spectrum\"\r\n";
                }
                else if (!uri.AbsolutePath.StartsWith(new Uri(Url).AbsolutePath))
                {
                    status = 404;
                    text = "";
                }
                else
                {
                    var path = uri.AbsolutePath.Substring(new Uri(Url).AbsolutePath.Length).Trim('/');
                    var request = body.Length > 0 ? XElement.Parse(Encoding.UTF8.GetString(body)) : null;
                    XElement answer;
                    lock (gate) answer = Route(start[0], path.Split('/'), System.Web.HttpUtility.ParseQueryString(uri.Query), uri.Query, request);
                    if (answer == null) status = 404;
                    text = answer?.ToString(SaveOptions.DisableFormatting) ?? "";
                }
            }
            catch (Exception e)
            {
                status = 500;
                text = e.Message;
            }
            var content = Encoding.UTF8.GetBytes(text);
            // Every response carries Connection: close, and the connection is disposed after this
            // one exchange, so each request needs a new connection; an HTTP/1.1 server keeps
            // connections open by default.
            var head = Encoding.ASCII.GetBytes($"HTTP/1.1 {status} {(status == 200 ? "OK" : "Error")}\r\n{extra}Content-Type: application/xml; charset=UTF-8\r\nContent-Length: {content.Length}\r\nConnection: close\r\n\r\n");
            try
            {
                stream.Write(head, 0, head.Length);
                stream.Write(content, 0, content.Length);
            }
            catch (IOException) { }
        }

        XElement Route(string method, string[] path, System.Collections.Specialized.NameValueCollection query, string rawQuery, XElement body)
        {
            switch (method + " " + path[0])
            {
                case "POST alarms": return SearchAlarms(body);
                case "GET alarms": return Page(query["id"], int.Parse(query["start"]), int.Parse(query["throttlesize"]));
                case "PUT alarms": return UpdateAlarm(path[1], Pairs(rawQuery));
                case "DELETE alarms": return ClearAlarm(path[1]);
                case "POST models": return SearchModels(body);
                case "GET devices": return ModelList(devices.Where(models.ContainsKey).ToList(), new[] { query["attr"] }, 0, null);
                case "PUT model": return UpdateModel(path[1], Pairs(rawQuery));
                case "POST events": return CreateEvents(body);
                case "POST subscription": return Subscribe(body);
                case "GET subscription": return Pull(path[1]);
            }
            return null;
        }

        static List<KeyValuePair<string, string>> Pairs(string rawQuery)
        {
            var result = new List<KeyValuePair<string, string>>();
            string attr = null;
            foreach (var part in rawQuery.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var kv = part.Split(new[] { '=' }, 2);
                var value = Uri.UnescapeDataString(kv.Length > 1 ? kv[1] : "");
                if (kv[0] == "attr") attr = value;
                else if (kv[0] == "val" && attr != null) result.Add(new KeyValuePair<string, string>(attr, value));
            }
            return result;
        }

        // Alarms

        static IEnumerable<XElement> Named(XElement e, string name) => e == null ? Enumerable.Empty<XElement>() : e.Elements().Where(x => x.Name.LocalName == name);

        static string[] Requested(XElement request) => Named(request, "requested-attribute").Select(r => (string)r.Attribute("id")).ToArray();

        XElement SearchAlarms(XElement request)
        {
            var byId = Named(request, "alarms").Select(a => (string)a.Attribute("id")).ToList();
            var ids = byId.Count > 0 ? byId.Where(alarms.ContainsKey).ToList() : MatchingAlarms(request);
            return Page(Remember(ids, Requested(request)), 0, (int?)request.Attribute("throttlesize") ?? ids.Count);
        }

        List<string> MatchingAlarms(XElement request)
        {
            var filter = Named(request, "attribute-filter").FirstOrDefault();
            return alarms.Where(a => filter == null || Matches(filter, a.Value)).Select(a => a.Key).ToList();
        }

        string Remember(List<string> ids, string[] requested)
        {
            var key = Guid.NewGuid().ToString("N");
            pages[key] = new List<string> { string.Join(",", requested) }.Concat(ids).ToList();
            return key;
        }

        XElement Page(string key, int start, int size)
        {
            if (!pages.TryGetValue(key, out var set)) return null;
            var requested = set[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var ids = set.Skip(1).ToList();
            var list = new XElement(R + "alarm-response-list", new XAttribute("total-alarms", ids.Count),
                new XElement(R + "alarm-responses", ids.Skip(start).Take(size).Where(alarms.ContainsKey).Select(id => AlarmElement(id, requested))));
            if (start + size < ids.Count)
                list.Add(new XElement(R + "link", new XAttribute("rel", "next"), new XAttribute("type", "application/xml"),
                    new XAttribute("href", $"{Url}alarms/?id={key}&start={start + size}&throttlesize={size}")));
            return list;
        }

        XElement AlarmElement(string id, IEnumerable<string> requested) =>
            new XElement(R + "alarm", new XAttribute("id", id),
                requested.Where(alarms[id].ContainsKey).Select(a => new XElement(R + "attribute", new XAttribute("id", a), alarms[id][a])));

        XElement UpdateAlarm(string id, List<KeyValuePair<string, string>> values)
        {
            var list = new XElement(R + "alarm-update-response-list", new XElement(R + "alarm-responses"));
            if (!alarms.ContainsKey(id)) return list;
            foreach (var kv in values) SetAlarmAttribute(id, kv.Key, kv.Value);
            list.Element(R + "alarm-responses").Add(new XElement(R + "alarm", new XAttribute("id", id), new XAttribute("error", "Success")));
            return list;
        }

        XElement ClearAlarm(string id)
        {
            var answer = new XElement(R + "delete-alarm-response", new XAttribute("id", id));
            if (!alarms.TryGetValue(id, out var alarm))
                answer.Add(new XAttribute("error", "NoSuchAlarm"), new XElement(R + "error-message", "No such alarm."));
            else if (alarm.TryGetValue(ClearableAttr, out var clearable) && clearable == "false")
                answer.Add(new XAttribute("error", "Failure"), new XElement(R + "error-message", "This alarm is not user clearable."));
            else
            {
                alarms.Remove(id);
                answer.Add(new XAttribute("error", "Success"));
            }
            return answer;
        }

        // Models, devices and events

        XElement SearchModels(XElement request)
        {
            var filter = Named(Named(Named(request, "target-models").FirstOrDefault(), "models-search").FirstOrDefault(), "search-criteria").FirstOrDefault();
            var handles = Named(Named(request, "target-models").FirstOrDefault(), "model").Select(m => (string)m.Attribute("mh")).ToList();
            var found = handles.Count > 0 ? handles.Where(models.ContainsKey).ToList()
                : models.Where(m => filter == null || Matches(filter, m.Value)).Select(m => m.Key).ToList();
            return ModelList(found, Requested(request), (int?)request.Attribute("throttlesize") ?? 0, "models");
        }

        XElement ModelList(List<string> handles, string[] requested, int size, string resource)
        {
            var shown = size > 0 ? handles.Take(size).ToList() : handles;
            var list = new XElement(R + "model-response-list", new XAttribute("total-models", handles.Count),
                new XElement(R + "model-responses", shown.Select(mh => new XElement(R + "model", new XAttribute("mh", mh),
                    requested.Where(models[mh].ContainsKey).Select(a => new XElement(R + "attribute", new XAttribute("id", a), models[mh][a]))))));
            if (shown.Count < handles.Count)
                list.Add(new XElement(R + "link", new XAttribute("rel", "next"), new XAttribute("href", $"{Url}{resource}?start={size}&throttlesize={size}")));
            return list;
        }

        XElement UpdateModel(string mh, List<KeyValuePair<string, string>> values)
        {
            var list = new XElement(R + "model-update-response-list", new XElement(R + "model-responses"));
            if (!models.ContainsKey(mh)) return list;
            foreach (var kv in values) models[mh][kv.Key] = kv.Value;
            list.Element(R + "model-responses").Add(new XElement(R + "model", new XAttribute("mh", mh)));
            return list;
        }

        XElement CreateEvents(XElement request)
        {
            var list = new XElement(R + "event-response-list");
            foreach (var evt in Named(request, "event"))
            {
                var targets = Named(Named(evt, "target-models").FirstOrDefault(), "model").Select(m => (string)m.Attribute("mh")).ToList();
                var error = targets.Count == 0 ? "NoTargetSpecified" : targets.All(models.ContainsKey) ? "Success" : "NoTargetFound";
                var id = error == "Success" ? Guid.NewGuid().ToString() : "";
                if (error == "Success") Events.Add(new XElement(evt) { Name = "event" });
                list.Add(new XElement(R + "event-response", new XAttribute("id", id), new XAttribute("error", error)));
            }
            return list;
        }

        // Pull subscriptions: each pull reports the alarms that began to match (added, preexisting="false"), changed
        // while matching (added, preexisting="true") or stopped matching or were cleared (removed) since the last one.

        XElement Subscribe(XElement request)
        {
            var alarmRequest = Named(request, "alarm-request").FirstOrDefault();
            var preexisting = (bool?)request.Attribute("send-preexisting-instances") ?? false;
            var id = Guid.NewGuid().ToString("N");
            subscriptions[id] = new Subscription
            {
                Request = alarmRequest,
                Seen = preexisting ? new Dictionary<string, int>() : MatchingAlarms(alarmRequest).ToDictionary(a => a, a => versions[a])
            };
            return new XElement(R + "subscription-response", new XElement(R + "subscription-id", id));
        }

        XElement Pull(string id)
        {
            if (!subscriptions.TryGetValue(id, out var s)) return null;
            var requested = Requested(s.Request);
            var now = MatchingAlarms(s.Request).ToDictionary(a => a, a => versions[a]);
            var list = new XElement(R + "notification-list");
            foreach (var a in now.Where(a => !s.Seen.TryGetValue(a.Key, out var v) || v != a.Value))
                list.Add(new XElement(R + "added-instance", new XAttribute("preexisting", s.Seen.ContainsKey(a.Key) ? "true" : "false"), AlarmElement(a.Key, requested)));
            foreach (var gone in s.Seen.Keys.Where(a => !now.ContainsKey(a)))
                list.Add(new XElement(R + "removed-instance", new XElement(R + "alarm", new XAttribute("id", gone))));
            s.Seen = now;

            return list;
        }

        // Filters: and, or, not and the comparisons of the filter schema on one attribute.

        static bool Matches(XElement e, Dictionary<string, string> attributes)
        {
            switch (e.Name.LocalName)
            {
                case "and": return e.Elements().All(x => Matches(x, attributes));
                case "or": return e.Elements().Any(x => Matches(x, attributes));
                case "not": return !e.Elements().All(x => Matches(x, attributes));
                case "attribute-filter":
                case "search-criteria":
                case "filtered-models": return e.Elements().All(x => Matches(x, attributes));
            }
            var attribute = e.Elements().FirstOrDefault(x => x.Name.LocalName == "attribute");
            if (attribute == null) return false;
            var wanted = attribute.Elements().FirstOrDefault(x => x.Name.LocalName == "value")?.Value ?? "";
            attributes.TryGetValue((string)attribute.Attribute("id"), out var actual);
            actual = actual ?? "";
            var op = e.Name.LocalName;
            var ignoreCase = op.EndsWith("-ignore-case");
            var cmp = ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            switch (ignoreCase ? op.Substring(0, op.Length - "-ignore-case".Length) : op)
            {
                case "equals": return string.Equals(actual, wanted, cmp);
                case "does-not-equal": return !string.Equals(actual, wanted, cmp);
                case "has-substring": return actual.IndexOf(wanted, cmp) >= 0;
                case "does-not-have-substring": return actual.IndexOf(wanted, cmp) < 0;
                case "has-prefix": return actual.StartsWith(wanted, cmp);
                case "does-not-have-prefix": return !actual.StartsWith(wanted, cmp);
                case "has-suffix": return actual.EndsWith(wanted, cmp);
                case "does-not-have-suffix": return !actual.EndsWith(wanted, cmp);
                case "greater-than": return Compare(actual, wanted) > 0;
                case "greater-than-or-equals": return Compare(actual, wanted) >= 0;
                case "less-than": return Compare(actual, wanted) < 0;
                case "less-than-or-equals": return Compare(actual, wanted) <= 0;
            }
            throw new InvalidOperationException("Unsupported filter operator: " + op);
        }

        static int Compare(string a, string b) =>
            double.TryParse(a, NumberStyles.Float, CultureInfo.InvariantCulture, out var x) && double.TryParse(b, NumberStyles.Float, CultureInfo.InvariantCulture, out var y)
                ? x.CompareTo(y) : string.CompareOrdinal(a, b);
    }
}
