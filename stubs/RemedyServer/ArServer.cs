// Stand-in for a BMC Remedy AR System server: forms (regular, join, view, display-only), their fields,
// entries (a field with "auto" gets its prefix and a unique tail when created empty), attachments and
// applications, kept in memory and served over HTTP on 127.0.0.1, as ArClient
// calls it. Entries are filtered by AR-style qualifications (Qualification.cs), sorted and paged.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace RemedyServer
{
    public class ArForm
    {
        public string Name;
        public string Kind = "regular";
        public JArray Fields = new JArray();
        public readonly List<KeyValuePair<string, JObject>> Entries = new List<KeyValuePair<string, JObject>>();
        public int NextId = 1;

        public JObject Field(uint id) => Fields.OfType<JObject>().FirstOrDefault(f => (uint)f["id"] == id);
        public JObject Field(string name) => Fields.OfType<JObject>().FirstOrDefault(f => (string)f["name"] == name);
    }

    public class ArServer : IDisposable
    {
        private readonly string _user;
        private readonly string _password;
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly Dictionary<string, List<string>> _applications = new Dictionary<string, List<string>>();
        private readonly Dictionary<string, ArForm> _forms = new Dictionary<string, ArForm>();

        public ArServer(string user, string password, int port)
        {
            _user = user;
            _password = password;
            Port = port == 0 ? FreePort() : port;
            _listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
        }

        public int Port { get; }
        public string Server => "127.0.0.1:" + Port;

        /// <summary>Loads applications and forms (with their fields and entries) from seed JSON.</summary>
        public ArServer Load(string json)
        {
            var seed = JObject.Parse(json);
            lock (_lock)
            {
                foreach (var app in (JObject)seed["applications"] ?? new JObject())
                    _applications[app.Key] = app.Value.ToObject<List<string>>();
                foreach (JObject f in (JArray)seed["forms"] ?? new JArray())
                {
                    var form = new ArForm { Name = (string)f["name"], Kind = (string)f["kind"] ?? "regular", Fields = (JArray)f["fields"] };
                    _forms[form.Name] = form;
                    foreach (JObject entry in (JArray)f["entries"] ?? new JArray()) Create(form, entry, _user);
                }
            }
            return this;
        }

        public ArServer Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                JObject reply;
                try
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                    var args = JObject.Parse(body);
                    if ((string)args["user"] != _user || (string)args["password"] != _password)
                        throw new ArException("ERROR (623): Authentication failed; " + (string)args["user"]);
                    lock (_lock) reply = new JObject { ["result"] = Dispatch(context.Request.Url.AbsolutePath.Trim('/'), args) };
                    context.Response.StatusCode = 200;
                }
                catch (Exception e)
                {
                    reply = new JObject { ["error"] = e.Message };
                    context.Response.StatusCode = 500;
                }
                var bytes = Encoding.UTF8.GetBytes(reply.ToString(Formatting.None));
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        private JToken Dispatch(string operation, JObject args)
        {
            var user = (string)args["user"];
            switch (operation)
            {
                case "login": return null;
                case "applications": return new JArray(_applications.Keys.OrderBy(x => x));
                case "forms":
                    var regular = (string)args["kind"] == "regular";
                    return new JArray(_forms.Values.Where(f => regular ? f.Kind == "regular" : f.Kind != "display").Select(f => f.Name));
                case "appforms":
                    List<string> names;
                    if (!_applications.TryGetValue((string)args["application"], out names))
                        throw new ArException("ERROR (303): Form does not exist on server; " + (string)args["application"]);
                    return new JArray(names);
                case "fields": return Form(args).Fields;
                case "entries": return Entries(Form(args), args, user);
                case "create": return Create(Form(args), (JObject)args["values"], user);
                case "set": Set(Form(args), Entry(Form(args), (string)args["id"]), (JObject)args["values"], user, false); return null;
                case "delete":
                    var form = Form(args);
                    form.Entries.Remove(form.Entries.First(x => x.Value == Entry(form, (string)args["id"])));
                    return null;
                case "attachment": return Entry(Form(args), (string)args["id"])[(string)args["field"]] as JObject;
                default: throw new ArException("ERROR (1): Unknown call " + operation);
            }
        }

        private ArForm Form(JObject args)
        {
            ArForm form;
            if (!_forms.TryGetValue((string)args["form"] ?? string.Empty, out form))
                throw new ArException("ERROR (303): Form does not exist on server; " + (string)args["form"]);
            return form;
        }

        private static JObject Entry(ArForm form, string id)
        {
            var entry = form.Entries.FirstOrDefault(x => x.Key == id).Value;
            if (entry == null) throw new ArException("ERROR (302): Entry does not exist in database; " + id);
            return entry;
        }

        /// <summary>
        /// A join form keeps entries of its own here; AR System stores a join's data in the forms
        /// it joins and builds the entry id from theirs.
        /// </summary>
        private string Create(ArForm form, JObject values, string user)
        {
            if (form.Kind == "display") throw new ArException("ERROR (9): Display-only forms hold no entries; " + form.Name);
            // Ids here are always fifteen zero-padded digits; AR System can put a prefix from the
            // Request ID field's default in front and pad only the remaining digits.
            var id = (form.NextId++).ToString("D15");
            var now = Now();
            var entry = new JObject { ["1"] = id, ["3"] = now, ["5"] = user, ["6"] = now };
            foreach (JObject field in form.Fields)
                if (field["default"] != null) entry[(string)field["id"]] = field["default"];
            Set(form, entry, values, user, true);
            foreach (JObject field in form.Fields)
                if (field["auto"] != null && entry[(string)field["id"]] == null)
                    entry[(string)field["id"]] = (string)field["auto"] + Guid.NewGuid().ToString("N").ToUpperInvariant();
            foreach (JObject field in form.Fields)
                if ((int?)field["option"] == 1 && entry[(string)field["id"]] == null)
                    throw new ArException("ERROR (326): Required field cannot be blank.; " + (string)field["id"]);
            form.Entries.Add(new KeyValuePair<string, JObject>(id, entry));
            return id;
        }

        private static void Set(ArForm form, JObject entry, JObject values, string user, bool creating)
        {
            foreach (var value in values ?? new JObject())
            {
                var field = form.Field(uint.Parse(value.Key));
                if (field == null) throw new ArException("ERROR (314): Field does not exist on current form; " + value.Key);
                if (!creating && (value.Key == "1" || value.Key == "3" || value.Key == "6") && !JToken.DeepEquals(entry[value.Key], value.Value))
                    throw new ArException("ERROR (50): Field is read only; " + value.Key);
                if ((int)field["type"] == 5 && value.Value.Type == JTokenType.String)
                {
                    // A diary keeps its history: each value set is appended with time and user.
                    entry[value.Key] = (string)entry[value.Key] + Now() + "\u0004" + user + "\u0004" + (string)value.Value + "\u0003";
                    continue;
                }
                entry[value.Key] = value.Value.Type == JTokenType.Null ? null : value.Value;
            }
            entry["5"] = user;
            entry["6"] = Math.Max(Now(), (long?)entry["6"] ?? 0);
        }

        private static JArray Entries(ArForm form, JObject args, string user)
        {
            var matches = Qualification.Parse((string)args["qualification"], form, user);
            var sort = ((uint?)args["sort"] ?? 1u).ToString();
            var found = form.Entries.Select(x => x.Value).Where(matches).ToList();
            found.Sort((a, b) => Qualification.Compare(a[sort], b[sort]));
            if ((bool?)args["ascending"] == false) found.Reverse();
            IEnumerable<JObject> page = found.Skip((int?)args["first"] ?? 0);
            if (((int?)args["max"] ?? 0) > 0) page = page.Take((int)args["max"]);
            var fields = ((JArray)args["fields"] ?? new JArray()).Select(x => (string)x).ToList();
            return new JArray(page.Select(e => new JObject
            {
                ["id"] = e["1"],
                ["values"] = new JObject(e.Properties().Where(p => fields.Count == 0 || fields.Contains(p.Name)).Select(p => new JProperty(p.Name, p.Value)))
            }));
        }

        private static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        private static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}
