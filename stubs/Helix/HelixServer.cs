// Stand-in for the BMC Helix ITSM (AR System) REST API, in memory over HTTP on 127.0.0.1: the JWT login
// (api/jwt/login), entries under api/arsys/v1.0 and api/arsys/v1 (create, read, query with q, fields,
// offset, limit and sort and a next link, update, delete, attachment upload by multipart PUT and download),
// fields/{form} and menu/{name} of v1.0, and the "AR System Metadata: ..." forms that v1 reads, made from
// the forms held. Forms, fields, stored entries (keyed by field id) and the qualification reader are the
// AR System stand-in's (stubs/RemedyServer); the REST side names fields and enum values as the API does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RemedyServer;

namespace HelixStub
{
    public class HelixServer : IDisposable
    {
        private static readonly string[] TypeNames =
            { "NULL", "KEYWORD", "INTEGER", "REAL", "CHAR", "DIARY", "ENUM", "TIME", "BITMASK", "BYTES", "DECIMAL", "ATTACHMENT", "CURRENCY", "DATE", "TIME_OF_DAY" };
        private static readonly string[] OptionNames = { "", "REQUIRED", "OPTIONAL", "SYSTEM", "DISPLAY" };
        private const string View = "Default Admin View";

        private readonly string _user;
        private readonly string _password;
        private readonly HttpListener _listener = new HttpListener();
        private readonly object _lock = new object();
        private readonly List<ArForm> _forms = new List<ArForm>();
        private readonly Dictionary<string, JArray> _menus = new Dictionary<string, JArray>();
        private readonly Dictionary<string, byte[]> _attachments = new Dictionary<string, byte[]>();
        private readonly HashSet<string> _tokens = new HashSet<string>();

        public HelixServer(string user, string password, int port)
        {
            _user = user;
            _password = password;
            Port = port == 0 ? FreePort() : port;
            _listener.Prefixes.Add(Url + "/");
        }

        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port;

        /// <summary>Number of logins served, so a caller can see a token being reused.</summary>
        public int Logins { get; private set; }

        /// <summary>Loads forms (fields with id, name, type, option, label, default, enum, menu; entries keyed by field id) and menus.</summary>
        public HelixServer Load(string json)
        {
            var seed = JObject.Parse(json);
            lock (_lock)
            {
                foreach (JObject m in (JArray)seed["menus"] ?? new JArray()) _menus[(string)m["name"]] = (JArray)m["items"];
                foreach (JObject f in (JArray)seed["forms"] ?? new JArray())
                {
                    var form = new ArForm { Name = (string)f["name"], Fields = (JArray)f["fields"] };
                    _forms.Add(form);
                    foreach (JObject entry in (JArray)f["entries"] ?? new JArray()) Create(form, entry);
                }
            }
            return this;
        }

        public HelixServer Start()
        {
            _listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
            return this;
        }

        public void Dispose() => _listener.Close();

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try { context = _listener.GetContext(); }
                catch (Exception) { return; }
                var response = context.Response;
                try
                {
                    lock (_lock) Handle(context.Request, response);
                }
                catch (ArException e)
                {
                    var number = e.Message.StartsWith("ERROR (") ? e.Message.Substring(7, e.Message.IndexOf(')') - 7) : "0";
                    // The whole detail after the message number goes into messageText here. The
                    // real API puts the base message in messageText and the appended detail in a
                    // separate messageAppendedText, which this stub never sends.
                    Write(response, number == "302" ? 404 : number == "623" ? 401 : 400, new JArray(new JObject
                    {
                        ["messageType"] = "ERROR",
                        ["messageText"] = e.Message.Substring(e.Message.IndexOf(')') + 1).Trim(),
                        ["messageNumber"] = int.Parse(number)
                    }));
                }
                catch (Exception e)
                {
                    Write(response, 500, new JArray(new JObject { ["messageType"] = "ERROR", ["messageText"] = e.Message }));
                }
            }
        }

        private void Handle(HttpListenerRequest request, HttpListenerResponse response)
        {
            var path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToList();
            if (path.Count == 3 && path[0] == "api" && path[1] == "jwt" && path[2] == "login" && request.HttpMethod == "POST")
            {
                var form = HttpUtility.ParseQueryString(new StreamReader(request.InputStream).ReadToEnd());
                if (form["username"] != _user || form["password"] != _password)
                    throw new ArException("ERROR (623): Authentication failed");
                // Tokens here never expire and stay valid until the server is disposed, unlike the
                // real JWT login, whose tokens time out. There is also no api/jwt/logout route, so
                // a logout call gets an error rather than ending the session.
                var token = Guid.NewGuid().ToString("N");
                _tokens.Add(token);
                Logins++;
                Write(response, 200, token);
                return;
            }
            var authorization = request.Headers["Authorization"] ?? string.Empty;
            if (!authorization.StartsWith("AR-JWT ") || !_tokens.Contains(authorization.Substring(7)))
                throw new ArException("ERROR (623): Authentication failed");
            if (path.Count < 5 || path[0] != "api" || path[1] != "arsys" || (path[2] != "v1" && path[2] != "v1.0"))
                throw new ArException("ERROR (404): No such resource; " + request.Url.AbsolutePath);
            var name = path[4];
            var query = request.QueryString;
            switch (path[3] + "/" + path.Count + "/" + request.HttpMethod)
            {
                case "entry/5/GET":
                    Write(response, 200, Entries(Form(name), request.Url, query));
                    return;
                case "entry/5/POST":
                    var id = Create(Form(name), FromRest(Form(name), (JObject)JObject.Parse(Body(request))["values"]));
                    response.Headers["Location"] = Url + "/api/arsys/" + path[2] + "/entry/" + Uri.EscapeDataString(name) + "/" + id;
                    Write(response, 201, null);
                    return;
                case "entry/6/GET":
                    var entry = Entry(Form(name), path[5]);
                    Write(response, 200, new JObject { ["values"] = ToRest(Form(name), entry, Fields(query)), ["_links"] = new JObject() });
                    return;
                case "entry/6/PUT":
                    Update(Form(name), path[5], request);
                    Write(response, 204, null);
                    return;
                case "entry/6/DELETE":
                    var target = Form(name);
                    Entry(target, path[5]);
                    target.Entries.RemoveAll(x => x.Key == path[5]);
                    Write(response, 204, null);
                    return;
                case "entry/8/GET":
                    var owner = Form(name);
                    Entry(owner, path[5]);
                    var field = Field(owner, path[7]);
                    if (!_attachments.TryGetValue(owner.Name + "|" + path[5] + "|" + field["id"], out var content))
                        throw new ArException("ERROR (302): Entry does not exist in database; no attachment in " + path[7]);
                    response.ContentType = "application/octet-stream";
                    response.StatusCode = 200;
                    response.OutputStream.Write(content, 0, content.Length);
                    response.Close();
                    return;
                case "fields/5/GET":
                    Write(response, 200, new JArray(Form(name).Fields.OfType<JObject>().Select(FieldMetadata)));
                    return;
                case "menu/5/GET":
                    Menu(name);
                    Write(response, 200, new JObject { ["name"] = name, ["menu_type"] = "List" });
                    return;
                case "menu/5/POST":
                    Write(response, 200, new JObject
                    {
                        ["items"] = new JArray(Menu(name).Select(x => new JObject { ["label"] = x, ["value"] = x, ["type"] = "Value" }))
                    });
                    return;
                default:
                    throw new ArException("ERROR (404): No such resource; " + request.HttpMethod + " " + request.Url.AbsolutePath);
            }
        }

        private JArray Menu(string name) =>
            _menus.TryGetValue(name, out var items) ? items : throw new ArException("ERROR (302): Entry does not exist in database; menu " + name);

        private ArForm Form(string name)
        {
            if (name.StartsWith("AR System Metadata: ")) return Metadata(name.Substring(20));
            return _forms.FirstOrDefault(f => f.Name == name) ?? throw new ArException("ERROR (303): Form does not exist on server; " + name);
        }

        private static JObject Field(ArForm form, string nameOrId) =>
            (uint.TryParse(nameOrId, out var id) ? form.Field(id) : form.Field(nameOrId))
            ?? throw new ArException("ERROR (314): Field does not exist on current form; " + nameOrId);

        private static JObject Entry(ArForm form, string id) =>
            form.Entries.FirstOrDefault(x => x.Key == id).Value ?? throw new ArException("ERROR (302): Entry does not exist in database; " + id);

        private string Create(ArForm form, JObject values)
        {
            var id = (form.NextId++).ToString("D15");
            var now = Now();
            var entry = new JObject { ["1"] = id, ["2"] = _user, ["3"] = now, ["5"] = _user, ["6"] = now };
            foreach (JObject field in form.Fields)
                if (field["default"] != null) entry[(string)field["id"]] = field["default"];
            foreach (var value in values) entry[value.Key] = value.Value;
            foreach (JObject field in form.Fields)
                if ((int?)field["option"] == 1 && (entry[(string)field["id"]] == null || entry[(string)field["id"]].Type == JTokenType.Null))
                    throw new ArException("ERROR (326): Required field cannot be blank.; " + (string)field["name"]);
            form.Entries.Add(new KeyValuePair<string, JObject>(id, entry));
            return id;
        }

        private void Update(ArForm form, string id, HttpListenerRequest request)
        {
            var entry = Entry(form, id);
            var files = new Dictionary<string, byte[]>();
            JObject body;
            if ((request.ContentType ?? string.Empty).StartsWith("multipart/form-data"))
            {
                var parts = Multipart(request);
                body = JObject.Parse(Encoding.UTF8.GetString(parts["entry"]));
                foreach (var part in parts.Where(p => p.Key.StartsWith("attach-"))) files[part.Key.Substring(7)] = part.Value;
            }
            else body = JObject.Parse(Body(request));
            var values = FromRest(form, (JObject)body["values"]);
            foreach (var file in files)
            {
                var field = Field(form, file.Key);
                var key = (string)field["id"];
                if ((int)field["type"] != 11) throw new ArException("ERROR (8940): Not an attachment field; " + file.Key);
                _attachments[form.Name + "|" + id + "|" + key] = file.Value;
                values[key] = new JObject { ["name"] = (string)values[key] ?? file.Key, ["sizeBytes"] = file.Value.Length };
            }
            foreach (var value in values)
            {
                if ((value.Key == "1" || value.Key == "3") && !JToken.DeepEquals(entry[value.Key], value.Value))
                    throw new ArException("ERROR (50): Field is read only; " + value.Key);
                entry[value.Key] = value.Value;
            }
            entry["5"] = _user;
            entry["6"] = Now();
        }

        /// <summary>Query with q, fields=values(...), offset, limit and sort=field.asc|desc; a next link while a limited page leaves entries.</summary>
        private JObject Entries(ArForm form, Uri url, System.Collections.Specialized.NameValueCollection query)
        {
            var matches = Qualification.Parse(query["q"], form, _user);
            var found = form.Entries.Select(x => x.Value).Where(matches).ToList();
            var sort = query["sort"];
            if (!string.IsNullOrEmpty(sort))
            {
                var dot = sort.LastIndexOf('.');
                var key = (string)Field(form, dot < 0 ? sort : sort.Substring(0, dot))["id"];
                found = found.OrderBy(e => e[key], Comparer<JToken>.Create(Qualification.Compare)).ToList();
                if (dot >= 0 && sort.Substring(dot + 1).Equals("desc", StringComparison.OrdinalIgnoreCase)) found.Reverse();
            }
            var offset = int.TryParse(query["offset"], out var o) ? o : 0;
            // As in AR System, a limit of 0 (or none) means no limit.
            var limit = int.TryParse(query["limit"], out var l) && l > 0 ? l : int.MaxValue;
            var page = found.Skip(offset).Take(limit).ToList();
            var links = new JObject();
            if (limit != int.MaxValue && offset + limit < found.Count)
            {
                var next = HttpUtility.ParseQueryString(url.Query);
                next["offset"] = (offset + limit).ToString(CultureInfo.InvariantCulture);
                links["next"] = new JArray(new JObject { ["href"] = url.GetLeftPart(UriPartial.Path) + "?" + next });
            }
            var fields = Fields(query);
            return new JObject
            {
                ["entries"] = new JArray(page.Select(e => new JObject { ["values"] = ToRest(form, e, fields), ["_links"] = new JObject() })),
                ["_links"] = links
            };
        }

        private static List<string> Fields(System.Collections.Specialized.NameValueCollection query)
        {
            var text = query["fields"];
            if (string.IsNullOrEmpty(text)) return null;
            if (text.StartsWith("values(") && text.EndsWith(")")) text = text.Substring(7, text.Length - 8);
            return text.Split(',').Select(x => x.Trim()).ToList();
        }

        /// <summary>Stored values (by id) as the API gives them: by field name, enum values by name.</summary>
        private static JObject ToRest(ArForm form, JObject entry, List<string> only)
        {
            var values = new JObject();
            foreach (JObject field in form.Fields)
            {
                var name = (string)field["name"];
                if (only != null && !only.Contains(name) && !only.Contains((string)field["id"])) continue;
                var value = entry[(string)field["id"]];
                if ((int)field["type"] == 6 && value != null && value.Type == JTokenType.Integer) value = EnumName(field, (long)value) ?? value;
                values[name] = value == null ? JValue.CreateNull() : value.DeepClone();
            }
            return values;
        }

        /// <summary>Values sent by field name or id, as stored: enum names as their numbers, times as UTC text.</summary>
        private static JObject FromRest(ArForm form, JObject values)
        {
            var stored = new JObject();
            foreach (var value in values ?? new JObject())
            {
                var field = Field(form, value.Key);
                var token = value.Value;
                var type = (int)field["type"];
                if (type == 6 && token.Type == JTokenType.String)
                    token = EnumNumber(field, (string)token) ?? throw new ArException("ERROR (306): Value does not fall within the limits specified for the field; " + value.Key);
                if (type == 7 && (token.Type == JTokenType.Date || token.Type == JTokenType.String))
                    token = DateTimeOffset.Parse(token.ToString(Formatting.None).Trim('"'), CultureInfo.InvariantCulture).ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffZ");
                stored[(string)field["id"]] = token;
            }
            return stored;
        }

        private static JToken EnumName(JObject field, long number)
        {
            var items = (JArray)field["enum"] ?? new JArray();
            for (var i = 0; i < items.Count; i++)
                if ((items[i].Type == JTokenType.Object ? (long)items[i]["number"] : i) == number)
                    return items[i].Type == JTokenType.Object ? items[i]["name"] : items[i];
            return null;
        }

        private static JToken EnumNumber(JObject field, string name)
        {
            var items = (JArray)field["enum"] ?? new JArray();
            for (var i = 0; i < items.Count; i++)
                if ((items[i].Type == JTokenType.Object ? (string)items[i]["name"] : (string)items[i]) == name)
                    return items[i].Type == JTokenType.Object ? (long)items[i]["number"] : i;
            return null;
        }

        private static IEnumerable<JToken> Selection(JObject field)
        {
            var items = (JArray)field["enum"] ?? new JArray();
            return items.Select((x, i) => (JToken)new JObject
            {
                ["id"] = x.Type == JTokenType.Object ? (long)x["number"] : i,
                ["name"] = x.Type == JTokenType.Object ? x["name"] : x
            });
        }

        /// <summary>One field as v1.0's fields/{form} describes it.</summary>
        private static JObject FieldMetadata(JObject field)
        {
            var type = (int)field["type"];
            return new JObject
            {
                ["id"] = field["id"],
                ["name"] = field["name"],
                ["datatype"] = TypeNames[type],
                ["field_option"] = OptionNames[(int?)field["option"] ?? 2],
                ["default_value"] = type == 6 && field["default"] != null ? EnumName(field, (long)field["default"]) : field["default"],
                ["CreateMode"] = (bool?)field["protected"] == true ? "PROTECTED_AT_CREATE" : "OPEN_AT_CREATE",
                ["help_text"] = field["help"],
                ["limit"] = new JObject
                {
                    ["max_length"] = field["maxLength"] ?? 0,
                    ["char_menu"] = field["menu"],
                    ["selection_values"] = new JArray(Selection(field))
                },
                ["display_properties"] = new JObject { [View] = new JObject { ["LABEL"] = field["label"] ?? field["name"] } }
            };
        }

        /// <summary>The "AR System Metadata:" forms of v1, made from the forms and menus held.</summary>
        private ArForm Metadata(string name)
        {
            var schemas = _forms.Select((f, i) => new { Form = f, Id = i + 1 }).ToList();
            var menus = _menus.Keys.Select((m, i) => new { Name = m, Id = i + 1 }).ToList();
            var fields = schemas.SelectMany(s => s.Form.Fields.OfType<JObject>().Select(f => new { s.Id, Field = f })).ToList();
            switch (name)
            {
                case "arschema":
                    return Table(name, "name,Schema ID,schemaType,defaultVui", schemas.Select(s => new object[] { s.Form.Name, s.Id, 1, View }));
                case "vui":
                    return Table(name, "vuiId,vuiName,schemaId", schemas.Select(s => new object[] { s.Id, View, s.Id }));
                case "field":
                    return Table(name, "schemaId,fieldId,fieldName,datatype,fOption,defaultValue,create_mode,helpText", fields.Select(x => new object[]
                    {
                        x.Id, x.Field["id"], x.Field["name"], x.Field["type"], x.Field["option"] ?? 2, x.Field["default"],
                        (bool?)x.Field["protected"] == true ? 1 : 0, x.Field["help"]
                    }));
                case "field_char":
                    return Table(name, "schemaId,fieldId,charMenu,menuStyle,maxLength", fields.Where(x => (int)x.Field["type"] == 4)
                        .Select(x => new object[] { x.Id, x.Field["id"], x.Field["menu"], 1, x.Field["maxLength"] ?? 0 }));
                case "field_enum_values":
                    return Table(name, "schemaId,fieldId,enumId,value", fields.Where(x => (int)x.Field["type"] == 6)
                        .SelectMany(x => Selection(x.Field).Select(v => new object[] { x.Id, x.Field["id"], v["id"], v["name"] })));
                case "field_dispprop":
                    return Table(name, "schemaId,fieldId,label,vuiId", fields.Select(x => new object[] { x.Id, x.Field["id"], x.Field["label"] ?? x.Field["name"], x.Id }));
                case "char_menu":
                    return Table(name, "name,Char Menu ID,menuType", menus.Select(m => new object[] { m.Name, m.Id, 1 }));
                case "char_menu_list":
                    return Table(name, "charMenuId,value,label", menus.SelectMany(m => _menus[m.Name].Select(v => new object[] { m.Id, v, v })));
                default:
                    throw new ArException("ERROR (303): Form does not exist on server; AR System Metadata: " + name);
            }
        }

        private static ArForm Table(string name, string columns, IEnumerable<object[]> rows)
        {
            var names = columns.Split(',');
            var form = new ArForm { Name = "AR System Metadata: " + name };
            var probe = rows.ToList();
            for (var i = 0; i < names.Length; i++)
            {
                var numeric = probe.Count > 0 && probe.All(r => r[i] == null || r[i] is int || (r[i] is JToken t && (t.Type == JTokenType.Integer || t.Type == JTokenType.Null)));
                form.Fields.Add(new JObject { ["id"] = i + 1, ["name"] = names[i], ["type"] = numeric ? 2 : 4 });
            }
            foreach (var row in probe)
            {
                var entry = new JObject();
                for (var i = 0; i < names.Length; i++) entry[(i + 1).ToString()] = row[i] == null ? JValue.CreateNull() : JToken.FromObject(row[i]);
                form.Entries.Add(new KeyValuePair<string, JObject>((form.NextId++).ToString("D15"), entry));
            }
            return form;
        }

        /// <summary>multipart/form-data parts by name.</summary>
        private static Dictionary<string, byte[]> Multipart(HttpListenerRequest request)
        {
            var boundary = request.ContentType.Split(';').Select(x => x.Trim()).First(x => x.StartsWith("boundary=")).Substring(9).Trim('"');
            var data = new MemoryStream();
            request.InputStream.CopyTo(data);
            var bytes = data.ToArray();
            var text = Encoding.GetEncoding("ISO-8859-1").GetString(bytes);
            var parts = new Dictionary<string, byte[]>();
            foreach (var part in text.Split(new[] { "--" + boundary }, StringSplitOptions.None))
            {
                var split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split < 0) continue;
                var headers = part.Substring(0, split);
                var at = headers.IndexOf("name=", StringComparison.Ordinal);
                if (at < 0) continue;
                var partName = headers.Substring(at + 5).Split(';', '\r')[0].Trim('"');
                var body = part.Substring(split + 4);
                if (body.EndsWith("\r\n")) body = body.Substring(0, body.Length - 2);
                parts[partName] = Encoding.GetEncoding("ISO-8859-1").GetBytes(body);
            }
            return parts;
        }

        private static string Body(HttpListenerRequest request) => new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();

        private static void Write(HttpListenerResponse response, int status, object body)
        {
            response.StatusCode = status;
            if (body != null)
            {
                var bytes = Encoding.UTF8.GetBytes(body is string text ? text : JsonConvert.SerializeObject(body));
                response.ContentType = body is string ? "text/plain" : "application/json";
                response.OutputStream.Write(bytes, 0, bytes.Length);
            }
            response.Close();
        }

        private static string Now() => DateTimeOffset.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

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
